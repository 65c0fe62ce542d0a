// Stand-in for the game engine's player: holds the scene, runs the frame loop, messages, coroutines,
// deferred destroys, trigger contacts and level loads. The host (example, tests) calls Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class Coroutine : YieldInstruction { internal IEnumerator routine; internal MonoBehaviour owner; internal object wait; internal int frame; }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building, frame;
		internal static int pendingLevel = -1;

		/// <summary>Builds the level's objects; called by Application.LoadLevel.</summary>
		public static Action Builder;
		public static bool quit;

		/// <summary>Objects built here run nothing until cloned.</summary>
		public static void MakePrefab(GameObject go) { go.prefab = true; }

		/// <summary>Finds an object by name, inactive ones too.</summary>
		public static GameObject FindAny(string name) { return Find(name, false); }
		internal static GameObject Find(string name, bool activeOnly)
		{
			return objects.FirstOrDefault(g => !g.destroyed && g.name == name && !g.isPrefab && (!activeOnly || g.activeInHierarchy));
		}

		/// <summary>One frame: a pending level load, network, Start, FixedUpdate, triggers, Update, coroutines, LateUpdate, OnGUI, end of frame.</summary>
		public static void Step(float deltaTime)
		{
			if (pendingLevel >= 0) LoadLevel();
			Time.frameCount = ++frame;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame();
			Network.Poll();
			foreach (Component c in Live())
				if (!c.started && Enabled(c)) { c.started = true; Call(c, "Start"); }
			// FixedUpdate runs once per Step here, whatever deltaTime is, where Unity runs it on
			// its fixed timestep zero or more times a frame.
			Broadcast("FixedUpdate");
			Triggers();
			Broadcast("Update");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			GUI.BeginPass();
			Broadcast("OnGUI");
			GUI.EndPass();
			RunCoroutines(true);
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			Input.EndFrame();
		}

		static void LoadLevel()
		{
			pendingLevel = -1;
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			contacts.Clear();
			building++;
			try { Builder(); } finally { building--; }
			foreach (GameObject g in objects.ToList()) Wake(g);
		}

		internal static bool InScene(GameObject g) { return !g.destroyed && !g.isPrefab && g.activeInHierarchy; }

		static bool Enabled(Component c) { return !(c is Behaviour) || ((Behaviour)c).enabled; }

		static IEnumerable<Component> Live()
		{
			return objects.Where(InScene).SelectMany(g => g.components).Where(c => !c.destroyed && c.awoken).ToList();
		}

		/// <summary>Sends a message to the enabled, started components of every active object.</summary>
		internal static void Broadcast(string message, object arg = null)
		{
			foreach (Component c in Live())
				if (c.started && Enabled(c) && !c.gameObject.destroyed) Call(c, message, arg);
		}

		internal static void SendMessage(GameObject g, string message, object arg)
		{
			foreach (Component c in g.components.ToList())
				if (!c.destroyed && c.awoken && Enabled(c)) Call(c, message, arg);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		internal static void Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m != null) Invoke(m, c, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
		}

		internal static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
		}

		// Awake at creation, for components of active objects outside a level build or a clone.
		internal static void Wake(GameObject g)
		{
			if (building > 0 || g.destroyed || g.isPrefab || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToList())
				if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			foreach (Transform t in g.transform) Wake(t.gameObject);
		}

		internal static void Destroy(Object o) { if (o) destroyQueue.Add(o); }

		/// <summary>
		/// No OnDisable or OnDestroy message is sent here, unlike Unity, which calls them on the
		/// destroyed components.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (!o) return;
			o.destroyed = true;
			if (o is Component) { ((Component)o).gameObject.components.Remove((Component)o); return; }
			GameObject g = (GameObject)o;
			foreach (Transform t in g.transform) DestroyNow(t.gameObject);
			foreach (Component k in g.components) k.destroyed = true;
			g.transform.SetParent(null);
			objects.Remove(g);
		}

		/// <summary>Clones a hierarchy with its components' fields; references inside it point at the clone.</summary>
		internal static GameObject Clone(GameObject original, Action<Transform> place)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			building++;
			GameObject root;
			try { root = CloneTree(original, null, map); }
			finally { building--; }
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				// Every field is copied here, private and non-serialized ones too, where Unity's
				// Instantiate copies only serialized fields.
				for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
				if (pair.Key is Behaviour) ((Behaviour)pair.Value).enabled = ((Behaviour)pair.Key).enabled;
			}
			if (place != null) place(root.transform);
			Wake(root);
			return root;
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject n = new GameObject(g.name) { layer = g.layer, tag = g.tag };
			n.SetActive(g.activeSelf);
			n.transform.SetParent(parent);
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localRotation = g.transform.localRotation;
			n.transform.localScale = g.transform.localScale;
			map[g] = n;
			map[g.transform] = n.transform;
			foreach (Component c in g.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				k.gameObject = n;
				n.components.Add(k);
				map[c] = k;
			}
			foreach (Transform t in g.transform) CloneTree(t.gameObject, n.transform, map);
			return n;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			Array a = v as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			IList list = v as IList;
			if (list == null || !v.GetType().IsGenericType) return v;
			IList l = (IList)Activator.CreateInstance(v.GetType());
			foreach (object x in list) l.Add(Remap(x, map));
			return l;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (Resume(c)) coroutines.Add(c);
			return c;
		}

		static bool Resume(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Console.WriteLine(e); return false; }
			if (!more) return false;
			c.wait = c.routine.Current;
			c.frame = frame;
			WaitForSeconds s = c.wait as WaitForSeconds;
			if (s != null) c.wait = Time.time + s.seconds;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
				object w = c.wait;
				bool ready = endOfFrame ? w is WaitForEndOfFrame
					: w == null ? c.frame < frame
					: w is float ? Time.time >= (float)w
					: w is WWW ? ((WWW)w).isDone
					: !(w is WaitForEndOfFrame);
				if (ready && !Resume(c)) coroutines.Remove(c);
			}
		}

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>()) return t.GetComponent<Rigidbody>();
			return null;
		}

		// A trigger and another collider that overlap, one of them with a Rigidbody, both get the messages.
		static void Triggers()
		{
			List<Collider> all = Live().OfType<Collider>().Where(c => c.enabled).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = Body(a), rb = Body(b);
					// Overlap is tested on axis-aligned bounds only, where Unity's physics tests
					// the colliders' real shapes.
					if ((a.isTrigger || b.isTrigger) && (ra || rb) && ra != rb && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
						now.Add((a, b));
				}
			foreach ((Collider a, Collider b) in now)
			{
				string m = contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				SendMessage(a.gameObject, m, b);
				SendMessage(b.gameObject, m, a);
			}
			foreach ((Collider a, Collider b) in contacts)
				if (!now.Contains((a, b)) && a && b)
				{
					SendMessage(a.gameObject, "OnTriggerExit", b);
					SendMessage(b.gameObject, "OnTriggerExit", a);
				}
			contacts.Clear();
			contacts.UnionWith(now);
		}
	}
}
