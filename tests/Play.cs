using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the level in this process: commands as the start reads them, frames stepped without waiting.
static class Play
{
	static Dictionary<FieldInfo, object> statics;

	/// <summary>What the game printed since Start.</summary>
	public static StringWriter Out;

	// The scripts' statics go back to their values at program start.
	public static void Start()
	{
		if (statics == null)
			statics = typeof(Interface).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, s.Value);
		Engine.quit = false;
		Console.SetOut(Out = new StringWriter());
		Session.Start();
	}

	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
			for (int i = (int)Math.Round(Session.Do(line) / Session.Frame); i >= 0; i--) Engine.Step(Session.Frame);
	}

	public static T Get<T>(string name) where T : Component { return Engine.FindAny(name).GetComponent<T>(); }
	public static Vector3 At(string name) { return Engine.FindAny(name).transform.position; }

	/// <summary>The local player, active, as tinker or brute at a place.</summary>
	public static void As(string role, float x, float y, float z)
	{
		Run("set Network networkController.isTinker " + (role == "tinker"), "set Network networkController.isBrute " + (role == "brute"),
			"set Controller GameObject.active true", "move Controller " + x + " " + y + " " + z, "wait 0.2");
	}
}
