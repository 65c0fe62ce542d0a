/*
 * Checks the menus by reading GUI.screen, which the assertions treat as the drawn controls listed
 * one per line as kind and text, after clicks, slider moves, typing and keys sent through
 * Play.Run. Each test resets the level with Play.Start first.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MainMenuOpensItsPagesAndExitQuits()
	{
		Play.Start();
		// The main menu lists its four buttons and the version box in this order.
		Assert.Contains("button: Host game\nbutton: Join game\nbutton: Settings\nbutton: Exit to desktop\nbox: Version: 0.0.1", GUI.screen);
		// Each pair is a button and the label its page shows; Back returns to the main menu before
		// the next page.
		foreach (string[] page in new[] { new[] { "Host game", "Please enter game name" }, new[] { "Join game", "Select option" }, new[] { "Settings", "Settings" } })
		{
			Play.Run("click " + page[0], "wait 0");
			Assert.Contains("label: " + page[1], GUI.screen);
			Play.Run("click Back", "wait 0");
		}
		// Exit needs no wait: the frame Play.Run steps after the click is enough to set
		// Engine.quit.
		Assert.False(Engine.quit);
		Play.Run("click Exit to desktop");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void SettingsSlidersSetAntiAliasingAndVSync()
	{
		Play.Start();
		Play.Run("click Settings", "wait 0");
		string[] vsync = { "Don't Sync", "Sync once", "Sync twice" };
		// Index i sets both sliders: 2 gives 8x and Sync twice, 1 gives 4x and Sync once, 0 gives
		// 2x and Don't Sync, and the boxes on screen must match.
		for (int i = 2; i >= 0; i--)
		{
			Play.Run("slide 0 " + i, "slide 1 " + i, "wait 0");
			Assert.Equal(new[] { 2, 4, 8 }[i], QualitySettings.antiAliasing);
			Assert.Contains("box: Anti-aliasing: " + QualitySettings.antiAliasing + "x", GUI.screen);
			Assert.Contains("box: V-Sync: " + vsync[i], GUI.screen);
		}
	}

	[Fact]
	public void JoinByAddressIgnoresAPortThatIsNotANumber()
	{
		Play.Start();
		Play.Run("click Join game", "wait 0", "click Join direct-ip", "wait 0");
		// Direct join starts with default address, password and port fields.
		Assert.Contains("field 0: 127.0.0.1\nbox: password\nfield 1: password\nbox: port\nfield 2: 25000", GUI.screen);
		// A port of 25x keeps the address page up and no client connection starts.
		Play.Run("type 2 25x", "click Join", "wait 0.2");
		Assert.Contains("label: Enter address", GUI.screen);
		Assert.False(Network.isClient);
		Play.Run("click Back", "wait 0");
		Assert.Contains("label: Select option", GUI.screen);
	}

	[Fact]
	public void QuickJoinConnectsUntilCancelled()
	{
		Play.Start();
		Play.Run("click Join game", "wait 0", "click Quick join", "wait 0");
		// Quick join stays on its connecting box until Cancel returns to the options page.
		Assert.Contains("box: Connecting to server ...\nbutton: Cancel", GUI.screen);
		Play.Run("click Cancel", "wait 0");
		Assert.Contains("label: Select option", GUI.screen);
	}

	[Fact]
	public void EscapePausesAStartedGameAndResumeGoesOn()
	{
		Play.Start();
		// Pause applies only once the game is started, joined and in play; before Escape no window
		// is drawn.
		Play.Run("set Network networkController.gameStarted true", "set Network networkController.inGame true", "set Network networkController.inPlay true", "wait 0");
		Assert.DoesNotContain("window", GUI.screen);
		Play.Run("key Escape", "wait 0.1");
		Assert.Contains("label: Paused\nbutton: Resume game\nbutton: Disconnect from server\nbutton: Back to main menu", GUI.screen);
		Play.Run("click Resume game", "wait 0");
		// Resume clears the paused flag and closes the window.
		Assert.False(networkController.paused);
		Assert.DoesNotContain("window", GUI.screen);
	}

	[Fact]
	public void OverlaysFollowTheirKeys()
	{
		Play.Start();
		// M toggles both layout overlays, and the map shows only while Space is held.
		Play.Run("key M", "wait 0.1");
		Assert.Contains("area: ControllerLayout\narea: KeyboardLayout", GUI.screen);
		Play.Run("key M", "wait 0.1");
		Assert.DoesNotContain("Layout", GUI.screen);
		Play.Run("hold Space", "wait 0.2");
		Assert.Contains("area: Map", GUI.screen);
		Play.Run("release Space", "wait 0.1");
		Assert.DoesNotContain("area: Map", GUI.screen);
		Interaction interaction = Play.Get<Interaction>("Interaction");
		// Tab with the menu open switches to the choice and closes the menu.
		interaction.menu = true;
		Play.Run("key Tab", "wait 0.1");
		Assert.True(interaction.choice);
		Assert.False(interaction.menu);
	}

	[Fact]
	public void LogoFadesInFromBlackOverFiveSeconds()
	{
		Play.Start();
		// The black overlay's alpha is 1 at start and 0.5 at 2.5 s, matching a fade over 5 s, and
		// it is gone by 5.1 s.
		Assert.Contains("texture: Logo\ntexture: Black RGBA(1.0, 1.0, 1.0, 1.0)", GUI.screen);
		Play.Run("wait 2.5");
		Assert.Contains("texture: Black RGBA(1.0, 1.0, 1.0, 0.5)", GUI.screen);
		Play.Run("wait 2.6");
		Assert.Contains("texture: Logo", GUI.screen);
		Assert.DoesNotContain("Black", GUI.screen);
	}
}
