/*
 * Connects the typed commands to the engine. Start registers Level.Build and steps one frame, so
 * the queued level load builds and wakes the scene before any command runs. Do matches each line
 * against the command patterns in turn and returns how many seconds the caller should keep
 * stepping frames before the next command. Find, Part and Set resolve names, component types and
 * fields by reflection. Any exception, such as a bad key name or number, is caught and printed
 * instead of stopping the loop.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The player's part: loads the level and carries out the typed commands.
/// </summary>
public static class Session
{
	public const float Frame = 1 / 30f;
	/// <summary>
	/// DeclaredOnly limits a lookup to one class, which is why Set and Show walk BaseType
	/// themselves.
	/// </summary>
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

	public static void Start()
	{
		Engine.Builder = Level.Build;
		// LoadLevel only queues the load; the Step right after it builds the level.
		Application.LoadLevel(0);
		Engine.Step(Frame);
	}

	/// <summary>Carries out one command; gives the seconds to keep running before the next.</summary>
	public static float Do(string line)
	{
		Match m;
		try
		{
			// The key name must match a KeyCode member exactly, as in "hold W"; otherwise
			// Enum.Parse throws and the catch prints the error.
			if ((m = Regex.Match(line, @"^(key|hold|release) (\w+)$")).Success)
			{
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), m.Groups[2].Value);
				if (m.Groups[1].Value == "key") Input.Press(key);
				else if (m.Groups[1].Value == "hold") Input.Hold(key);
				else Input.Release(key);
			}
			else if ((m = Regex.Match(line, @"^click (.+)$")).Success)
			{
				// A missing control is reported on the console but is not treated as an error.
				if (!GUI.Click(m.Groups[1].Value)) Console.WriteLine("no control: " + m.Groups[1].Value);
			}
			else if ((m = Regex.Match(line, @"^type (\d+) (.*)$")).Success) GUI.Type(int.Parse(m.Groups[1].Value), m.Groups[2].Value);
			else if ((m = Regex.Match(line, @"^slide (\d+) (\S+)$")).Success) GUI.Slide(int.Parse(m.Groups[1].Value), Number(m.Groups[2].Value));
			else if ((m = Regex.Match(line, @"^wait (\S+)$")).Success) return Number(m.Groups[1].Value);
			else if ((m = Regex.Match(line, @"^move (.+) (\S+) (\S+) (\S+)$")).Success)
				Find(m.Groups[1].Value).transform.position = new Vector3(Number(m.Groups[2].Value), Number(m.Groups[3].Value), Number(m.Groups[4].Value));
			else if ((m = Regex.Match(line, @"^set (.+) (\w+)\.(\w+) (.*)$")).Success) Set(Find(m.Groups[1].Value), m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value);
			else if ((m = Regex.Match(line, @"^show (.+)$")).Success) Show(Find(m.Groups[1].Value));
			else if (line == "quit") Engine.quit = true;
			else Console.WriteLine("unknown command: " + line);
		}
		catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		// Every command except wait returns 0, so the next command is read on the next frame.
		return 0;
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same under any system locale.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static GameObject Find(string name)
	{
		// FindAny also finds inactive objects, so move, set and show work on the inactive Plank;
		// prefab templates are not found.
		GameObject g = Engine.FindAny(name);
		if (!g) throw new ArgumentException("no object " + name);
		return g;
	}

	static Component Part(GameObject g, string type)
	{
		// The type name is tried as UnityEngine.X first and then in the game's assembly, so
		// "Collider" gives the engine class and "Anvil" the game's.
		Component c = g.GetComponent(typeof(Transform).Assembly.GetType("UnityEngine." + type) ?? typeof(Interface).Assembly.GetType(type));
		if (!c) throw new ArgumentException("no component " + type + " on " + g.name);
		return c;
	}

	// The inspector's part: GameObject.active, or a component's field, static ones too.
	static void Set(GameObject g, string type, string field, string value)
	{
		// GameObject is not a component, so its active flag is handled here through SetActive
		// before any component lookup.
		if (type == "GameObject" && field == "active") { g.SetActive(bool.Parse(value)); return; }
		Component c = Part(g, type);
		FieldInfo f = null;
		// Walks from the component's concrete type up its base types until one of them declares
		// the field.
		for (Type t = c.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(field, All);
		if (f == null) throw new ArgumentException("no field " + type + "." + field);
		Type ft = f.FieldType;
		// Vector3 values are written as x,y,z with no spaces, for example 0,1.5,2.
		string[] xyz = value.Split(',');
		// A GameObject field takes an object name. Any other type is read as a component of that
		// type on the named object, as in "set Slime SlimeAI.player1 Player2".
		object v = ft == typeof(bool) ? bool.Parse(value)
			: ft == typeof(int) ? int.Parse(value)
			: ft == typeof(float) ? Number(value)
			: ft == typeof(string) ? value
			: ft == typeof(Vector3) ? (object)new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]))
			: ft == typeof(GameObject) ? Find(value)
			: Part(Find(value), ft.Name);
		// A static field is set with a null target.
		f.SetValue(f.IsStatic ? null : c, v);
	}

	static void Show(GameObject g)
	{
		Transform t = g.transform;
		Console.WriteLine(g.name + ": position " + t.position + " euler " + t.eulerAngles + " scale " + t.localScale + " active " + g.activeSelf);
		// Prints the fields of each class from the concrete type up to, but not including,
		// MonoBehaviour, Behaviour or Component. Transform is skipped because its values are
		// already on the first line.
		foreach (Component c in g.GetComponents(typeof(Component)).Where(c => !(c is Transform)))
			for (Type k = c.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(All))
					Console.WriteLine("  " + c.GetType().Name + "." + f.Name + " = " + Text(f.GetValue(f.IsStatic ? null : c)));
	}

	static string Text(object v)
	{
		// A destroyed engine object tests false and prints as null. Collections print their
		// elements recursively, and a string is not treated as a collection of characters.
		if (v is UnityEngine.Object) return (UnityEngine.Object)v ? v.ToString() : "null";
		if (v is IEnumerable && !(v is string)) return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(Text)) + "]";
		return v == null ? "null" : v.ToString();
	}
}
