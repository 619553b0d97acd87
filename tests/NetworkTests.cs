/*
 * Runs two Hosts, each with a connection window as its main node, against each other over loopback
 * TCP, pressing the host and join buttons in code and stepping both trees until the status text
 * changes. The peers' signals arrive only while a tree is stepped, since the tree polls its peer
 * once a frame.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class NetworkTests
{
	/// <summary>Runs frames on both trees until done, 200 at the most.</summary>
	private static void Until(Func<bool> done, params Host[] games)
	{
		for (int frame = 0; frame < 200 && !done(); frame++)
		{
			foreach (Host game in games)
				game.Step(1);
			// The sleep gives the sockets time to connect or close between frames.
			Thread.Sleep(5);
		}
	}

	private static string FreePort()
	{
		// Port 0 lets the system pick a free port, which is then released for the test to use.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
		probe.Stop();
		return port;
	}

	[Fact]
	public void HostAndJoinOverLoopback()
	{
		string port = FreePort();

		Host server = new Host(Scenes.ConnectionWindow()), client = new Host(Scenes.ConnectionWindow());
		ConnectionWindow hostWindow = (ConnectionWindow)server.Main, joinWindow = (ConnectionWindow)client.Main;
		server.Run("call PortField SetText " + port);
		hostWindow.OnHostButtonPressed();
		client.Run("call ClientAddress SetText 127.0.0.1");
		client.Run("call PortField SetText " + port);
		joinWindow.OnJoinButtonPressed();

		Until(() => joinWindow.Status.StartsWith("Successfully") && hostWindow.Status.StartsWith("New player"), server, client);
		Assert.Equal("Successfully connected to server!", joinWindow.Status);
		Assert.Matches(@"^New player connected: \[\d+\]$", hostWindow.Status);
		Assert.True(hostWindow.IsServer);
		Assert.False(joinWindow.IsServer);

		string id = hostWindow.Status.Substring(hostWindow.Status.IndexOf('['));
		// Pressing join while connected disconnects, and the host reports the same bracketed id it
		// reported on connect.
		joinWindow.OnJoinButtonPressed();
		Until(() => hostWindow.Status.StartsWith("Client"), server, client);
		Assert.Equal("Client disconnected: " + id, hostWindow.Status);

		// Pressing host again stops the server, so the next join fails.
		hostWindow.OnHostButtonPressed();
		joinWindow.OnJoinButtonPressed();
		Until(() => joinWindow.Status.StartsWith("Failed"), client);
		Assert.Equal("Failed to connect to server!", joinWindow.Status);
	}

	[Fact]
	public void HostingOnABusyPortFailsUntilTheOtherHostTerminates()
	{
		string port = FreePort();
		Godot.SceneTree other = new Godot.SceneTree();
		Assert.NotNull(GarraDor.KNetworking.InitializeHost(other, int.Parse(port)));

		Host game = new Host(Scenes.ConnectionWindow());
		ConnectionWindow window = (ConnectionWindow)game.Main;
		game.Run("call PortField SetText " + port);
		window.OnHostButtonPressed();
		Assert.Equal("Could not establish host server!", window.Status);
		Assert.Null(window.Connection);
		Assert.Equal("Host", ((Godot.Button)window.GetNode("HostButton")).Text);

		GarraDor.KNetworking.TerminateConnection(other);
		window.OnHostButtonPressed();
		Assert.NotNull(window.Connection);
		window.OnHostButtonPressed();
	}
}
