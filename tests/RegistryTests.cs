using System.Linq;
using Xunit;

public class RegistryTests
{
	/// <summary>
	/// The proxy pair comes first, then the extra name and value pairs, as one flat list for
	/// Peer.Game.
	/// </summary>
	static string[] With(string[] proxy, params string[] settings) { return proxy.Concat(settings).ToArray(); }

	[Fact]
	public void AnOlderVersionOffersTheUpdatePageAndQuits()
	{
		string[] proxy;
		// A registry reporting 0.0.2 is newer than the game's 0.0.1, so the update box shows;
		// clicking it opens the update page and the game quits.
		using (Peer registry = Peer.Registry("0.0.2", out proxy))
		using (Peer game = Peer.Game(proxy))
		{
			game.Wait("box: Update available - click here!").Send("click Update available - click here!").Wait("open: http://api.gamehost.example/multiplayer/").Wait("/reroute.php");
			Assert.True(game.Exited);
		}
		// With a matching version the game reports being up to date and never shows the box.
		using (Peer registry = Peer.Registry("0.0.1", out proxy))
		using (Peer game = Peer.Game(proxy))
			Assert.DoesNotContain("Update available", game.Wait("Up to date: true").Send("wait 0.3", "show Interface").Wait("Interface.upToDate = True").Output);
	}

	[Fact]
	public void APublicHostIsListedKeptAliveAndJoinedFromTheList()
	{
		string[] proxy;
		using (Peer registry = Peer.Registry("0.0.1", out proxy))
		using (Peer joiner = Peer.Game(With(proxy, "UNITY_IP", "127.0.0.2")))
		{
			joiner.Wait("button: Join game").Send("click Join game", "wait 0.3", "click Browse server list").Wait("box: No servers available at the moment.");
			using (Peer host = Peer.Game(With(proxy, "UNITY_IP", "127.0.0.3", "UNITY_EXTERNAL_IP", "127.0.0.3")))
			{
				// The host registers with its external address, port 25000 and one of two players;
				// after the join, the keep-alive must report 2/2 within 30 s.
				host.Wait("button: Host game").Send("click Host game", "wait 0.3", "type 0 Test game", "wait 0.3", "click Host game").Wait("label: Lobby - 127.0.0.3 (25000)");
				registry.Wait("setServer.php ip=127.0.0.3&port=25000&game=Test game&version=0.0.1&players=1/2&password=0 -> succes");
				joiner.Send("click Refresh").Wait("box: Test game\nbox: 1/2\nbox: 0.0.1\nbutton: Refresh\nbutton: Join selected background");
				joiner.Send("click Test game").Wait("button: Join selected\n").Send("click Join selected").Wait("box: Players in game: 2");
				registry.Wait("keepAlive.php ip=127.0.0.3&game=Test game&players=2/2 -> succes", 30);
			}
		}
	}

	[Fact]
	public void TheListMarksAnotherVersionAndTellsWhenTheServiceIsUnreachable()
	{
		string[] proxy;
		using (Peer registry = Peer.Registry("0.0.1", out proxy))
		using (Peer host = Peer.Game(With(proxy, "UNITY_EXTERNAL_IP", "127.0.0.4")))
		using (Peer joiner = Peer.Game(With(proxy, "UNITY_IP", "127.0.0.2")))
		{
			// The host claims version 0.0.9, so the joiner's list shows that and marks it a
			// version mismatch.
			host.Send("set Interface Interface.version 0.0.9", "click Host game", "wait 0.3", "click Host game").Wait("Server registered");
			joiner.Send("click Join game", "wait 0.3", "click Browse server list").Wait("box: 0.0.9").Send("click 0.0.9").Wait("button: Version mismatch background");
		}
		// The proxy points at a free port with nothing listening, so fetching the list fails.
		using (Peer joiner = Peer.Game("http_proxy", "http://127.0.0.1:" + Peer.FreePort()))
			joiner.Send("click Join game", "wait 0.3", "click Browse server list").Wait("box: Could not retreive server list :(");
	}
}
