// Stand-in for Unity's Application, PlayerPrefs, Resources, Time, Input and Handheld: level loads go through Host, prefs persist to one file, resources are text prefabs or blank art.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer,
		LinuxPlayer
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>Loads level n at the end of this frame (see Host.levelLoader).</summary>
		public static void LoadLevel(int index) { Host.pendingLevel = index; }

		public static int loadedLevel { get; internal set; }

		public static RuntimePlatform platform { get { return Host.platform; } }

		public static NetworkReachability internetReachability
		{
			get { return Host.internetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		/// <summary>Recorded in Host.openedURLs; nothing is opened.</summary>
		public static void OpenURL(string url) { Host.openedURLs.Add(url); }

		/// <summary>Sets Host.quitCalled; the program goes on.</summary>
		public static void Quit() { Host.quitCalled = true; }
	}

	public static class Time
	{
		public static float time { get { return (float)Host.time; } }
		public static float deltaTime { get { return Host.DeltaTime; } }
	}

	/// <summary>The mouse (one touch): set by Host.Tap for one frame each.</summary>
	public static class Input
	{
		internal static Vector3 mousePositionValue;
		internal static bool down, up;

		public static Vector3 mousePosition { get { return mousePositionValue; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		internal static void Clear()
		{
			mousePositionValue = Vector3.zero;
			down = up = false;
		}
	}

	public static class Handheld
	{
		/// <summary>No device: does nothing.</summary>
		public static void Vibrate() { }
	}

	/// <summary>
	/// Saved key/value pairs, kept in memory and written to Host.playerPrefsPath on every change
	/// (one line per key: key, type (i, f or s) and value, tab-separated, escaped). They are read
	/// from the file on first use, and again after the path changes or Host.Reset.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, KeyValuePair<char, string>> data;
		static string loadedFrom;

		static Dictionary<string, KeyValuePair<char, string>> Data
		{
			get
			{
				if (data == null || loadedFrom != Host.playerPrefsPath) load();
				return data;
			}
		}

		internal static void Unload()
		{
			data = null;
			loadedFrom = null;
		}

		static void load()
		{
			data = new Dictionary<string, KeyValuePair<char, string>>(StringComparer.Ordinal);
			loadedFrom = Host.playerPrefsPath;
			if (string.IsNullOrEmpty(loadedFrom) || !File.Exists(loadedFrom)) return;
			foreach (string line in File.ReadAllLines(loadedFrom))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3 || f[1].Length != 1) continue;
				data[unescape(f[0])] = new KeyValuePair<char, string>(f[1][0], unescape(f[2]));
			}
		}

		public static void Save()
		{
			Dictionary<string, KeyValuePair<char, string>> d = Data;
			if (string.IsNullOrEmpty(loadedFrom)) return;
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> e in d)
				sb.Append(escape(e.Key)).Append('\t').Append(e.Value.Key).Append('\t').Append(escape(e.Value.Value)).Append('\n');
			string dir = Path.GetDirectoryName(Path.GetFullPath(loadedFrom));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(loadedFrom, sb.ToString());
		}

		static string escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		static bool get(string key, char type, out string value)
		{
			value = null;
			KeyValuePair<char, string> e;
			if (key == null || !Data.TryGetValue(key, out e) || e.Key != type) return false;
			value = e.Value;
			return true;
		}

		static void set(string key, char type, string value)
		{
			Data[key] = new KeyValuePair<char, string>(type, value);
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			int r;
			return get(key, 'i', out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static void SetInt(string key, int value) { set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v;
			float r;
			return get(key, 'f', out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static void SetFloat(string key, float value) { set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return get(key, 's', out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { set(key, 's', value ?? ""); }

		public static bool HasKey(string key) { return key != null && Data.ContainsKey(key); }

		public static void DeleteAll()
		{
			Data.Clear();
			Save();
		}
	}

	/// <summary>Stand-in for Unity's TextAsset: the text of a file in Resources, loaded with Resources.Load(path, typeof(TextAsset)).</summary>
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>
	/// Resources.Load reads AppContext.BaseDirectory/Assets/Resources/&lt;path&gt;.txt as a prefab
	/// template (one per path, never in the scene). Art with no file is blank: see Load(path, type).
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, GameObject> blankTemplates = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), Object> blanks = new Dictionary<(Type, string), Object>();

		internal static void Clear()
		{
			templates.Clear();
			blankTemplates.Clear();
			blanks.Clear();
		}

		/// <summary>
		/// The prefab template's root GameObject, or null if there is no file; a missing path under
		/// "collections/" gives a blank template carrying a blank tk2dFontData.
		/// </summary>
		public static Object Load(string path)
		{
			GameObject t = template(path);
			if (t == null && path.StartsWith("collections/"))
				t = blankTemplate(path, typeof(global::tk2dFontData));
			return t;
		}

		/// <summary>
		/// GameObject: the template root; a component type: the root's component of that type; an
		/// art type with no file (a UnityEngine.Object that is not a GameObject or component, or
		/// tk2dFontData): a blank asset of that type named after the path (the same one each time).
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type == typeof(Object)) return Load(path);
			if (type == typeof(TextAsset))
			{
				string f = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path + ".txt");
				return File.Exists(f) ? new TextAsset { name = path, text = File.ReadAllText(f) } : null;
			}
			GameObject t = template(path);
			bool art = IsArt(type);
			if (t == null && art && typeof(Component).IsAssignableFrom(type))
				t = blankTemplate(path, type);
			if (t != null)
			{
				if (type == typeof(GameObject)) return t;
				if (typeof(Component).IsAssignableFrom(type)) return t.GetComponent(type);
				return null;
			}
			if (!art) return null;
			Object blank;
			if (!blanks.TryGetValue((type, path), out blank))
			{
				blank = BlankAsset(type, path);
				blanks[(type, path)] = blank;
			}
			return blank;
		}

		internal static bool IsArt(Type type)
		{
			if (type == typeof(global::tk2dFontData)) return true;
			return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject)
				&& !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
		}

		/// <summary>A new blank asset named name: an instance of an art type, or for a component type (tk2dFontData) that component on a new template.</summary>
		internal static Object BlankAsset(Type type, string name)
		{
			if (typeof(Component).IsAssignableFrom(type))
				return new GameObject(name, false, false).AddComponent(type);
			Object o = (Object)Cloner.Create(type);
			o.name = name;
			return o;
		}

		static GameObject blankTemplate(string path, Type component)
		{
			GameObject t;
			if (!blankTemplates.TryGetValue(path, out t))
			{
				t = new GameObject(path, false, false);
				blankTemplates[path] = t;
			}
			if (t.GetComponent(component) == null) t.AddComponent(component);
			return t;
		}

		static GameObject template(string path)
		{
			GameObject t;
			if (templates.TryGetValue(path, out t)) return t;
			string f = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path + ".txt");
			if (!File.Exists(f)) return null;
			t = PrefabText.LoadPrefab(File.ReadAllText(f), "Assets/Resources/" + path + ".txt");
			templates[path] = t;
			return t;
		}
	}
}
