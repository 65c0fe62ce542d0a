/*
 * Builds the whole scene in one call. Obj places a named object, optionally under a parent, and
 * Add attaches a component and lets a lambda fill its inspector fields; the smaller helpers
 * combine these for boxes, prefabs, items and character models. Engine runs Build inside a level
 * load, so no Awake or Start runs until every object below exists and every cross-reference is
 * set. Objects are created in dependency order: interaction, view, the two followers and the items
 * exist before the components that point at them. The Interaction and networkController fields are
 * filled last, once all their targets exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine scene's part: builds the level's objects with their components and inspector values.
/// Art is blank: textures, clips and materials carry only a name and a size or length.
/// </summary>
public static class Level
{
	/// <summary>
	/// The position is set after parenting, so the coordinates are local to the parent; for
	/// example, ObjectHolder at (0,3,1) under the Controller at the origin sits 3 units above it.
	/// </summary>
	static GameObject Obj(string name, float x, float y, float z, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// set runs right after AddComponent and the same component is returned, so callers can fill
	/// fields and keep a reference in one expression.
	/// </summary>
	static T Add<T>(GameObject g, System.Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>
	/// Every collider in this level is a box: x, y and z are its local size, and trigger decides
	/// whether it only reports overlaps instead of blocking.
	/// </summary>
	static Collider Box(GameObject g, float x, float y, float z, bool trigger)
	{
		return Add<Collider>(g, c => { c.size = new Vector3(x, y, z); c.isTrigger = trigger; });
	}

	static Texture2D Tex(string name, int width = 64, int height = 64) { return new Texture2D(width, height) { name = name }; }

	/// <summary>
	/// A prefab is left out of the engine's scene and name lookups, so it gets no messages and
	/// cannot be found by name until it is cloned.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject g = Obj(name, 0, 0, 0);
		Engine.MakePrefab(g);
		return g;
	}

	/// <summary>
	/// An item template: a unit trigger box, a renderer whose material carries the item's name, and
	/// a ColTrigger. Having no Rigidbody, a clone reports overlaps only with colliders that have
	/// one, such as the Controller.
	/// </summary>
	static GameObject Item(string name)
	{
		GameObject g = Prefab(name);
		Box(g, 1, 1, 1, true);
		Add<Renderer>(g, r => r.material = new Material(name));
		Add<ColTrigger>(g);
		return g;
	}

	// A character model: the follower with its animation and voice, and a child that drives the Animator.
	static PlayerFollow Model(string name, float x, string model, NetworkView view, bool tinker)
	{
		GameObject g = Obj(name, x, 0, 0);
		Animation animation = Add<Animation>(g);
		AudioSource voice = Add<AudioSource>(g);
		// Communicate plays on the same AudioSource that networkController later receives as
		// tinkerVoice or bruteVoice through GetComponent.
		Add<Communicate>(g, c =>
		{
			c.Source = voice;
			// Clip names are the object name plus a suffix, for example Player1Y1 and Player1Y2; Y
			// has two clips, X and A one each.
			c.Ysound = new[] { new AudioClip(name + "Y1"), new AudioClip(name + "Y2") };
			c.Xsound = new[] { new AudioClip(name + "X1") };
			c.Asound = new[] { new AudioClip(name + "A1") };
		});
		// The Animator-driving child is named after the model, for example TinkerModel under
		// Player1, and sits at its parent's origin.
		Add<LocomotionPlayer>(Obj(model, 0, 0, 0, g));
		// isBrute is always the opposite of isTinker, so each model is exactly one of the two.
		return Add<PlayerFollow>(g, f => { f.animationHolder = animation; f.networkView = view; f.isTinker = tinker; f.isBrute = !tinker; });
	}

	public static void Build()
	{
		// The menu camera is handed to Interface as MenuCam. It has no MainCamera tag, so
		// Camera.main resolves to Main Camera instead.
		GameObject menuCam = Obj("MenuCam", 0, 10, -20);
		Add<Camera>(menuCam);

		GameObject controller = Obj("Controller", 0, 0, 0);
		// Its Rigidbody lets this solid box set off the triggers of the anvil, the trees and the
		// bridge, none of which has a Rigidbody of its own.
		controller.tag = "Player";
		Box(controller, 1, 2, 1, false);
		Add<Rigidbody>(controller);
		GameObject holder = Obj("ObjectHolder", 0, 3, 1, controller);
		// Other stands 5 units behind the origin and becomes networkController.otherPlayer.
		GameObject other = Obj("Other", 0, 0, -5);

		GameObject mainCamera = Obj("Main Camera", 0, 10, -10);
		// Camera.main looks for this tag on an enabled camera.
		mainCamera.tag = "MainCamera";
		Add<Camera>(mainCamera);
		AudioListener listener = Add<AudioListener>(mainCamera);
		CameraFollow cameraFollow = Add<CameraFollow>(mainCamera, c => c.target = controller.transform);
		Add<Screenshot>(mainCamera);
		Add<ScreenShot>(mainCamera);

		Add<GUILogo>(Obj("Logo", 0, 0, 0), l => { l.talrofenLogo = Tex("Logo", 768, 256); l.fadeTexture = Tex("Black"); });

		GameObject network = Obj("Network", 0, 0, 0);
		// This single NetworkView is shared by both followers, Interaction, BrugPlank and
		// networkController; Tinker stands at x -2 and Brute at x 2.
		NetworkView view = Add<NetworkView>(network);
		PlayerFollow tinker = Model("Player1", -2, "TinkerModel", view, true);
		PlayerFollow brute = Model("Player2", 2, "BruteModel", view, false);

		GameObject interactionObject = Obj("Interaction", 0, 0, 0);
		// Interaction is created early because Anvil and BrugPlank take it as a field; its own
		// fields are set near the end.
		Interaction interaction = Add<Interaction>(interactionObject);

		GameObject anvil = Obj("Anvil", 10, 0, 0);
		Box(anvil, 3, 3, 3, true);
		List<GameObject> ghosts = new List<GameObject>();
		// The four ghost children all sit at local (0,2,0), which is world (10,2,0) above the
		// anvil.
		for (int i = 0; i < 4; i++) ghosts.Add(Obj("Ghost" + i, 0, 2, 0, anvil));
		Add<Anvil>(anvil, a => { a.interaction = interaction; a.GhostItems = ghosts; a.Stack = new List<GameObject>(); });

		// Stump and Log are prefab templates shared by both trees; only Log gets a collider, 1 by
		// 1 by 6.
		GameObject stump = Prefab("Stump");
		GameObject log = Prefab("Log");
		Box(log, 1, 1, 6, true);
		foreach (string name in new[] { "Tree1", "Tree2" })
		{
			// Tree1 stands at x -10 and Tree2 at x -20, both at z 10.
			GameObject tree = Obj(name, name == "Tree1" ? -10 : -20, 0, 10);
			Box(tree, 4, 10, 4, true);
			Add<Tree>(tree, t => { t.stump = stump; t.chopped = log; });
		}

		GameObject bridge = Obj("Bridge", 0, 0, 30);
		Box(bridge, 6, 4, 6, true);
		GameObject plank = Obj("Plank", 0, 0, 0, bridge);
		// The plank starts inactive. The Blocker child is created inside the lambda, and both sit
		// at the bridge's origin.
		plank.SetActive(false);
		BrugPlank brugPlank = Add<BrugPlank>(bridge, b => { b.colliderObject = Obj("Blocker", 0, 0, 0, bridge); b.plankObject = plank; b.interaction = interaction; b.netView = view; });

		GameObject gate = Obj("Gate", 10, 0, 30);
		// The gate halves are children placed 2 units to either side of the gate.
		Add<GateScript>(gate, g => { g.left = Obj("GateLeft", -2, 0, 0, gate); g.right = Obj("GateRight", 2, 0, 0, gate); });

		GameObject rocks = Obj("Rocks", 16, 0, 0);
		List<GameObject> rockList = new List<GameObject>();
		// The rocks sit at local x -1, 0 and 1, which is world x 15, 16 and 17.
		for (int i = 0; i < 3; i++) rockList.Add(Obj("Rock" + i, i - 1, 0, 0, rocks));
		// blowUp is kept so that TNT can reference it; its object also goes into
		// interaction.Blowups.
		BlowUp blowUp = Add<BlowUp>(rocks, b => b.rockList = rockList);

		GameObject slime = Obj("Slime", 30, 0, 0);
		Add<Animation>(slime);
		Add<NavMeshAgent>(slime);
		// SlimeAI is given the two model objects, not the Controller.
		Add<SlimeAI>(slime, s => { s.player1 = tinker.gameObject; s.player2 = brute.gameObject; });

		GameObject torch = Obj("Torch", 0, 5, 5);
		Add<Light>(torch);
		Add<QT_LightFlicker>(torch);

		GameObject slideshow = Obj("Slideshow", 0, 0, 0);
		Add<Slideshow>(slideshow, s =>
		{
			s.firstGuiTexture = Add<GUITexture>(Obj("Slide1", 0, 0, 0, slideshow));
			s.secondGuiTexture = Add<GUITexture>(Obj("Slide2", 0, 0, 0, slideshow));
			// Three 1920 by 1080 blank screenshots for the slideshow.
			s.screenshots = new List<Texture2D> { Tex("Shot1", 1920, 1080), Tex("Shot2", 1920, 1080), Tex("Shot3", 1920, 1080) };
		});

		// Both tracks are 600 seconds long, so AudioSource.isPlaying stays true for ten minutes
		// after Play.
		AudioSource menuMusic = Add<AudioSource>(Obj("MenuMusic", 0, 0, 0), a => a.clip = new AudioClip("MenuTheme", 600));
		AudioSource gameMusic = Add<AudioSource>(Obj("GameMusic", 0, 0, 0), a => a.clip = new AudioClip("GameTheme", 600));

		// The forgeable items; the last is TNT with its parts and particle systems.
		List<Object> items = new List<Object> { Item("Sword"), Item("Shield"), Item("Pickaxe") };
		// TNT is built separately because it needs extra children and fields. It is appended last,
		// so items keeps the order Sword, Shield, Pickaxe, TNT, matching the icon order in
		// interaction.item.
		GameObject tnt = Item("TNT");
		List<GameObject> parts = new List<GameObject> { Obj("TNTPart1", 0, 0, 0, tnt), Obj("TNTPart2", 0, 0.5f, 0, tnt) };
		List<Material> materials = new List<Material>();
		// Materials are collected in the same order as parts, so mats[i] belongs to objects[i].
		foreach (GameObject part in parts) materials.Add(Add<Renderer>(part, r => r.material = new Material(part.name)).material);
		Add<TNT>(tnt, t =>
		{
			t.objects = parts;
			t.mats = materials;
			t.detonateMat = new Material("Detonate");
			t.fizzle = Add<ParticleSystem>(Obj("Fizzle", 0, 1, 0, tnt));
			t.bang = Add<ParticleSystem>(Obj("Bang", 0, 0, 0, tnt));
			t.blowup = blowUp;
			t.strength = 10;
		});
		items.Add(tnt);

		// The bubble stays a prefab template and is handed to networkController as audioBubble.
		GameObject bubble = Prefab("AudioBubble");
		Add<Renderer>(bubble, r => r.material = new Material("Bubble"));
		Add<AudioBubble>(bubble);

		// Interaction's fields are filled only now that every target exists; Tinker is the tinker
		// follower's object.
		interaction.Player = controller;
		interaction.Anvil = anvil;
		interaction.ObjectHolder = holder;
		interaction.Tinker = tinker.gameObject;
		interaction.netView = view;
		interaction.Controller = Tex("ControllerLayout", 512, 256);
		interaction.Keyboard = Tex("KeyboardLayout", 256, 128);
		interaction.Map = Tex("Map", 512, 512);
		interaction.item = new[] { Tex("SwordIcon"), Tex("ShieldIcon"), Tex("PickaxeIcon"), Tex("TNTIcon") };
		interaction.parchment = Tex("Parchment");
		// The list holds the four item prefabs in icon order.
		interaction.TinkterItems = items;
		interaction.Blowups = new List<GameObject> { rocks };

		GameObject interfaceObject = Obj("Interface", 0, 0, 0);
		Interface menu = Add<Interface>(interfaceObject, i => { i.MenuCam = menuCam; i.guiSkin = new GUISkin(); });

		// networkController sits on the Network object beside the NetworkView and is also stored
		// on the Interface as netcontroller.
		menu.netcontroller = Add<networkController>(network, n =>
		{
			n.tinkerCharacter = tinker.animationHolder;
			n.bruteCharacter = brute.animationHolder;
			n.tinkerFollow = tinker;
			n.bruteFollow = brute;
			n.characterController = controller;
			n.otherPlayer = other;
			n.tinkerVoice = tinker.GetComponent<AudioSource>();
			n.bruteVoice = brute.GetComponent<AudioSource>();
			n.cameraListener = listener;
			n.interaction = interaction;
			n.cameraFollow = cameraFollow;
			n.hello = new AudioClip("Hello");
			n.haha = new AudioClip("Haha");
			n.audioBubble = bubble;
			n.myInterface = menu;
			n.menuMusic = menuMusic;
			n.gameMusic = gameMusic;
			n.brugPlank = brugPlank;
		});
	}
}
