/*
 * Drives the level inside the test process: each test calls Play.Start to reset the scripts'
 * static fields and start a session, sends commands through Play.Run, which steps at least one
 * frame after every command, and then reads components found by name through Play.Get and Play.At.
 * The tests cover the player models, the camera, locomotion, joystick mapping, the slime, voice
 * clips, the greeting bubble, the torch, the slideshow and screenshots.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CharacterTests
{
	[Fact]
	public void ModelsWalkToTheirTargetAndAttackForTheirOwnRoleOnly()
	{
		Play.Start();
		Animation animation = Play.Get<Animation>("Player1");
		// After one frame with a target Player1 is already walking, and its forward is accepted
		// anywhere from 100 to 140 degrees off the line to Other.
		Play.Run("set Player1 PlayerFollow.target Other");
		Assert.Equal("Walk", animation.playing);
		Assert.InRange(Vector3.Angle(Play.Get<Transform>("Player1").forward, Play.At("Other") - Play.At("Player1")), 100, 140);
		// Three seconds close the gap: Player1 ends within 0.25 of Other and falls back to Wait.
		Play.Run("wait 3");
		Assert.Equal("Wait", animation.playing);
		Assert.True(Vector3.Distance(Play.At("Player1"), Play.At("Other")) < 0.25f);
		// With only isBrute set, F leaves the model waiting; after swapping to isTinker the same
		// key starts Attack within 0.1 s.
		Play.Run("set Network networkController.isBrute true", "key F", "wait 0.1");
		Assert.Equal("Wait", animation.playing);
		Play.Run("set Network networkController.isBrute false", "set Network networkController.isTinker true", "key F", "wait 0.1");
		Assert.Equal("Attack", animation.playing);
		// With smoothing off Player1 still reaches Other's new place at (5, 0, 5) within one
		// second.
		Play.Run("set Player1 PlayerFollow.smooth false", "move Other 5 0 5", "wait 1");
		Assert.True(Vector3.Distance(Play.At("Player1"), Play.At("Other")) < 0.25f);
	}

	[Fact]
	public void CameraEasesToItsTargetAndTurnsItUnlessLocked()
	{
		Play.Start();
		// Half a second of frames eases the camera in to between 5 and 12 units from Controller.
		Play.Run("wait 0.5");
		Assert.InRange(Vector3.Distance(Play.At("Main Camera"), Play.At("Controller")), 5, 12);
		Transform target = Play.Get<Transform>("Controller");
		// Each arrow turns the target a quarter turn, left to a yaw of 90 and right back to 0,
		// compared to two decimals.
		Play.Run("key LeftArrow", "wait 0.1");
		Assert.Equal(90, target.eulerAngles.y, 2);
		Play.Run("key RightArrow", "wait 0.1");
		Assert.Equal(0, target.eulerAngles.y, 2);
		Play.Get<Interaction>("Interaction").menu = true;
		// The wait 0 frame runs with menu already set before the key arrives, so the left arrow
		// then leaves the yaw at 0.
		Play.Run("wait 0", "key LeftArrow", "wait 0.1");
		Assert.Equal(0, target.eulerAngles.y, 2);
	}

	[Fact]
	public void LocomotionFeedsTheParentsMovementToTheAnimatorAndKeepsTheModelInPlace()
	{
		Play.Start();
		Animator animator = Play.Get<Animator>("TinkerModel");
		// Moving the parent in one step makes the animator read Speed 40; the next frame without a
		// move reads 0, while the 10-degree turn reads as Direction -600.
		Play.Run("move Player1 -2 0 1");
		Assert.Equal(40, animator.GetFloat("Speed"), 3);
		Play.Get<Transform>("Player1").Rotate(new Vector3(0, -10, 0));
		// The model is pushed off its place by hand; one frame later its local position and
		// rotation are back to zero and identity.
		Play.Get<Transform>("TinkerModel").localPosition = Vector3.one;
		Play.Run("wait 0");
		Assert.Equal(0, animator.GetFloat("Speed"), 3);
		Assert.Equal(-600, animator.GetFloat("Direction"), 1);
		Assert.Equal(Vector3.zero, Play.Get<Transform>("TinkerModel").localPosition);
		Assert.Equal(Quaternion.identity, Play.Get<Transform>("TinkerModel").localRotation);
	}

	[Fact]
	public void JoystickToEventsGivesSpeedAndDirectionRelativeToTheCamera()
	{
		Play.Start();
		Transform root = Play.Get<Transform>("Player1"), camera = Play.Get<Transform>("Main Camera");
		float speed = 0, direction = 0;
		// JoystickToEvents.Do is called directly while the key is held: D gives full speed and a
		// direction of 0.5, A gives -0.5.
		Play.Run("hold D");
		JoystickToEvents.Do(root, camera, ref speed, ref direction);
		Assert.Equal(1, speed);
		Assert.Equal(0.5f, direction, 3);
		Play.Run("release D", "hold A");
		JoystickToEvents.Do(root, camera, ref speed, ref direction);
		Assert.Equal(-0.5f, direction, 3);
		// With the camera turned to a yaw of 90, holding W reads as 0.5, the value D gave before,
		// so the direction follows the camera.
		Play.Run("release A", "hold W", "wait 0");
		camera.rotation = Quaternion.Euler(30, 90, 0);
		JoystickToEvents.Do(root, camera, ref speed, ref direction);
		Assert.Equal(0.5f, direction, 3);
		// After release and a frame both outputs fall to zero.
		Play.Run("release W", "wait 0");
		JoystickToEvents.Do(root, camera, ref speed, ref direction);
		Assert.Equal(0, speed);
		Assert.Equal(0, direction);
	}

	[Fact]
	public void SlimeChasesPlayerOneAndWaitsAtItsStoppingDistance()
	{
		Play.Start();
		Animation animation = Play.Get<Animation>("Slime");
		// After one second the slime is walking, with x between 26 and 27.
		Play.Run("wait 1");
		Assert.InRange(Play.At("Slime").x, 26, 27);
		Assert.Equal("Walk", animation.playing);
		// Placed at the origin the slime stays put and switches to Wait.
		Play.Run("move Slime 0 0 0", "wait 0.5");
		Assert.Equal(Vector3.zero, Play.At("Slime"));
		Assert.Equal("Wait", animation.playing);
		// An Attack started by hand keeps playing for 0.3 s even after the slime is moved 5 units
		// away.
		animation.CrossFade("Attack");
		Play.Run("move Slime 5 0 0", "wait 0.3");
		Assert.Equal("Attack", animation.playing);
	}

	[Fact]
	public void JoystickButtonsPlayAClipOfTheirList()
	{
		Play.Start();
		AudioSource voice = Play.Get<AudioSource>("Player1");
		// Button 3 has two clips and either may play; buttons 0 and 1 each give one fixed clip.
		Play.Run("key JoystickButton3", "wait 0.1");
		Assert.Contains(voice.clip.name, new[] { "Player1Y1", "Player1Y2" });
		Assert.True(voice.isPlaying);
		Play.Run("key JoystickButton0", "wait 0.1");
		Assert.Equal("Player1X1", voice.clip.name);
		Play.Run("key JoystickButton1", "wait 0.1");
		Assert.Equal("Player1A1", voice.clip.name);
	}

	[Fact]
	public void GreetingPlaysOnTheOwnCharacterWithABubbleThatGrowsFadesAndGoes()
	{
		Play.Start();
		// The greeting needs a role and a started game; E plays Hello, and after 0.45 s the bubble
		// hangs under Player1's voice at scale 14 to 17 and alpha about 0.38.
		Play.Run("set Network networkController.isTinker true", "set Network networkController.gameStarted true", "key E", "wait 0.45");
		AudioSource voice = Play.Get<AudioSource>("Player1");
		Assert.Equal("Hello", voice.clip.name);
		GameObject bubble = Engine.FindAny("AudioBubble(Clone)");
		Assert.Equal(voice.transform, bubble.transform.parent);
		Assert.InRange(bubble.transform.localScale.x, 14, 17);
		Assert.InRange(bubble.renderer.material.color.a, 0.36f, 0.4f);
		// Q during the greeting does not replace Hello, while the bubble keeps fading.
		Play.Run("key Q", "wait 0.2");
		Assert.Equal("Hello", voice.clip.name);
		Assert.InRange(bubble.renderer.material.color.a, 0.2f, 0.32f);
		Play.Run("wait 0.4");
		// Assert.False on the bubble relies on the engine's object-to-bool test, which is false
		// once the object is destroyed; by about 1.05 s it and any other clone are gone.
		Assert.False(bubble);
		Assert.False(Engine.FindAny("AudioBubble(Clone)"));
	}

	[Fact]
	public void TorchFlickersWithinItsRange()
	{
		Play.Start();
		HashSet<float> seen = new HashSet<float>();
		// Ten single frames must show at least four distinct intensities, each between 0.7 and 1,
		// so the light changes from frame to frame.
		for (int i = 0; i < 10; i++)
		{
			Play.Run("wait 0");
			seen.Add(Play.Get<Light>("Torch").intensity);
		}
		Assert.InRange(seen.Count, 4, 10);
		foreach (float intensity in seen) Assert.InRange(intensity, 0.7f, 1);
	}

	[Fact]
	public void SlideshowCrossFadesZoomsAndCycles()
	{
		Play.Start();
		GUITexture first = Play.Get<GUITexture>("Slide1"), second = Play.Get<GUITexture>("Slide2");
		// At 2.5 s the first slide has alpha near 0.25 and is zoomed to a width near 1200.
		Play.Run("wait 2.5");
		Assert.InRange(first.color.a, 0.24f, 0.27f);
		Assert.InRange(first.pixelInset.width, 1195, 1210);
		// By 20.5 s the first slide shows Shot3, and by 30.5 s the second has wrapped back to
		// Shot1.
		Play.Run("wait 18");
		Assert.Equal("Shot3", first.texture.name);
		Play.Run("wait 10");
		Assert.Equal("Shot1", second.texture.name);
	}

	[Fact]
	public void ScreenshotKeysWriteNumberedAndTimestampedImages()
	{
		Play.Start();
		// The first L prints Screenshot_0.png and the second writes Screenshot_1.png; Space writes
		// a file under Application.dataPath whose name is four digits followed by five two-digit
		// groups.
		Play.Run("key L", "wait 0.1", "key L", "wait 0.1", "key Space", "wait 0.1");
		byte[] png = File.ReadAllBytes("Screenshot_1.png");
		// Bytes 16 to 23 of a PNG are the big-endian width and height: 0x2000 by 0x1800 is 8192 by
		// 6144 here, and the stamped file below is 1024 by 768.
		Assert.Equal(new byte[] { 0, 0, 32, 0, 0, 0, 24, 0 }, png[16..24]);
		string stamped = Regex.Match(Play.Out.ToString(), @"screenshot: (.*/\d{4}(-\d\d){5}\.png)").Groups[1].Value;
		Assert.StartsWith(Application.dataPath, stamped);
		Assert.Equal(new byte[] { 0, 0, 4, 0, 0, 0, 3, 0 }, File.ReadAllBytes(stamped)[16..24]);
		Assert.Contains("screenshot: Screenshot_0.png", Play.Out.ToString());
	}
}
