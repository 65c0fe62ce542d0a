/*
 * Drives a whole game process only through piped commands, checking a settings change and a chop
 * before quit ends the process.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void APipedSessionDrivesTheLevelAndEndsWithQuit()
	{
		using (Peer game = Peer.Game())
		{
			game.Send("wait 1", "click Settings", "wait 0.3", "slide 0 2", "wait 0.3", "set Network networkController.isTinker true", "set Player1 PlayerFollow.target Controller",
				"set Controller GameObject.active true", "move Controller -10 0 10", "wait 0.5", "key F", "wait 0.3", "show Tree1", "quit");
			game.Wait("box: Anti-aliasing: 8x").Wait("Tree.health = 85");
			Assert.True(game.Exited);
		}
	}
}
