/*
 * Runs whole games as separate processes through Peer and checks what they print: Send feeds
 * commands, and each Wait looks for text only after what earlier waits matched, so chained waits
 * must follow the order of the output. HostLan and Join drive the menus to host or join by
 * address, and Started brings both into a started game and sorts the peers into tinker and brute.
 * Settings are pairs of environment variable name and value, such as UNITY_IP.
 */
using System.Text.RegularExpressions;
using Xunit;

public class NetworkTests
{
	/// <summary>
	/// The joiner runs under a second loopback address so that host and joiner differ.
	/// </summary>
	static readonly string[] Joiner = { "UNITY_IP", "127.0.0.2" };

	static Peer HostLan()
	{
		// Thirty letters are typed but the field shows 25, so the name is capped there; the host
		// ends in its lobby waiting for one more player.
		return Peer.Game().Wait("button: Host game").Send("click Host game", "wait 0.3", "type 0 " + new string('n', 30), "click This is a LAN server only", "wait 0.3")
			.Wait("field 0: " + new string('n', 25) + "\ntoggle: [x]").Send("click Host game").Wait("label: Lobby - 127.0.0.1").Wait("box: Waiting for 1 more player...");
	}

	static Peer Join(string[] settings, string ip = "127.0.0.1", string port = "25000")
	{
		// Field 0 takes the address and field 2 the port; the click is sent without waiting for a
		// result, so callers wait for their own outcome.
		return Peer.Game(settings).Wait("button: Join game").Send("click Join game", "wait 0.3", "click Join direct-ip", "wait 0.3", "type 0 " + ip, "type 2 " + port, "wait 0.3", "click Join");
	}

	// Hosts and joins; the host starts the game. Gives the tinker's peer first.
	static Peer[] Started(Peer host, Peer joiner)
	{
		// Both must see two players before the host starts; the role is read from the host's
		// printed network state, and the joiner is taken to hold the other one.
		joiner.Wait("box: Players in game: 2");
		host.Wait("box: Players in game: 2").Send("click Start Game", "wait 0.5", "show Network");
		bool hostTinker = host.Wait("networkController.isTinker = ").Output.Contains("networkController.isTinker = True");
		return hostTinker ? new[] { host, joiner } : new[] { joiner, host };
	}

	[Fact]
	public void LanHostReachesItsLobby()
	{
		using (Peer host = HostLan())
		{
			Assert.Contains("LAN Server initialized: 127.0.0.1", host.Output);
			// With three players counted the two-slot lobby shows 2 minus 3, that is -1 free
			// slots.
			host.Send("set Network networkController.curPlayerCount 3").Wait("box: Players in game: 3\nbox: Slots available: -1\nbutton: Start Game");
		}
	}

	[Fact]
	public void JoinedPeersStartWithOneRoleEachAndGameMusic()
	{
		using (Peer host = HostLan())
		using (Peer joiner = Join(Joiner))
		{
			Peer[] peers = Started(host, joiner);
			// A third peer on its own address is turned away because the server is full.
			using (Peer third = Join(new[] { "UNITY_IP", "127.0.0.3" })) third.Wait("box: The server is full.");
			// peers[1] is the non-tinker and must report the brute role.
			peers[1].Send("show Network").Wait("networkController.isBrute = True");
			foreach (Peer p in peers) Assert.Contains("audio: GameMusic plays GameTheme", p.Output);
			Assert.Contains("Player connected!", host.Output);
			Assert.Contains("Connected to server!", joiner.Output);
		}
	}

	[Fact]
	public void JoiningWhereNobodyListensFails()
	{
		// Nothing listens on port 25999, so the join fails and Back returns to the options page.
		using (Peer joiner = Join(Joiner, "127.0.0.1", "25999"))
			joiner.Wait("label: Failed to connect").Wait("box: Could not resolve host.").Send("click Back").Wait("label: Select option");
	}

	[Fact]
	public void DisconnectEndsTheSessionForBothAndBackReloads()
	{
		using (Peer host = HostLan())
		using (Peer joiner = Join(Joiner))
		{
			Started(host, joiner);
			// Disconnecting clears both roles, gameStarted and paused on the joiner; the host is
			// told its connection ended, and Back to main menu returns to the main menu.
			joiner.Send("key Escape", "wait 0.3", "click Disconnect from server").Wait("box: Diconnected from the server.").Send("show Network")
				.Wait("isTinker = False\n  networkController.isBrute = False").Wait("gameStarted = False").Wait("paused = False");
			host.Wait("box: Local server connection disconnected.").Send("click Back to main menu").Wait("label: Main menu");
		}
	}

	[Fact]
	public void PlayersSeeEachOtherMoveAndGreet()
	{
		using (Peer host = HostLan())
		using (Peer joiner = Join(Joiner))
		{
			Peer[] peers = Started(host, joiner);
			// The joiner's Controller at (3, 0, 4) shows on the host as Other at the same place.
			joiner.Send("move Controller 3 0 4", "wait 0.5");
			host.Send("wait 0.5", "show Other").Wait("Other: position (3.00, 0.00, 4.00)");
			// The tinker's greeting is heard as Player1 on both peers, and the brute also gets the
			// bubble.
			peers[0].Send("key E").Wait("audio: Player1 plays Hello");
			peers[1].Wait("audio: Player1 plays Hello").Send("show AudioBubble(Clone)").Wait("AudioBubble(Clone): position");
		}
	}

	[Fact]
	public void ForgingChoppingTheBridgeAndTntReachBothPeers()
	{
		using (Peer host = HostLan())
		using (Peer joiner = Join(Joiner))
		{
			Peer[] peers = Started(host, joiner);
			Peer tinker = peers[0], brute = peers[1];
			// The tinker at the anvil turns once left to TNT and forges; the regex keeps the
			// item's name up to the closing bracket so both peers can look it up.
			tinker.Send("move Controller 10 0 0", "wait 0.5", "key LeftArrow", "wait 0.3", "key F", "wait 0.5", "show Anvil");
			string tnt = Regex.Match(tinker.Wait("Anvil.Stack = [spawnedItem-3-").Output, @"spawnedItem-3-[^\]]+").Value;
			brute.Send("show Anvil").Wait("Anvil.Stack = [" + tnt + "]");

			// One chop takes 15 of the tree's 100 health, and the brute sees the same 85.
			tinker.Send("move Controller -10 0 10", "wait 1.2", "key F", "wait 0.5", "show Tree1").Wait("Tree.health = 85");
			brute.Send("show Tree1").Wait("Tree.health = 85");
			// Six more chops make seven, 105 in all, so the log active_Tree1 must appear; it may
			// take up to 30 s.
			for (int hit = 0; hit < 6; hit++) tinker.Send("wait 0.6", "key F", "wait 0.6");
			tinker.Send("wait 1.2", "show active_Tree1").Wait("active_Tree1: position", 30);
			string plank = "Plank: position (0.00, 0.00, 30.00) euler (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00) active True";
			// The brute lifts the log at the tree and carries it to (0, 0, 30); both peers then
			// show the plank laid there.
			brute.Send("move Controller -10 0 10", "wait 0.5", "key F", "wait 0.5", "move Controller 0 0 30", "wait 0.5", "show Plank").Wait(plank);
			tinker.Send("show Plank").Wait(plank);

			// After the brute's presses at the origin and then at (10, 1, 0), both peers report
			// the TNT's detonate set.
			brute.Send("move Controller 0 0 0", "wait 0.3", "key F", "wait 0.3", "move Controller 10 1 0", "wait 0.5", "key F", "wait 0.3", "key F", "wait 0.3", "show " + tnt).Wait("TNT.detonate = True");
			tinker.Send("show " + tnt).Wait("TNT.detonate = True");
		}
	}
}
