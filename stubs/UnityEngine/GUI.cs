// Stand-in for the game engine's immediate-mode GUI: each OnGUI pass records its controls as text lines,
// one a control, and the host clicks, types and slides by text and number.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, Repaint, Layout, Used }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;
		public void Use() { type = EventType.Used; }
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static int depth;
		public static GUISkin skin;
		public static Color color = Color.white, backgroundColor = Color.white;

		static List<string> lines = new List<string>();
		static List<KeyValuePair<string, Rect>> controls = new List<KeyValuePair<string, Rect>>(), drawn = controls;
		static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
		static readonly Dictionary<int, float> slid = new Dictionary<int, float>();
		static Event click;
		static int top, fields, sliders;
		internal static Rect last;
		internal static readonly Stack<int> groups = new Stack<int>();

		/// <summary>The text of the last pass, one line a control.</summary>
		public static string screen { get; private set; } = string.Empty;

		/// <summary>Host side: the next pass gets a MouseUp at the centre of the control with this text.</summary>
		public static bool Click(string text)
		{
			foreach (KeyValuePair<string, Rect> c in drawn)
				if (c.Key == text) { click = new Event { type = EventType.MouseUp, mousePosition = c.Value.center }; return true; }
			return false;
		}
		/// <summary>Host side: the Nth text field (in draw order) gets this text in the next pass.</summary>
		public static void Type(int field, string text) { typed[field] = text; }
		/// <summary>Host side: the Nth slider (in draw order) gets this value in the next pass.</summary>
		public static void Slide(int slider, float value) { slid[slider] = value; }

		internal static void BeginPass()
		{
			lines = new List<string>();
			controls = new List<KeyValuePair<string, Rect>>();
			top = fields = sliders = 0;
			color = backgroundColor = Color.white;
			groups.Clear();
			Event.current = click ?? new Event();
			click = null;
		}

		internal static void EndPass()
		{
			drawn = controls;
			Event.current = new Event();
			string text = string.Join("\n", lines);
			if (text != screen) Console.WriteLine("--- screen ---\n" + text + "\n---");
			screen = text;
		}

		static string Tint(Color c) { return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? string.Empty : " " + c; }

		internal static Rect Next(string kind, string text)
		{
			last = new Rect(0, top, 100, 20);
			top += 20;
			lines.Add(kind + text + Tint(color) + (Tint(backgroundColor) == string.Empty ? string.Empty : " background" + Tint(backgroundColor)));
			controls.Add(new KeyValuePair<string, Rect>(text, last));
			return last;
		}

		internal static bool Clicked(Rect r)
		{
			if (Event.current.type != EventType.MouseUp || !r.Contains(Event.current.mousePosition)) return false;
			Event.current.Use();
			return true;
		}

		internal static string Field(string text)
		{
			string t;
			int n = fields++;
			Next("field " + n + ": ", text);
			if (!typed.TryGetValue(n, out t)) return text;
			typed.Remove(n);
			return t;
		}

		internal static float Slider(float value, float min, float max)
		{
			float v;
			if (slid.TryGetValue(sliders, out v)) { slid.Remove(sliders); value = Mathf.Clamp(v, min, max); }
			Next("slider " + sliders++ + ": ", value.ToString("0.##"));
			return value;
		}

		internal static void BeginGroup() { groups.Push(top); }
		internal static void EndGroup() { int start = groups.Pop(); last = new Rect(0, start, 100, top - start); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Next("window", text == string.Empty ? string.Empty : ": " + text);
			func(id);
			return clientRect;
		}

		public static void DrawTexture(Rect position, Texture image) { Next("texture: ", image == null ? "none" : image.name); }
	}

	public static class GUILayout
	{
		public static void BeginVertical() { GUI.BeginGroup(); }
		public static void EndVertical() { GUI.EndGroup(); }
		public static void BeginHorizontal() { GUI.BeginGroup(); }
		public static void EndHorizontal() { GUI.EndGroup(); }
		public static void BeginArea(Rect screenRect, Texture image) { GUI.Next("area: ", image == null ? "none" : image.name); GUI.BeginGroup(); }
		public static void EndArea() { GUI.EndGroup(); }
		/// <summary>
		/// The scroll position comes back unchanged because nothing scrolls here. The engine
		/// returns the position after the user drags or uses the wheel.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
		{
			GUI.BeginGroup();
			return scrollPosition;
		}
		public static void EndScrollView() { GUI.EndGroup(); }
		/// <summary>
		/// Takes no room here, whereas the engine's version inserts an element that stretches to
		/// fill the spare space of its group.
		/// </summary>
		public static void FlexibleSpace() { }
		/// <summary>
		/// Width, Height and MaxHeight return options that no control reads, so every control stays
		/// a fixed 100 by 20 row whatever is asked. The engine applies these options to layout.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }

		public static void Label(string text) { GUI.Next("label: ", text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Next("box: ", text); }
		/// <summary>
		/// A lone MouseUp inside the rect is enough to press the button here, whereas the engine's
		/// button also needs the mouse to have gone down on it.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(GUI.Next("button: ", text)); }
		public static string TextField(string text) { return GUI.Field(text); }
		public static string TextField(string text, int maxLength)
		{
			string t = GUI.Field(text);
			return t.Length > maxLength ? t.Substring(0, maxLength) : t;
		}
		public static bool Toggle(bool value, string text)
		{
			return GUI.Clicked(GUI.Next(value ? "toggle: [x] " : "toggle: [ ] ", text)) ? !value : value;
		}
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return GUI.Slider(value, leftValue, rightValue);
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetLastRect() { return GUI.last; }
	}
}
