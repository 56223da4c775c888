// The console player's host: does what Unity's player would around the game's scripts. It builds each scene and
// prefab in code (Scenes, Prefabs), plays frames and carries out typed commands in place of taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	public static readonly Assembly Game = typeof(BrivoTorSceneController).Assembly;

	/// <summary>Starts the program: a data folder for prefs and saves, a seed, then the boot scene.</summary>
	public static void Start(string dataDir, int seed)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Prefabs.Clear();
		PrefabCache.ClearCache();
		Application.persistentDataPath = Path.GetFullPath(dataDir);
		Directory.CreateDirectory(Application.persistentDataPath);
		Engine.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Engine.SceneBuilder = Scenes.Load;
		Engine.AssetSource = Prefabs.Load;
		Engine.AssetNames = Prefabs.Names;
		UnityEngine.Random.InitState(seed);
		Engine.LoadScene("boot");
	}

	/// <summary>Carries out one command line; returns what it prints.</summary>
	public static void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		string[] parts = line.Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "wait": Engine.Play(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "call": Call(arg); break;
			case "down": Pointer(arg, true); break;
			case "up": Pointer(arg, false); break;
			case "touch":
			{
				string[] xy = arg.Split(' ');
				Touch(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				break;
			}
			case "show": Engine.Output(Show()); break;
			default: Engine.Output("unknown command: " + parts[0]); break;
		}
	}

	/// <summary>The N-th (from 1) live component whose type is named so, in the order they were made.</summary>
	public static Component Find(string spec)
	{
		int n = 1;
		int hash = spec.IndexOf('#');
		if (hash >= 0) { n = int.Parse(spec.Substring(hash + 1)); spec = spec.Substring(0, hash); }
		Type type = Game.GetTypes().FirstOrDefault(t => t.Name == spec) ?? typeof(Component).Assembly.GetTypes().FirstOrDefault(t => t.Name == spec);
		if (type == null) throw new ArgumentException("no type " + spec);
		Component[] found = Live(type);
		if (found.Length < n) throw new ArgumentException("no " + spec + "#" + n + " in the scene");
		return found[n - 1];
	}

	public static Component[] Live(Type type)
	{
		return Resources.FindObjectsOfTypeAll(type).Cast<Component>().ToArray();
	}

	static void Call(string spec)
	{
		string[] parts = spec.Split(new[] { ' ' }, 2);
		int dot = parts[0].LastIndexOf('.');
		Component target = Find(parts[0].Substring(0, dot));
		string method = parts[0].Substring(dot + 1);
		string arg = parts.Length > 1 ? parts[1] : null;
		MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault()
			?? throw new ArgumentException("no method " + method + " on " + target.GetType().Name);
		object[] args = arg == null ? null : new[] { Arg(arg, m.GetParameters()[0].ParameterType) };
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { Engine.Fault(e); }
	}

	static object Arg(string text, Type type)
	{
		if (type == typeof(string)) return text;
		if (type == typeof(GameObject)) return Named(text);
		if (typeof(Component).IsAssignableFrom(type)) return Named(text)?.GetComponent(type);
		if (type.IsEnum) return Enum.Parse(type, text, true);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>An object of the scene by name, active or not.</summary>
	public static GameObject Named(string name)
	{
		return Resources.FindObjectsOfTypeAll(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
	}

	static void Pointer(string spec, bool down)
	{
		GameObject go = Find(spec).gameObject;
		var data = new PointerEventData { pointerPress = go };
		foreach (Component c in go.GetComponents<Component>())
		{
			if (down && c is IPointerDownHandler d) d.OnPointerDown(data);
			if (!down && c is IPointerUpHandler u) u.OnPointerUp(data);
		}
		go.SendMessage(down ? "OnMouseDown" : "OnMouseUp");
		Engine.MouseHeld = down ? go : null;
	}

	/// <summary>One tap at a screen point: it begins in one frame, rests there 0.2 s, as a finger does, and ends.</summary>
	public static void Touch(float x, float y)
	{
		var pos = new Vector2(x, y);
		Input.mousePosition = pos;
		Input.touches.Clear();
		Input.touches.Add(new UnityEngine.Touch { position = pos, phase = TouchPhase.Began, tapCount = 1 });
		Engine.Frame();
		Input.touches[0] = new UnityEngine.Touch { position = pos, phase = TouchPhase.Stationary, tapCount = 1 };
		for (int i = 0; i < 6; i++) Engine.Frame();
		Input.touches[0] = new UnityEngine.Touch { position = pos, phase = TouchPhase.Ended, tapCount = 1 };
		Engine.Frame();
		Input.touches.Clear();
	}

	/// <summary>The loaded scene's name and every active Text and TextMesh with its object path, in the order they stand on
	/// screen: each root (in the order made) depth first, children in their sibling order.</summary>
	public static string Show()
	{
		var sb = new StringBuilder("scene " + Engine.SceneName);
		var texts = new HashSet<Component>(Live(typeof(Text)).Concat(Live(typeof(TextMesh))));
		foreach (Transform root in Live(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null)) Show(root, texts, sb);
		return sb.ToString();
	}

	static void Show(Transform t, HashSet<Component> texts, StringBuilder sb)
	{
		foreach (Component c in t.GetComponents<Component>())
		{
			if (!texts.Contains(c) || !c.gameObject.activeInHierarchy || c is Behaviour b && !b.enabled) continue;
			string text = c is Text x ? x.text : ((TextMesh)c).text;
			sb.Append('\n').Append(PathOf(c.transform)).Append(": ").Append(text.Replace("\n", "\\n"));
		}
		foreach (Transform child in t) Show(child, texts, sb);
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
