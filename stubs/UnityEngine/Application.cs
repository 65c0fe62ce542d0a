// Stand-in for the game engine's screen, quality settings, log and application calls.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 in this stub, unlike Unity, where Screen.width and height give the
		/// current window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool showCursor = true, lockCursor;
	}

	public static class QualitySettings
	{
		public static int antiAliasing, vSyncCount = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static int loadedLevel { get; private set; }
		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
		public static void Quit() { Engine.quit = true; }
		/// <summary>
		/// Only prints the address here, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open: " + url); }

		/// <summary>Destroys every object at the end of the frame and builds the level again.</summary>
		public static void LoadLevel(int index)
		{
			loadedLevel = index;
			Engine.pendingLevel = index;
		}

		/// <summary>Writes a blank grey-scale PNG of the screen size times superSize.</summary>
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
			int scale = Math.Max(superSize, 1), w = Screen.width * scale, h = Screen.height * scale;
			MemoryStream data = new MemoryStream();
			using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[w + 1];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			using (FileStream file = File.Create(filename))
			{
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				Chunk(file, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
				Chunk(file, "IDAT", data.ToArray());
				Chunk(file, "IEND", new byte[0]);
			}
			Console.WriteLine("screenshot: " + filename);
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		static void Chunk(Stream s, string type, byte[] body)
		{
			byte[] typed = type.Select(c => (byte)c).Concat(body).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian(body.Length), 0, 4);
			s.Write(typed, 0, typed.Length);
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}
}
