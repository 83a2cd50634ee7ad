// Stand-in for Unity's Application (paths, scene loading by placeholder, OpenURL printed), Screen,
// Random (seeded, so runs repeat) and PlayerPrefs.
//   PlayerPrefs: the file PlayerPrefs.txt in the working folder, or in the folder named by the
//   environment variable PLAYERPREFS_DIR; one "key<TAB>type<TAB>value" a line; written by Save().
//   Application.persistentDataPath: the folder "persistent" under the working folder, or the folder
//   named by the environment variable PERSISTENT_DATA_PATH.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		static string level = "";
		static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly List<bool> additive = new List<bool>();

		/// <summary>
		/// Always LinuxPlayer, whatever machine runs the code.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// Unity points this at the game's own data folder; here it is Data under the working
		/// folder.
		/// </summary>
		public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string loadedLevelName { get { return level; } }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		// as the player quits: OnApplicationQuit to every behaviour, PlayerPrefs saved
		public static void Quit()
		{
			// Unity shuts the player down; here the messages are sent and prefs saved, but the run
			// goes on.
			foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour))) PlayerLoop.Message((Component)o, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// The scene is replaced (or added to) at the end of the frame, as Unity does.
		public static void LoadLevel(string name) { Queue(name, false); }
		public static void LoadLevelAdditive(string name) { Queue(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Queue(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(name, true); }
		static AsyncOperation Queue(string name, bool add)
		{
			AsyncOperation op = new AsyncOperation();
			op.done = false;
			loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			additive.Add(add);
			return op;
		}
		internal static void LoadPending()
		{
			while (loads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> l = loads[0];
				bool add = additive[0];
				loads.RemoveAt(0);
				additive.RemoveAt(0);
				if (!add)
				{
					PlayerLoop.DestroyScene();
					level = l.Key;
					Time.levelStart = Time.t;
				}
				Placeholders.Scene(l.Key);
				l.Value.done = true;
				// Unity sends OnLevelWasLoaded with the scene's build index to the new scene's
				// objects too; here only roots kept by dontDestroy get it, always with 0.
				foreach (GameObject go in GameObject.Roots())
					if (go.dontDestroy) go.Send("OnLevelWasLoaded", 0);
			}
		}
		internal static void Reset() { level = ""; loads.Clear(); additive.Clear(); Resources.Reset(); }
	}



	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720; nothing is resized.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Random
	{
		static System.Random rng = new System.Random(0);
		static int seedValue;
		public static int seed { get { return seedValue; } set { InitState(value); } }
		public static void InitState(int s) { seedValue = s; rng = new System.Random(s); }
		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static Vector2 insideUnitCircle
		{
			get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
		}
		public static Vector3 onUnitSphere
		{
			get { float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z); return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z); }
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Directory.GetCurrentDirectory();
				return Path.Combine(dir, "PlayerPrefs.txt");
			}
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return prefs;
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					string[] p = line.Split(new char[] { '\t' }, 3);
					if (p.Length < 3) continue;
					string v = Unescape(p[2]);
					if (p[1] == "int") prefs[Unescape(p[0])] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (p[1] == "float") prefs[Unescape(p[0])] = float.Parse(v, CultureInfo.InvariantCulture);
					else prefs[Unescape(p[0])] = v;
				}
				return prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		internal static void ClearCache() { prefs = null; }

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}
