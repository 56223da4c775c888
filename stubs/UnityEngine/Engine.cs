// Stand-in for the Unity engine's player loop: it keeps the live objects, runs the message methods
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke timers, 2D triggers,
// animation events, deferred destroys and scene loads, frame by frame in simulated time. The host program
// (the console player) drives it and builds scenes and prefabs through its hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameStep = 1f / 30f;
		/// <summary>Builds the objects of a scene by name; false when the host has no such scene.</summary>
		public static Func<string, bool> SceneBuilder;
		/// <summary>Gives the asset at a Resources path (a prefab root, sprite, clip...) or null.</summary>
		public static Func<string, Type, Object> AssetSource;
		/// <summary>The asset paths inside a Resources folder, for LoadAll.</summary>
		public static Func<string, string[]> AssetNames;
		/// <summary>The game's Resources folder on disk, for text assets.</summary>
		public static string ResourcesFolder;
		/// <summary>Every exception a script threw, as Unity logs them and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static Action<string> Output = Console.WriteLine;
		/// <summary>The object a press (OnMouseDown) is holding: it gets OnMouseDrag each frame until the release.</summary>
		public static GameObject MouseHeld;

		internal static bool buildingAsset;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static string pendingScene;
		static AsyncOperation pendingOp;
		internal static string activeScene = "";
		internal static int frame;

		class Timer { public MonoBehaviour owner; public string name; public double at; public float repeat; }

		/// <summary>Builds objects that stand outside every scene (prefabs): their scripts don't run.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try { return build(); } finally { buildingAsset = was; }
		}

		internal static bool deferring;
		/// <summary>Builds a scene's objects: their scripts wake (Awake, OnEnable) only once the whole build, wiring
		/// included, is done, root by root in the order they were made, as Unity loads a scene.</summary>
		public static void BuildScene(Action build)
		{
			int first = objects.Count;
			bool was = deferring;
			deferring = true;
			try { build(); }
			finally { deferring = was; }
			foreach (GameObject go in objects.Skip(first).Where(o => !o.destroyed && o.transform.parentRef == null).ToList())
				if (go.activeInHierarchy) Activate(go);
		}

		/// <summary>Clears every object, timer and clock, as a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) if (!go.destroyed && go.transform.parentRef == null) DestroyQuiet(go);
			objects.Clear(); scripts.Clear(); routines.Clear(); timers.Clear(); destroyQueue.Clear(); contacts.Clear();
			pendingScene = null; pendingOp = null; activeScene = ""; frame = 0; Errors.Clear();
			Time.Reset();
			Input.touches.Clear();
			MouseHeld = null;
			Resources.Forget();
			Animator.live.Clear();
			Collider2D.all.Clear();
		}
		static void DestroyQuiet(GameObject go)
		{
			foreach (Transform t in go.transform.Descendants(true)) { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; }
		}

		internal static void Register(GameObject go) { if (!go.asset) objects.Add(go); }
		internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed).ToList(); }
		internal static int RootIndex(Transform t) { return objects.Where(o => !o.destroyed && o.transform.parentRef == null).ToList().IndexOf(t.gameObject); }
		public static string SceneName { get { return activeScene; } }

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				var named = t.GetMethods(all).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
				found = named.FirstOrDefault(m => m.GetParameters().Length == argc) ?? named.FirstOrDefault();
			}
			methods[key] = found;
			return found;
		}

		internal static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			MethodInfo op = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (op != null) return op.Invoke(null, new[] { value });
			if (type.IsEnum) return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void Fault(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e);
			Output?.Invoke("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>Calls a message method by name if the component has it; an IEnumerator one runs as a coroutine.</summary>
		internal static bool Message(Component c, string name, object[] args = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args?.Length ?? 0);
			if (m == null) return false;
			object[] pass = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1) pass = new[] { Convert(args != null && args.Length > 0 ? args[0] : null, ps[0].ParameterType) };
			try
			{
				object r = m.Invoke(c, pass);
				// Any message that returns an IEnumerator runs as a coroutine here, Awake and
				// Update included, whereas Unity allows this only for some messages such as Start.
				if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
			}
			catch (Exception e) { Fault(e); }
			return true;
		}

		internal static void Send(GameObject go, string name, object[] args, bool hasArg)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour && !c.destroyed) Message(c, name, args);
		}

		// ---- lifetime ----
		internal static void Wake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			if (c is MonoBehaviour mb) scripts.Add(mb);
			Message(c, "Awake");
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Message(c, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			if (deferring || go.asset) return;
			foreach (Transform t in go.transform.Descendants(false))
			{
				t.gameObject.everAwake = true;
				foreach (Component c in t.gameObject.components.ToList())
				{
					if (c.destroyed || !t.gameObject.activeInHierarchy) continue;
					if (!c.awoken) Wake(c);
					else if (c is Behaviour b && b.enabled) Message(c, "OnEnable");
				}
			}
		}

		static IEnumerable<GameObject> WasActive(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				if (c.gameObject.activeSelfFlag)
					foreach (GameObject d in WasActive(c.gameObject)) yield return d;
		}

		internal static void Deactivate(GameObject go)
		{
			if (go.asset) return;
			foreach (GameObject g in WasActive(go).ToList())
				foreach (Component c in g.components.ToList())
				{
					if (c is MonoBehaviour mb) foreach (Coroutine r in mb.coroutines.ToList()) Stop(r);
					if (c.awoken && c is Behaviour b && b.enabled) Message(c, "OnDisable");
				}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				if (active) Deactivate(go);
				foreach (Transform t in go.transform.Descendants(true).ToList())
				{
					foreach (Component c in t.gameObject.components.ToList())
					{
						if (c.awoken) Message(c, "OnDestroy");
						c.destroyed = true;
						if (c is MonoBehaviour mb) { foreach (Coroutine r in mb.coroutines.ToList()) Stop(r); timers.RemoveAll(x => x.owner == mb); }
					}
					t.gameObject.destroyed = true;
				}
				go.transform.parentRef?.children.Remove(go.transform);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				if (comp.gameObject.activeInHierarchy && comp.awoken && comp is Behaviour b && b.enabled) Message(comp, "OnDisable");
				if (comp.awoken) Message(comp, "OnDestroy");
				comp.destroyed = true;
				if (comp is MonoBehaviour mb) { foreach (Coroutine r in mb.coroutines.ToList()) Stop(r); timers.RemoveAll(x => x.owner == mb); }
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy || owner.destroyed)
			{
				Output?.Invoke("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = name, root = routine };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			c.owner.coroutines.Remove(c);
			routines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			c.lastFrame = frame;
			c.waitFor = null; c.waitUntil = -1; c.waitUntilReal = -1; c.endOfFrame = false;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Fault(e); Stop(c); return; }
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Stop(c); return; }
					continue;
				}
				object y = top.Current;
				switch (y)
				{
					case WaitForSeconds w: c.waitUntil = Time.timeD + w.seconds; return;
					case WaitForSecondsRealtime w: c.waitUntilReal = Time.unscaledTimeD + w.seconds; return;
					case WaitForEndOfFrame _: c.endOfFrame = true; return;
					case Coroutine other: c.waitFor = other; return;
					case AsyncOperation op: c.waitFor = op; return;
					case WWW www: c.waitFor = www; return;
					case IEnumerator nested: c.stack.Push(nested); continue;
					// Anything else yielded, null or WaitForFixedUpdate among them, waits one
					// frame, whereas on WaitForFixedUpdate Unity waits for the next physics step.
					default: return;
				}
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.lastFrame == frame) return false;
			if (c.endOfFrame) return false;
			if (c.waitUntil >= 0 && Time.timeD < c.waitUntil - 1e-6) return false;
			if (c.waitUntilReal >= 0 && Time.unscaledTimeD < c.waitUntilReal - 1e-6) return false;
			switch (c.waitFor)
			{
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
			}
			return true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			timers.Add(new Timer { owner = owner, name = name, at = Time.timeD + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name) { timers.RemoveAll(t => t.owner == (object)owner && (name == null || t.name == name)); }
		internal static bool IsInvoking(MonoBehaviour owner, string name) { return timers.Any(t => t.owner == (object)owner && (name == null || t.name == name)); }

		// ---- scenes ----
		internal static AsyncOperation RequestScene(string name, bool async)
		{
			pendingScene = name;
			pendingOp = new AsyncOperation();
			pendingFrames = async ? 1 : 0;
			return pendingOp;
		}
		// An async load takes one more frame than a plain one, as Unity's loads in the background do.
		static int pendingFrames;

		/// <summary>Loads a scene now: destroys every object not kept with DontDestroyOnLoad and asks the host to build it.</summary>
		public static void LoadScene(string name)
		{
			AsyncOperation op = pendingOp ?? new AsyncOperation();
			pendingScene = null; pendingOp = null;
			foreach (GameObject go in Live().Where(g => g.transform.parentRef == null && !g.keep).ToList()) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			scripts.RemoveAll(s => s.destroyed);
			contacts.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
			activeScene = name;
			Time.levelLoadTime = Time.timeD;
			Output?.Invoke("[scene] " + name);
			bool built = SceneBuilder != null && SceneBuilder(name);
			if (!built) Output?.Invoke("[scene] no builder for '" + name + "'");
			op.progress = 1f; op.isDone = true;
		}

		// ---- the frame ----
		/// <summary>Plays one frame.</summary>
		public static void Frame()
		{
			// a Destroy a tap asked for between frames belongs to the frame the tap came in, which has ended
			DestroyDue();
			frame++;
			Time.Advance();
			foreach (MonoBehaviour s in Snapshot())
			{
				if (s.started || s.destroyed || !s.awoken || !s.enabled || !s.gameObject.activeInHierarchy) continue;
				s.started = true;
				Message(s, "Start");
			}
			if (MouseHeld && MouseHeld.activeInHierarchy) Send(MouseHeld, "OnMouseDrag", null, false);
			foreach (MonoBehaviour s in Snapshot()) if (Runs(s)) Message(s, "Update");
			foreach (Coroutine c in routines.ToList()) if (!c.done && Ready(c)) Advance(c);
			double now = Time.timeD;
			foreach (Timer t in timers.Where(t => t.at <= now + 1e-6).ToList())
			{
				if (!timers.Contains(t)) continue;
				if (t.owner.destroyed) { timers.Remove(t); continue; }
				if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
				Message(t.owner, t.name);
			}
			foreach (MonoBehaviour s in Snapshot()) if (Runs(s)) Message(s, "LateUpdate");
			// No FixedUpdate is ever sent, and overlaps are checked once per frame after
			// LateUpdate, whereas Unity steps 2D physics and sends trigger messages on the fixed
			// timestep before Update.
			Triggers();
			// Animators advance and fire their events after LateUpdate here, whereas Unity
			// evaluates animation between Update and LateUpdate.
			foreach (Animator a in Animator.live.ToList()) a.Tick();
			foreach (Coroutine c in routines.ToList()) if (!c.done && c.endOfFrame && c.lastFrame == frame) { c.endOfFrame = false; c.lastFrame = -1; Advance(c); }
			DestroyDue();
			if (frame % 60 == 0) { objects.RemoveAll(o => o.destroyed); scripts.RemoveAll(s => s.destroyed); }
			if (pendingScene != null && pendingFrames-- <= 0) LoadScene(pendingScene);
			PlayerPrefs.Flush();
		}

		/// <summary>Destroys what Destroy(obj, t) asked for by now.</summary>
		static void DestroyDue()
		{
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.timeD + 1e-6).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
		}

		static List<MonoBehaviour> Snapshot() { return scripts.ToList(); }
		static bool Runs(MonoBehaviour s) { return s.started && !s.destroyed && s.enabled && s.gameObject.activeInHierarchy; }

		/// <summary>Plays frames for that many seconds of unscaled game time.</summary>
		public static void Play(float seconds)
		{
			int n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep));
			for (int i = 0; i < n; i++) Frame();
		}

		// ---- 2D triggers ----
		static void Triggers()
		{
			List<Collider2D> live = Collider2D.all.Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.born != frame).ToList();
			Collider2D.all.RemoveAll(c => c.destroyed);
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					// Only pairs with at least one trigger count, and no Rigidbody2D is needed on
					// either side; solid colliders neither block each other nor get
					// OnCollisionEnter2D. Unity sends trigger messages only when one of the pair
					// has a Rigidbody2D.
					if (a.gameObject == b.gameObject || (!a.isTrigger && !b.isTrigger)) continue;
					if (a.Overlaps(b)) now.Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
				}
			foreach (var p in contacts.ToList())
				if (!now.Contains(p))
				{
					contacts.Remove(p);
					if (!p.Item1.destroyed && !p.Item2.destroyed) Pair(p, "OnTriggerExit2D");
				}
			foreach (var p in now)
			{
				if (p.Item1.destroyed || p.Item2.destroyed) continue;
				if (contacts.Add(p)) Pair(p, "OnTriggerEnter2D");
				else Pair(p, "OnTriggerStay2D");
			}
		}
		static void Pair((Collider2D, Collider2D) p, string message)
		{
			if (p.Item1.gameObject.activeInHierarchy) Send(p.Item1.gameObject, message, new object[] { p.Item2 }, true);
			if (p.Item2.gameObject.activeInHierarchy && !p.Item2.destroyed) Send(p.Item2.gameObject, message, new object[] { p.Item1 }, true);
		}
	}
}
