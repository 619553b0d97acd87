/*
 * Drives a host/join network panel. _Ready finds the child controls and fills the address box with
 * localhost and every valid local IP. It then wires SceneTree multiplayer signals to the status
 * handlers. Host and Join share one toggle: with no Connection they read the port (and, for
 * joining, the address) and create a peer through GarraDor.KNetworking; with a Connection they
 * terminate it and reset both labels. Every message goes through UpdateStatus, which skips
 * repeats, logs changes and colours the label by severity.
 */
using Godot;
using System;

public class ConnectionWindow : Godot.Control
{
	public const int MAX_CLIENTS = 8;
	private SceneTree _SceneTree = null;

	private TextEdit _HostAddresses = null;

	private LineEdit _ClientAddressField = null;
	private LineEdit _PortField = null;

	private Button _HostButton = null;
	private Button _JoinButton = null;

	private Label _StatusLabel = null;
	
	
	
	
	/// <summary>
	/// Non-null while a host or client peer is active. Both button handlers use it as the
	/// idle/connected switch, and TerminateConnection disposes it and sets it back to null.
	/// </summary>
	public NetworkedMultiplayerPeer Connection { get; private set; } = null;
	/// <summary>
	/// Queried from the scene tree on every read, so it follows the current peer rather than a
	/// stored flag.
	/// </summary>
	public bool IsServer => GetTree().IsNetworkServer();

	/// <summary>
	/// Starts null, so the first UpdateStatus call is neither compared against an old value nor
	/// logged as a change.
	/// </summary>
	public String Status { get; private set; } = null;
	public EStatusType StatusType { get; private set; } = EStatusType.Log;

	/// <summary>
	/// An enumeration describing the different kinds of logging that can be recorded to the console.
	/// </summary>
	public enum EStatusType
	{
		/// <summary>
		/// Basic information, used when no special information is needed.
		/// </summary>
		Log = 0,

		/// <summary>
		/// A success, used when an operation succeeds.
		/// </summary>
		Success = 1,

		/// <summary>
		/// A warning, used when an operation succeeds, but not as expected.
		/// </summary>
		Warning = 2,

		/// <summary>
		/// An error, used when an operation fails.
		/// </summary>
		Error = 3
	}

	public const String LogChannel = "ConnectionWindow";

	/// <summary>
	/// Called when the node enters the scene tree for the first time.
	/// </summary>
	public override void _Ready()
	{
		_SceneTree = GetTree();
		// Later methods guard these fields with KLog.AssertNotNull before using them.
		_HostAddresses = GarraDor.KNodes.GetNode<TextEdit>(this, "HostAddresses", true, LogChannel, null);
		_HostButton = GarraDor.KNodes.GetNode<Button>(this, "HostButton", true, LogChannel, null);
		_ClientAddressField = GarraDor.KNodes.GetNode<LineEdit>(this, "ClientAddress", true, LogChannel, null);
		_JoinButton = GarraDor.KNodes.GetNode<Button>(this, "JoinButton", true, LogChannel, null);
		_PortField = GarraDor.KNodes.GetNode<LineEdit>(this, "PortField", true, LogChannel, null);
		_StatusLabel = GarraDor.KNodes.GetNode<Label>(this, "StatusLabel", true, LogChannel, null);

		// Runs while Status is still null, so the label starts empty without a "Changing Status"
		// log line.
		UpdateStatus("", EStatusType.Log);

		SetUpHostAddresses();

		SetUpNetworkCallbacks();
	}

	private void SetUpHostAddresses()
	{
		//Make sure we actually have node, logging error if not.
		if (!GarraDor.KLog.AssertNotNull(_HostAddresses, LogChannel,
			"Could not find \"HostAddresses\" node - cannot populate selection options for IP addresses!")) return;

		//Replace anything previously in the text box
		_HostAddresses.SelectAll();

		//Update the local IPs platform textbox.
		GarraDor.KNetworking.GetLocalIPs();
		if(_HostAddresses != null)
		{
			// SelectAll above makes this first insert replace whatever the box held. Each later
			// valid IP is appended after a newline, giving localhost and then one address per
			// line.
			_HostAddresses.InsertTextAtCursor(GarraDor.KNetworking.Localhost);
			//Loop through the local network IPs.
			foreach (String IP in GarraDor.KNetworking.LocalNetworkIPs)
			{
				//If the IP is a valid one, add it to the IPs box.
				if (IP != GarraDor.KNetworking.INVALID_IP)
				{
					_HostAddresses.InsertTextAtCursor("\n");
					_HostAddresses.InsertTextAtCursor(IP);

				}
			}
		}
	}

	public void SetUpNetworkCallbacks()
	{
		GarraDor.KLog.Log(LogChannel, "Establishing Network Callbacks...");
		// Handlers are bound by method name, so renaming PlayerConnected or its siblings means
		// changing these strings too.
		this._SceneTree.Connect("network_peer_connected", this, "PlayerConnected");
		this._SceneTree.Connect("network_peer_disconnected", this, "PlayerDisconnected");
		this._SceneTree.Connect("connected_to_server", this, "ConnectionSuccess");
		this._SceneTree.Connect("connection_failed", this, "ConnectionFailure");
		this._SceneTree.Connect("server_disconnected", this, "ServerDisconnected");
	}

	/// <summary>
	/// With no Connection, this starts hosting and relabels the button Cancel. Otherwise it closes
	/// whatever connection exists, host or client, and resets both labels.
	/// </summary>
	public void OnHostButtonPressed()
	{
		if (Connection is null)
		{
			UpdateStatus("Establishing host server...", EStatusType.Log);
			_HostButton.SetText("Cancel");
			bool bSuccess = InitializeHost();
			if (!bSuccess)
			{
				UpdateStatus("Could not establish host server!", EStatusType.Error);
				_HostButton.SetText("Host");
			}
		}
		else
		{
			// Worked out before TerminateConnection because IsServer asks the live peer, which is
			// torn down afterwards.
			String closedStatus = IsServer ? "Server closed!" : "Connection to server closed!";
			UpdateStatus("Closing connection...", EStatusType.Warning);
			TerminateConnection();
			UpdateStatus(closedStatus, EStatusType.Warning);
			_HostButton.SetText("Host");
			_JoinButton.SetText("Join");
		}
	}

	/// <summary>
	/// Mirrors the host handler for clients; pressing Join while hosting also closes the server.
	/// </summary>
	public void OnJoinButtonPressed()
	{
		if (Connection is null)
		{
			UpdateStatus("Joining host server...", EStatusType.Log);
			_JoinButton.SetText("Cancel");
			bool bSuccess = InitializeClient();
			if (!bSuccess)
			{
				UpdateStatus("Could not establish connection to host server!", EStatusType.Error);
				_JoinButton.SetText("Join");
			}

		}
		else
		{
			String closedStatus = IsServer ? "Server closed!" : "Connection to server closed!";
			UpdateStatus("Closing connection...", EStatusType.Warning);
			TerminateConnection();
			UpdateStatus(closedStatus, EStatusType.Warning);
			_HostButton.SetText("Host");
			_JoinButton.SetText("Join");
		}
	}

	/// <summary>
	/// A null status counts as empty. An identical string returns early even if the type differs,
	/// so sending "Server closed!" twice logs and recolours only once.
	/// </summary>
	public void UpdateStatus(String inStatus, EStatusType inStatusType = EStatusType.Log)
	{
		if (inStatus is null)
			inStatus = "";

		if (this.Status != null)
			if (this.Status.Equals(inStatus))
				return;

		if (this.Status != null)
			GarraDor.KLog.Log(LogChannel, "Changing Status from \"{0}\" to \"{1}\" ({2})", this.Status, inStatus, inStatusType);

		this.Status = inStatus;
		this.StatusType = inStatusType;

		// Status and StatusType are already stored at this point, so they stay current even when
		// the label is missing.
		if (!GarraDor.KLog.AssertNotNull(_StatusLabel, LogChannel,
			"StatusLabel not found!")) return;

		//Apply value to UI.
		this._StatusLabel.SetText(Status);

		//Set color based off type.
		if (StatusType == EStatusType.Log)
			_StatusLabel.AddColorOverride("font_color", new Color(1, 1, 1, 1));
		else if (StatusType == EStatusType.Success)
			_StatusLabel.AddColorOverride("font_color", new Color(0, 1, 0, 1));
		else if (StatusType == EStatusType.Warning)
			_StatusLabel.AddColorOverride("font_color", new Color(1, 0.5f, 0, 1));
		else if (StatusType == EStatusType.Error)
			_StatusLabel.AddColorOverride("font_color", new Color(1, 0, 0, 1));
	}


	//END UI
	////////UTILITY

	private  bool TryGetClientAddress(out String outIP)
	{
		// On every false return, outIP holds INVALID_IP, so callers always get a defined value.
		outIP = GarraDor.KNetworking.INVALID_IP;

		if (!GarraDor.KLog.AssertNotNull(_ClientAddressField, LogChannel,
			"ClientAddressField was null! Could not get IP address!")) return false;

		String text = _ClientAddressField.GetText();
		if (GarraDor.KNetworking.IsValidIPv4(text))
		{
			outIP = text;
			return true;
		}
		GarraDor.KLog.Error(LogChannel, "ClientAddressField not a valid number (was \"{0}\")", text);
		return false;
	}

	private  bool TryGetPortField(out int outPort)
	{
		// On every false return, outPort holds INVALID_PORT.
		outPort = GarraDor.KNetworking.INVALID_PORT;

		if (!GarraDor.KLog.AssertNotNull(_PortField, LogChannel,
			"PortField was null! Could not get IP address!")) return false;

		String text = _PortField.GetText();
		// Parsing and range validation happen in one call, which also yields the integer port.
		if (GarraDor.KNetworking.IsValidPort(text, out int port))
		{
			outPort = port;
			return true;
		}
		GarraDor.KLog.Error(LogChannel, "PortField not a valid port number (was \"{0}\")", text);
		return false;
	}

	public  bool InitializeHost()
	{
		// Returns false when the port field is bad or the server could not be created.
		if (!TryGetPortField(out int port)) return false;

		// Reports success only when KNetworking returned a peer.
		Connection = GarraDor.KNetworking.InitializeHost(_SceneTree, port, GarraDor.KNetworking.DEFAULT_MAX_CLIENTS);
		return Connection != null;
	}
	public  bool InitializeClient()
	{
		// The address is validated before the port, so a bad address fails without reading the
		// port field.
		if (!TryGetClientAddress(out String IP)) return false;
		if (!TryGetPortField(out int port)) return false;

		Connection = GarraDor.KNetworking.InitializeClient(_SceneTree, IP, port);
		return true;
	}
	public  void TerminateConnection()
	{
		// The scene tree's peer is shut down before the stored peer is disposed and cleared,
		// returning the window to the idle state the buttons test for.
		GarraDor.KNetworking.TerminateConnection(_SceneTree);
		Connection.Dispose();
		Connection = null;
	}

	public void PlayerConnected(int inID)
	{
		// In Godot's high-level multiplayer, ID 1 is the server, so the server's own connection is
		// not announced as a new player.
		if (inID == 1) return;
		UpdateStatus(String.Format("New player connected: [{0}]", inID), EStatusType.Success);
	}

	public void PlayerDisconnected(int inID)
	{
		UpdateStatus(String.Format("Client disconnected: [{0}]", inID), EStatusType.Warning);
	}

	public void ConnectionSuccess()
	{
		UpdateStatus("Successfully connected to server!", EStatusType.Success);
	}

	public void ConnectionFailure()
	{
		UpdateStatus("Failed to connect to server!", EStatusType.Error);
	}

	public void ServerDisconnected()
	{
		UpdateStatus("Lost connection to server!", EStatusType.Error);
	}
}
