/*
 * Tests the world's interactive pieces inside the test process: each test starts with Play.Start,
 * takes a role and place through Play.As, then presses keys or sets fields and reads back the
 * anvil, carried items, trees, the bridge, TNT, rocks and the gate. Anvil is looked up by name on
 * each use.
 */
using UnityEngine;
using Xunit;

public class WorldTests
{
	static Anvil Anvil { get { return Play.Get<Anvil>("Anvil"); } }

	[Fact]
	public void TinkerAtTheAnvilCyclesAndForgesItems()
	{
		Play.Start();
		// At the anvil the icon starts at the sword and LeftArrow shows TNT; camera rotation is
		// locked, so the arrow leaves Controller unturned.
		Play.As("tinker", 10, 0, 0);
		Assert.Contains("area: SwordIcon", GUI.screen);
		Play.Run("key LeftArrow", "wait 0.1");
		Assert.Contains("area: TNTIcon", GUI.screen);
		Assert.True(CameraFollow.lockRotation);
		Assert.Equal(Quaternion.identity, Engine.FindAny("Controller").transform.rotation);
		// Two right presses from TNT come back to the first item, forged as spawnedItem-1- on
		// layer 9, two units above the anvil spot.
		Play.Run("key RightArrow", "wait 0.1", "key RightArrow", "wait 0.1", "key F", "wait 0.1");
		GameObject first = Anvil.Stack[0];
		Assert.StartsWith("spawnedItem-1-", first.name);
		Assert.Equal(9, first.layer);
		Assert.NotNull(first.GetComponent<SyncObject>());
		Assert.Equal(Play.Get<Interaction>("Interaction"), first.GetComponent<ColTrigger>().interaction);
		Assert.Equal(new Vector3(10, 2, 0), first.transform.position);
		// A second F destroys the first item and puts a new one at the top of the stack.
		Play.Run("key F", "wait 0.1");
		Assert.False(first);
		Assert.NotEqual(first.name, Anvil.Stack[0].name);
	}

	[Fact]
	public void BruteCarriesTheAnvilOnlyWhenNothingElseIsInRange()
	{
		Play.Start();
		Play.As("brute", 10, 0, 0);
		// As brute only the first ghost is active.
		Assert.True(Engine.FindAny("Ghost0").activeSelf);
		Assert.False(Engine.FindAny("Ghost1").activeSelf);
		// With another object in range, F does not lift the anvil.
		Play.Get<Interaction>("Interaction").objectRange = true;
		Play.Run("key F", "wait 0.1");
		Assert.False(Anvil.keep);
		Play.Get<Interaction>("Interaction").objectRange = false;
		// Carried, the anvil rides 5 above and 1 ahead in z of Controller at (0, 0, -10), giving
		// (0, 5, -9); dropping sets it 2.25 up and 2.5 ahead.
		Play.Run("key F", "wait 0.1", "move Controller 0 0 -10", "wait 0.1");
		Assert.Equal(new Vector3(0, 5, -9), Play.At("Anvil"));
		Play.Run("key F", "wait 0.1");
		Assert.Equal(new Vector3(0, 2.25f, -7.5f), Play.At("Anvil"));
		Assert.False(Anvil.keep);
		Play.Get<Interaction>("Interaction").Spawn(0, "Item");
		// After a lift at -7.5 and a press by the item at -12, neither the anvil nor the item is
		// left held.
		Play.Run("move Item 0 0 -12", "move Controller 0 0 -7.5", "wait 0.1", "key F", "wait 0.1", "move Controller 0 0 -12", "wait 0.1", "key F", "wait 0.1");
		Assert.False(Anvil.keep);
		Assert.False(Play.Get<ColTrigger>("Item").keep);
	}

	[Fact]
	public void BruteCarriesAndDropsAnItemWhoseRoundedPoseTheTinkerEases()
	{
		Play.Start();
		Play.As("tinker", 10, 0, 0);
		Play.Run("key F", "wait 0.1");
		GameObject item = Anvil.Stack[0];
		Play.As("brute", 10, 1, 0);
		// The item rides 5 above and 1 ahead of Controller at (0.04, 1, -10), keeping the small x.
		Play.Run("key F", "wait 0.1", "move Controller 0.04 1 -10", "wait 0.1");
		Assert.Equal(new Vector3(0.04f, 6, -9), item.transform.position);
		// Dropped, it sits 2.3 up and 1.5 ahead, while the synced target rounds x from 0.04 to 0.
		Play.Run("key F", "wait 0.1");
		Assert.Null(Play.Get<Interaction>("Interaction").HeldObject);
		Assert.Equal(new Vector3(0.04f, 3.3f, -8.5f), item.transform.position);
		SyncObject sync = item.GetComponent<SyncObject>();
		Assert.Equal(new Vector3(0, 3.3f, -8.5f), sync.targetPosition);
		Play.As("tinker", 0, 0, 0);
		// On the tinker's side a new target 11.5 away is eased toward in one frame, not reached.
		sync.targetPosition = new Vector3(0, 3.3f, -20);
		Play.Run("wait 0");
		Assert.InRange(item.transform.position.z, -19.9f, -8.6f);
	}

	/// <summary>
	/// Seven chops 1.1 s apart at Tree1's place, plus a last pause, take 105 from its 100 health at
	/// 15 each.
	/// </summary>
	static void ChopTree1()
	{
		Play.As("tinker", -10, 0, 10);
		Play.Run("set Player1 PlayerFollow.target Controller");
		for (int hit = 0; hit < 7; hit++) Play.Run("key F", "wait 1.1");
		Play.Run("wait 1.1");
	}

	[Fact]
	public void TinkerChopsATreeIntoAStumpAndALog()
	{
		Play.Start();
		Play.As("tinker", -10, 0, 10);
		Play.Run("set Player1 PlayerFollow.target Controller", "key F", "wait 0.1");
		// One chop takes 15 from Tree1 only and plays Attack.
		Assert.Equal(85, Play.Get<Tree>("Tree1").health);
		Assert.Equal(100, Play.Get<Tree>("Tree2").health);
		Assert.True(Play.Get<Animation>("Player1").IsPlaying("Attack"));
		ChopTree1();
		// The felled tree is removed, a stump clone appears, and the log carries ColTrigger and
		// SyncObject.
		Assert.False(Engine.FindAny("Tree1"));
		Assert.True(Engine.FindAny("Stump(Clone)"));
		GameObject log = Engine.FindAny("active_Tree1");
		Assert.NotNull(log.GetComponent<ColTrigger>());
		Assert.NotNull(log.GetComponent<SyncObject>());
	}

	[Fact]
	public void ALogCarriedIntoTheBridgeLaysThePlankOnce()
	{
		Play.Start();
		ChopTree1();
		Play.As("brute", -10, 0, 10);
		// The brute at the felled tree's place lifts the log.
		Play.Run("key F", "wait 0.1");
		Assert.Equal("active_Tree1", Play.Get<Interaction>("Interaction").HeldObject.name);
		// Carrying it to (0, 0, 30) sinks the Blocker to -5 and shows the Plank.
		Play.Run("move Controller 0 0 30", "wait 0.1");
		Assert.Equal(-5, Engine.FindAny("Blocker").transform.localPosition.y);
		Assert.True(Engine.FindAny("Plank").activeSelf);
		// With the Blocker reset by hand, a second trip leaves it at 0, so the plank is laid only
		// once.
		Engine.FindAny("Blocker").transform.localPosition = Vector3.zero;
		Play.Run("move Controller 0 0 0", "wait 0.1", "move Controller 0 0 30", "wait 0.1");
		Assert.Equal(0, Engine.FindAny("Blocker").transform.localPosition.y);
	}

	[Fact]
	public void ArmedTntBlinksCountsDownAndBlowsUpTheRocks()
	{
		Play.Start();
		Play.As("tinker", 10, 0, 0);
		// The forged TNT stays at the anvil while Controller moves away, and Bridge is put first
		// in Blowups.
		Play.Run("key LeftArrow", "wait 0.1", "key F", "wait 0.1", "move Controller 0 0 -10");
		TNT tnt = Anvil.Stack[0].GetComponent<TNT>();
		Play.Get<Interaction>("Interaction").Blowups.Insert(0, Engine.FindAny("Bridge"));
		// Unarmed, the TNT does not fizzle.
		Play.Run("wait 1");
		Assert.False(tnt.fizzle.isPlaying);
		// Armed at full progress, it fizzles and shows Detonate within 0.7 s; by 1.2 s its object
		// is gone, 50 bang particles are out and Rock0 is flying; by 3.3 s the TNT itself is gone.
		tnt.detonate = true;
		tnt.progress = 1;
		Play.Run("wait 0.7");
		Assert.True(tnt.fizzle.isPlaying);
		Assert.Equal("Detonate", tnt.objects[0].renderer.material.name);
		Assert.Null(Engine.FindAny("Rock0").GetComponent<MoveForward>());
		Play.Run("wait 0.5");
		Assert.NotNull(Engine.FindAny("Rock0").GetComponent<MoveForward>());
		Assert.False(tnt.objects[0]);
		Assert.Equal(50, tnt.bang.emitted);
		Play.Run("wait 2.1");
		Assert.False(tnt);
	}

	[Fact]
	public void BlownRocksFlyForwardAndDownThenGoWithTheirParent()
	{
		Play.Start();
		// Setting blowup is consumed within the frame: it reads false again and the rocks have
		// MoveForward, Rock2 among them.
		Play.Run("set Rocks BlowUp.blowup true");
		Assert.False(Play.Get<BlowUp>("Rocks").blowup);
		Assert.NotNull(Engine.FindAny("Rock2").GetComponent<MoveForward>());
		// A rock turned to face up hardly moves, so the flight is measured at a fixed turn.
		Transform rock = Play.Get<Transform>("Rock0");
		Assert.NotEqual(Quaternion.identity, rock.rotation);
		rock.rotation = Quaternion.Euler(30, 45, 0);
		Vector3 start = rock.position;
		Play.Run("wait 0.5");
		Assert.InRange(rock.position.y, -2, start.y);
		Assert.True(Vector3.Distance(start, rock.position) > 0.3f);
		// The path must lie within one degree of forward minus up, so the rock flies forward and
		// sinks at once.
		Assert.InRange(Vector3.Angle(rock.position - start, rock.forward - Vector3.up), 0, 1);
		// By 2.1 s the rock and its parent are destroyed.
		Play.Run("wait 1.6");
		Assert.False(Engine.FindAny("Rock0"));
		Assert.False(Engine.FindAny("Rocks"));
	}

	[Fact]
	public void UnlockingTheGateTurnsBothHalves()
	{
		Play.Start();
		// One frame after unlock both halves stand at a yaw of 90 and UNLOCKED is printed.
		Play.Run("set Gate GateScript.unlock true", "wait 0");
		Assert.Equal(90, Play.Get<Transform>("GateLeft").eulerAngles.y, 3);
		Assert.Equal(90, Play.Get<Transform>("GateRight").eulerAngles.y, 3);
		Assert.Contains("UNLOCKED", Play.Out.ToString());
	}
}
