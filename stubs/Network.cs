// A plain stand-in for the Godot 3 engine (its Mono C# API), not the engine: this machine's addresses and a
// network peer over TCP in place of ENet. The tree polls its peer each frame, and the peer emits the
// tree's network signals.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Godot
{
	public static class IP
	{
		public static Array GetLocalAddresses()
		{
			return new Array(NetworkInterface.GetAllNetworkInterfaces()
				.SelectMany(i => i.GetIPProperties().UnicastAddresses)
				.Select(a => a.Address.ToString()));
		}
	}

	public enum Error
	{
		Ok = 0,
		CantCreate = 20
	}

	public class NetworkedMultiplayerPeer : Object
	{
		internal virtual void Poll(SceneTree tree)
		{
		}
	}

	public class NetworkedMultiplayerENet : NetworkedMultiplayerPeer
	{
		private TcpListener _server;
		private int _maxClients;
		/// <summary>
		/// Client ids count up from 2 here, where Godot's ENet peer gives each client a random id.
		/// </summary>
		private int _nextId = 2;
		private readonly Dictionary<int, Socket> _clients = new Dictionary<int, Socket>();
		private TcpClient _client;
		private Task _connecting;
		private bool _connected;

		internal bool IsServer => _server != null;

		public Error CreateServer(int port, int maxClients)
		{
			_maxClients = maxClients;
			try
			{
				TcpListener server = new TcpListener(IPAddress.Any, port);
				server.Start();
				_server = server;
				return Error.Ok;
			}
			catch (SocketException e)
			{
				GD.PrintErr("Couldn't create a server on port " + port + ": " + e.Message);
				return Error.CantCreate;
			}
		}

		/// <summary>
		/// Returns no Error here, unlike Godot's CreateClient; a connect that fails shows only
		/// later, as connection_failed from Poll.
		/// </summary>
		public void CreateClient(string address, int port)
		{
			_client = new TcpClient();
			_connecting = _client.ConnectAsync(address, port);
		}

		internal override void Poll(SceneTree tree)
		{
			if (_server != null)
			{
				while (_server.Pending())
				{
					Socket socket = _server.AcceptSocket();
					if (_clients.Count >= _maxClients)
					{
						socket.Close();
						continue;
					}
					_clients[_nextId] = socket;
					tree.EmitSignal("network_peer_connected", _nextId++);
				}
				foreach (KeyValuePair<int, Socket> client in _clients.Where(c => Closed(c.Value)).ToList())
				{
					_clients.Remove(client.Key);
					client.Value.Close();
					tree.EmitSignal("network_peer_disconnected", client.Key);
				}
			}
			else if (_connecting != null && _connecting.IsCompleted)
			{
				if (_connecting.IsFaulted)
				{
					_connecting = null;
					tree.EmitSignal("connection_failed");
				}
				else if (!_connected)
				{
					_connected = true;
					tree.EmitSignal("network_peer_connected", 1);
					tree.EmitSignal("connected_to_server");
				}
				else if (Closed(_client.Client))
				{
					_connecting = null;
					tree.EmitSignal("server_disconnected");
				}
			}
		}

		/// <summary>Readable with nothing to read: the other side has gone.</summary>
		private static bool Closed(Socket socket)
		{
			return socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0;
		}

		public void CloseConnection()
		{
			_server?.Stop();
			foreach (Socket socket in _clients.Values)
				socket.Close();
			_client?.Close();
		}

		protected override void Dispose(bool disposing)
		{
			CloseConnection();
		}
	}
}
