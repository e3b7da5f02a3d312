// Stand-in for Unity 4's Application, Screen, Time, PlayerPrefs, Debug, Resources, SystemInfo and WWW, on the Player's frame clock.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Russian = 30, Spanish = 34 }

	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		internal const int SystemSetting = -2;
	}

	public static class Application
	{
		// set by the Player: scene names by build index (null where the index has no file), the game's src/ folder
		internal static string[] scenes = new string[0];
		internal static string gameDataPath = "src";
		internal static RuntimePlatform runPlatform = RuntimePlatform.LinuxPlayer;
		internal static int level;

		internal static void reset() { level = 0; targetFrameRate = -1; }

		internal static string sceneName(int index) { return index < scenes.Length && scenes[index] != null ? scenes[index] : string.Empty; }

		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get { return runPlatform; } }
		/// <summary>
		/// Always English here, whatever the machine's language, while Unity reports the device's
		/// language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int levelCount { get { return scenes.Length; } }
		public static int loadedLevel { get { return level; } internal set { level = value; } }
		public static string loadedLevelName { get { return sceneName(level); } }
		public static string dataPath { get { return gameDataPath; } }
		public static string persistentDataPath
		{
			get
			{
				// A folder named persistent under the working directory, created on each read;
				// Unity uses a folder per user and game.
				string p = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void Quit() { Engine.print("Quit"); Engine.quitRequested = true; }
		/// <summary>
		/// Only prints; Unity opens the address in a browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.print("OpenURL " + url); }
	}

	public static class Screen
	{
		private static int w = 1280, h = 720;

		internal static void reset() { w = 1280; h = 720; orientation = ScreenOrientation.LandscapeLeft; sleepTimeout = SleepTimeout.SystemSetting; }

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		/// <summary>
		/// The fullscreen flag is ignored.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
	}

	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.frameTime; } }
		public static float timeSinceLevelLoad { get { return Engine.time - Engine.levelLoadTime; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Player stand-in"; } }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept only in memory, and Save does nothing, so values are gone at exit, while Unity
		/// writes them to disk.
		/// </summary>
		private static Dictionary<string, object> prefs = new Dictionary<string, object>();

		internal static void reset() { prefs.Clear(); }

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void Save() { }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static int GetInt(string key) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.print(message == null ? "Null" : message.ToString()); }
		internal static void LogWarning(object message) { Engine.print("Warning: " + message); }
	}

	public static class Resources
	{
		private static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

		// files under <dataPath>/**/Resources/, by their path below Resources without the extension;
		// art that is not there is a blank placeholder
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (typeof(TextAsset).IsAssignableFrom(systemTypeInstance))
			{
				foreach (string dir in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
					foreach (string ext in textExtensions)
					{
						string file = Path.Combine(dir, path + ext);
						if (File.Exists(file)) return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
					}
				return null;
			}
			Type type = systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Object) ? typeof(Texture2D) : systemTypeInstance;
			// Prefabs and components come back null here, where Unity would load the asset from
			// Resources.
			if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = Path.GetFileName(path);
			return blank;
		}
		public static void UnloadUnusedAssets() { }
	}

	public sealed class WWW
	{
		private string err;

		// only local files (file://) can be had here
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW();
			string file = url.StartsWith("file://") ? url.Substring(7) : null;
			if (file == null || !File.Exists(file)) www.err = "Couldn't open file " + url;
			return www;
		}

		public string error { get { return err; } }
	}
}
