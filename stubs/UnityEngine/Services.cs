// Stand-in for Unity's engine services (Time, Application, Screen, Input, Debug, PlayerPrefs, Resources,
// SceneManager, AsyncOperation, WWW, QualitySettings, Camera): simulated time, no device, prefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledTimeD, levelLoadTime;
		static float scale = 1f;
		public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
		public static float deltaTime { get { return Engine.FrameStep * scale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameStep; } }
		public static float time { get { return (float)timeD; } }
		public static float unscaledTime { get { return (float)unscaledTimeD; } }
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTime); } }
		internal static void Advance() { timeD += Engine.FrameStep * scale; unscaledTimeD += Engine.FrameStep; }
		internal static void Reset() { timeD = unscaledTimeD = levelLoadTime = 0; scale = 1f; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		/// <summary>A desktop player: Android- and iOS-only branches don't run.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string version = "1.0.0";
		public static string persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return true; } }
		public static readonly List<string> openedUrls = new List<string>();
		/// <summary>
		/// The URL is only recorded and logged, and nothing is opened. Unity hands the URL to the
		/// system's browser or app.
		/// </summary>
		public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("[open url] " + url); }
		public static bool quitRequested;
		/// <summary>
		/// Only quitRequested is set and a line logged, so the program does not stop here, whereas
		/// Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; Debug.Log("[quit]"); }
	}


	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		public static int width = 1080, height = 1920;
		public static float dpi = 440f;
		public static int sleepTimeout;
		public static bool fullScreen = true;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		public static int level;
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output?.Invoke(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Errors go to the same output as plain messages with no level attached, unlike Unity,
		/// which records them as errors.
		/// </summary>
		public static void LogError(object message) { Log(message); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int tapCount;
	}
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

	/// <summary>No device: touches exist only when the host makes one; keys are never down.</summary>
	public static class Input
	{
		public static readonly List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition;
		public static bool GetKey(KeyCode key) { return false; }
	}

	/// <summary>Typed values in one file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		internal sealed class Store
		{
			readonly string file;
			readonly Dictionary<string, string> values = new Dictionary<string, string>();
			string loadedFrom;
			bool dirty;
			internal static readonly List<Store> all = new List<Store>();
			public Store(string file) { this.file = file; all.Add(this); }
			string FilePath { get { return Path.Combine(Application.persistentDataPath, file); } }
			Dictionary<string, string> Values
			{
				get
				{
					if (loadedFrom != FilePath)
					{
						values.Clear();
						loadedFrom = FilePath;
						if (File.Exists(loadedFrom))
							foreach (string line in File.ReadAllLines(loadedFrom))
							{
								int tab = line.IndexOf('\t');
								if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
							}
					}
					return values;
				}
			}
			public bool Has(string key) { return Values.ContainsKey(key); }
			public string Get(string key, char type)
			{
				return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
			}
			public void Set(string key, char type, string value) { Values[key] = type + value; dirty = true; }
			public void Delete(string key) { if (Values.Remove(key)) dirty = true; }
			public void Clear() { Values.Clear(); dirty = true; }
			public void Flush()
			{
				if (!dirty) return;
				dirty = false;
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
			}
		}

		static readonly Store store = new Store("playerprefs.txt");
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;
		/// <summary>Writes every changed prefs file (the engine does it at the end of each frame).</summary>
		public static void Flush() { foreach (Store s in Store.all) s.Flush(); }

		public static bool HasKey(string key) { return store.Has(key); }
		public static void DeleteKey(string key) { store.Delete(key); }
		public static void DeleteAll() { store.Clear(); }
		public static void Save() { Flush(); }
		public static void SetInt(string key, int value) { store.Set(key, 'i', value.ToString(inv)); }
		public static void SetFloat(string key, float value) { store.Set(key, 'f', value.ToString("R", inv)); }
		public static void SetString(string key, string value) { store.Set(key, 's', value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { string v = store.Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, inv); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = store.Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, inv); }
		public static string GetString(string key, string defaultValue = "") { return store.Get(key, 's') ?? defaultValue; }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
		public TextAsset(string text) { this.text = text; }
	}

	/// <summary>Text assets come from the game's Resources folder (path + ".xml", any case); every other path from the host's asset table.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		static TextAsset LoadText(string path)
		{
			string dir = Engine.ResourcesFolder;
			if (dir == null || !Directory.Exists(dir)) return null;
			string want = path.Replace('\\', '/') + ".xml";
			foreach (string f in Directory.EnumerateFiles(dir, "*.xml", SearchOption.AllDirectories))
			{
				string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
				if (string.Equals(rel, want, StringComparison.OrdinalIgnoreCase)) return new TextAsset(File.ReadAllText(f));
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (!cache.TryGetValue(path, out Object found))
			{
				found = LoadText(path);
				if (found == null && Engine.AssetSource != null) found = Engine.AssetSource(path, typeof(Object));
				if (found != null) cache[path] = found;
			}
			if (found == null) return null;
			if (type.IsInstanceOfType(found)) return found;
			if (found is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (type == typeof(Sprite) || type == typeof(AudioClip)) return Engine.AssetSource?.Invoke(path, type);
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			var names = Engine.AssetNames?.Invoke(path) ?? new string[0];
			return names.Select(n => Load(n, type)).Where(o => o != null).ToArray();
		}
		/// <summary>Every live object or component of that type, active or not, in the order they were made.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.Live())
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}
		/// <summary>
		/// Nothing is freed, and the operation comes back already marked done. Unity unloads unused
		/// assets and completes the operation later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
		internal static void Forget() { cache.Clear(); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	/// <summary>A real HTTP GET, made when it is created.</summary>
	public class WWW : IDisposable
	{
		public string url { get; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get; private set; }
		/// <summary>
		/// The request runs to the end inside the constructor, blocking for up to ten seconds, and
		/// isDone is already true when it returns. Unity's WWW returns at once and fills in its
		/// fields as the download progresses.
		/// </summary>
		public WWW(string url)
		{
			this.url = url;
			try
			{
				using (var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
				{
					var response = client.GetAsync(url).GetAwaiter().GetResult();
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					text = System.Text.Encoding.UTF8.GetString(bytes);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
			isDone = true;
		}
		public void Dispose() { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public static Camera main
		{
			get
			{
				return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
			}
		}
		/// <summary>
		/// The camera is treated as unrotated and orthographic, with orthographicSize and the
		/// screen height giving the scale, and WorldToScreenPoint below does the same. Unity's
		/// version applies the camera's full rotation and projection, perspective included.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}
	public enum LoadSceneMode { Single, Additive }

	/// <summary>Loads happen at the end of the frame (an async one a frame later): every object not kept is destroyed, then the host builds the scene.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, false); }
		/// <summary>
		/// The mode is ignored, so this call is the same as a Single load, whereas Unity's Additive
		/// mode loads the scene beside those already open.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName, true); }
		/// <summary>
		/// The mode is ignored here too, so an Additive async load is the same as a Single one.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestScene(sceneName, true); }
	}
}
