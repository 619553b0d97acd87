/*
 * Checks the address and port rules of KNetworking, the nested lookup of KNodes.GetNode, and how
 * the connection window reports a bad join.
 */
using GarraDor;
using Godot;
using Xunit;

public class RulesTests
{
	[Fact]
	public void AddressesAreFourPartsFrom0To255()
	{
		Assert.True(KNetworking.IsValidIPv4("127.0.0.1"));
		Assert.False(KNetworking.IsValidIPv4(""));
		Assert.False(KNetworking.IsValidIPv4("127.0.1"));
		Assert.False(KNetworking.IsValidIPv4("127.0.0.256"));
		Assert.False(KNetworking.IsValidIPv4("127.0.x.1"));
	}

	[Fact]
	public void PortsAreNumbersFrom0To65535()
	{
		// 65535 is the top port, and on any failure the out value is INVALID_PORT.
		Assert.True(KNetworking.IsValidPort("65535", out int port));
		Assert.Equal(65535, port);
		foreach (string bad in new[] { "", "65536", "port" })
		{
			Assert.False(KNetworking.IsValidPort(bad, out port));
			Assert.Equal(KNetworking.INVALID_PORT, port);
		}
	}

	[Fact]
	public void GetNodeFindsANestedNodeOfTheRightTypeOrNone()
	{
		Host game = GameTests.NewGame();
		Label nested = new Label { Name = "Tree" };
		game.Main.GetNode("StartMenu").AddChild(nested);
		// With true, the search reaches the Label nested under StartMenu; without it, the direct
		// child named Tree is a TreeTrigger, not a Label, so nothing is found.
		Assert.Same(nested, KNodes.GetNode<Label>(game.Main, "Tree", true));
		Assert.Same(game.Main.GetNode("StartMenu/PlayButton"), KNodes.GetNode<Button>(game.Main, "PlayButton", true));
		Assert.Null(KNodes.GetNode<Label>(game.Main, "Tree"));
		Assert.Null(KNodes.GetNode<Node>(game.Main, "Nowhere", true));
	}

	[Theory]
	[InlineData("", "3074")]
	[InlineData("127.0.0.1", "70000")]
	public void JoinWithABadAddressOrPortShowsAnErrorInRed(string address, string port)
	{
		Host game = GameTests.NewGame();
		ConnectionWindow window = (ConnectionWindow)game.Main.GetNode("ConnectionWindow");
		((LineEdit)game.Main.GetNode("ConnectionWindow/ClientAddress")).SetText(address);
		game.Run("call ConnectionWindow/PortField SetText " + port);
		game.Run("call ConnectionWindow OnJoinButtonPressed");
		Label status = (Label)game.Main.GetNode("ConnectionWindow/StatusLabel");
		// An empty address, or port 70000, which is above 65535, turns the status red (1, 0, 0,
		// 1), leaves Join with its text and keeps no Connection.
		Assert.Equal("Could not establish connection to host server!", status.Text);
		Assert.Equal(new Color(1, 0, 0, 1), status.GetColor("font_color"));
		Assert.Equal("Join", ((Button)game.Main.GetNode("ConnectionWindow/JoinButton")).Text);
		Assert.Null(window.Connection);
	}
}
