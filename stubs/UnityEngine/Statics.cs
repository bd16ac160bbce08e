// Stand-in for Unity's static services: Time, Input (set by the host each frame), Application,
// PlayerPrefs (kept in a text file), Screen, Debug and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get { return Player.Step * timeScale; } }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; private set; }
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static void Advance() { time += deltaTime; realtimeSinceStartup += Player.Step; }
		internal static void Reset() { time = realtimeSinceStartup = levelLoadTime = 0; timeScale = 1; }
	}

	public static class Input
	{
		static bool held, wasHeld, down, up;
		static KeyCode heldKey, lastKey, keyUp;
		static float wheel, frameWheel;
		public static Vector3 mousePosition { get; private set; }

		/// <summary>Host: where the mouse is and whether its button is held from the next frame on.</summary>
		public static void SetMouse(Vector3 position, bool buttonHeld) { mousePosition = position; held = buttonHeld; }
		/// <summary>Host: a key held (or KeyCode.None for released) from the next frame on.</summary>
		public static void SetKey(KeyCode key) { heldKey = key; }
		/// <summary>Host: a wheel delta seen on the next frame only.</summary>
		public static void Scroll(float delta) { wheel = delta; }

		internal static void NewFrame()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
			keyUp = lastKey != KeyCode.None && heldKey != lastKey ? lastKey : KeyCode.None;
			lastKey = heldKey;
			frameWheel = wheel;
			wheel = 0;
		}
		internal static void Reset()
		{
			held = wasHeld = down = up = false;
			heldKey = lastKey = keyUp = KeyCode.None;
			wheel = frameWheel = 0;
			mousePosition = Vector3.zero;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && wasHeld; }
		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && keyUp == key; }
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? frameWheel : 0; }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
	}

	public static class Application
	{
		/// <summary>An editor platform: the scripts run as in the editor's play mode.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
		public static bool isEditor { get { return true; } }
		public static string dataPath { get { return Directory.GetCurrentDirectory().Replace('\\', '/') + "/Data"; } }
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { Player.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Player.RequestLoad(name); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Player.Quit(); }
	}

	/// <summary>
	/// Kept in the file named by the PLAYERPREFS environment variable, else PlayerPrefs.txt in the
	/// working directory; before that file exists the game's first-run prefs (Data/PlayerPrefs.txt)
	/// are read. One line a key: type, key and value separated by tabs.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				string path = File.Exists(FilePath) ? FilePath : Application.dataPath + "/PlayerPrefs.txt";
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						if (p[0] == "int") values[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
						else if (p[0] == "float") values[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
						else values[p[1]] = p[2];
					}
				return values;
			}
		}

		internal static void Reset() { values = null; }

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
				kv.Value is int ? "int" : kv.Value is float ? "float" : "string", kv.Key,
				kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value)));
		}
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		/// <summary>The host flips it as the window manager does on Alt+Enter.</summary>
		public static bool fullScreen { get; set; }
		public static void SetResolution(int w, int h, bool full)
		{
			width = w; height = h; fullScreen = full;
			Debug.Log(string.Format("Screen.SetResolution({0}, {1}, {2})", w, h, full));
		}
		internal static void Reset() { width = 480; height = 640; fullScreen = false; }
		static Screen() { Reset(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class Resources
	{
		/// <summary>Data/Resources/&lt;path&gt;.png as a Texture2D, else null.</summary>
		public static Object Load(string path)
		{
			string file = Application.dataPath + "/Resources/" + path + ".png";
			if (!File.Exists(file)) return null;
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(File.ReadAllBytes(file));
			tex.name = path;
			return tex;
		}
	}
}
