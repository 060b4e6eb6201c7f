// Stand-in for UnityEngine's static services (Time, Input, Application, Screen, Debug, Resources, PlayerPrefs,
// LayerMask, GUI), its attributes, enums, yield instructions and asset types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum SystemLanguage { English, Korean, Japanese, Chinese, Unknown }
	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor }
	public enum KeyCode { None, Escape, Space, Return, Backspace, Mouse0, Mouse1 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent(Type t) { m_Type = t; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done;
		internal float resumeAt;
		internal int resumeFrame;
	}
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// isDone is always true and progress always 1 in this stub, so a coroutine waiting on it
		/// never waits; in Unity they track the real operation.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		internal static void Reset()
		{
			deltaTime = smoothDeltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	// Buttons and keys pressed by the host for one frame (Engine.Press), by name: "Fire1", "Jump", "Escape".
	public static class Input
	{
		static readonly HashSet<string> _next = new HashSet<string>(), _down = new HashSet<string>();
		internal static void Press(string name) { _next.Add(name); }
		internal static void BeginFrame()
		{
			_down.Clear();
			_down.UnionWith(_next);
			_next.Clear();
		}
		internal static void EndFrame() { _down.Clear(); }
		/// <summary>
		/// An unknown button name just gives false here; Unity throws an ArgumentException for a
		/// button that is not set up in the Input Manager.
		/// </summary>
		public static bool GetButtonDown(string name) { return _down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key.ToString()); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate = 60;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>
		/// platform is always Android here, whatever the host is; Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static string streamingAssetsPath = Path.Combine(Path.GetTempPath(), "GuardHero", "StreamingAssets");

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' is not in the build");
			else Engine.RequestLoad(index);
		}
		/// <summary>
		/// OpenURL only logs the address in this stub; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine(message); }
		public static void LogWarning(object message) { Engine.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(message + "");
			Engine.Out.WriteLine("Error: " + message);
		}
		public static void LogException(Exception e) { LogError(e); }
	}

	public static class LayerMask
	{
		public static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GameUI" };
		public static int NameToLayer(string name) { return names.IndexOf(name); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
	}

	// GUI keeps what OnGUI drew this frame (GUI.drawn) so it can be looked at.
	public static class GUI
	{
		public static int depth;
		public static readonly List<KeyValuePair<Rect, Texture>> drawn = new List<KeyValuePair<Rect, Texture>>();
		internal static void BeginFrame() { drawn.Clear(); }
		/// <summary>
		/// DrawTexture only records the rectangle and texture in drawn and renders nothing, unlike
		/// Unity, which draws it on screen.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { drawn.Add(new KeyValuePair<Rect, Texture>(position, image)); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public TextAsset(string text) { this.text = text; }
	}
	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object { }

	// Assets under the Resources folder (copied beside the build output) by extension, and the host's prefabs.
	public static class Resources
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string name) { return Load(name, typeof(Object)); }
		public static T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
		public static Object Load(string name, Type type)
		{
			string key = name + "|" + (type == typeof(Sprite) ? "sprite" : "");
			Object asset;
			if (Engine._assets.TryGetValue(key, out asset)) return asset;
			asset = Engine.LoadPrefab(name) ?? LoadFile(name, type);
			if (asset != null) Engine._assets[key] = asset;
			return asset;
		}

		static Object LoadFile(string name, Type type)
		{
			string dir = Path.Combine(path, Path.GetDirectoryName(name) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(name) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".wav": case ".mp3": case ".ogg": asset = new AudioClip(); break;
				// Image files load as an empty Sprite or as a 0×0 Texture2D with no pixels here;
				// Unity loads the image's real size and contents.
				case ".png": case ".jpg": asset = type == typeof(Sprite) ? (Object)new Sprite() : new Texture2D(0, 0); break;
				default: asset = new TextAsset(File.ReadAllText(file)); break;
			}
			asset.name = Path.GetFileName(name);
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// Kept in one file (PlayerPrefs.path), written on every change.
	public static class PlayerPrefs
	{
		static string _path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> _values;

		public static string path
		{
			get { return _path; }
			set { _path = value; _values = null; }
		}

		public static IDictionary<string, object> All { get { return Values; } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values != null) return _values;
				_values = new Dictionary<string, object>();
				if (File.Exists(_path))
					foreach (string line in File.ReadAllLines(_path))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string v = Unescape(p[2]);
						_values[Unescape(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return _values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		/// <summary>
		/// Every set writes the whole file at once here through Save; Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
			File.WriteAllLines(_path, Values.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ Escape(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}
}
