// Stand-in for the Unity engine: time, screen, input, application, debug output and player preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>Simulated, so runs repeat.</summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static float dpi = 96;
		public static bool showCursor = true;
		public static int sleepTimeout;

		/// <summary>
		/// The screen starts at a fixed 1024 by 768 that only SetResolution changes. Unity reports
		/// the real display.
		/// </summary>
		static Screen() { width = 1024; height = 768; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool held, pressed;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// This is always 0 here, unlike Unity on a touch device.
		/// </summary>
		public static int touchCount { get { return 0; } }

		/// <summary>
		/// Only the left button can read as held here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		/// <summary>The "this frame" flags clear.</summary>
		internal static void EndFrame()
		{
			pressed = false;
			keys.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			held = false;
			mouse = Vector3.zero;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }

		/// <summary>
		/// This only sets a flag for the host to read. Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log.WriteLine(message); }
	}

	/// <summary>Kept in memory; the host may name a file that is loaded at start and written on each change.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private static string file;

		internal static void Load(string path)
		{
			values.Clear();
			file = path;
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts[0] == "int") values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				else values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}

		private static void Write()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values)
				lines.Add((pair.Value is int ? "int" : "float") + "\t" + pair.Key + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllLines(file, lines);
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		private static void Set(string key, object value)
		{
			values[key] = value;
			Write();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			values.Remove(key);
			Write();
		}
	}
}
