// Stand-in for the game engine's input: keys are fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Space, Tab, Escape, Return, LeftArrow, RightArrow, UpArrow, DownArrow, Keypad0, Keypad1,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static List<KeyCode> toPress = new List<KeyCode>(), toRelease = new List<KeyCode>(), releaseNext = new List<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		/// <summary>"Horizontal" is right/D minus left/A, "Vertical" is up/W minus down/S.</summary>
		public static float GetAxis(string axis)
		{
			// Gives only -1, 0 or 1 at once, and any name other than Horizontal reads the vertical
			// keys. The engine eases keyboard axes and throws for an axis that is not set up.
			bool h = axis == "Horizontal";
			return Held(h ? KeyCode.D : KeyCode.W, h ? KeyCode.RightArrow : KeyCode.UpArrow) - Held(h ? KeyCode.A : KeyCode.S, h ? KeyCode.LeftArrow : KeyCode.DownArrow);
		}
		static float Held(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1 : 0; }

		/// <summary>Host side: the key goes down next frame and up the frame after.</summary>
		public static void Press(KeyCode key) { Hold(key); releaseNext.Add(key); }
		public static void Hold(KeyCode key) { toPress.Add(key); }
		public static void Release(KeyCode key) { toRelease.Add(key); }

		internal static void BeginFrame()
		{
			foreach (KeyCode k in toRelease) if (held.Remove(k)) up.Add(k);
			toRelease = releaseNext;
			releaseNext = new List<KeyCode>();
			foreach (KeyCode k in toPress) if (held.Add(k)) down.Add(k);
			toPress.Clear();
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }
	}
}
