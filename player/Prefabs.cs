// The player's prefab table: Resources.Load of a path that is not a text file asks here. Each builder makes
// (once, outside every scene) an object with the components its callers use, wired by the same rule as scenes.
// Sprites and sounds are blank placeholders named after their path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Prefabs
{
	static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
	static List<(string prefix, MethodInfo build)> table;

	static List<(string prefix, MethodInfo build)> Table
	{
		get
		{
			return table ?? (table = typeof(Prefabs).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.SelectMany(m => m.GetCustomAttributes<PrefabAttribute>().Select(a => (a.Prefix, m)))
				.OrderByDescending(p => p.Prefix.Length).ToList());
		}
	}

	public static void Clear() { made.Clear(); }

	/// <summary>The asset at a path: a prefab root, or a blank sprite or sound.</summary>
	public static UnityEngine.Object Load(string path, Type type)
	{
		if (type == typeof(Sprite)) return new Sprite(path.Substring(path.LastIndexOf('/') + 1));
		if (type == typeof(AudioClip)) return new AudioClip(path);
		if (made.TryGetValue(path, out GameObject go)) return go;
		var entry = Table.FirstOrDefault(p => path.StartsWith(p.prefix, StringComparison.OrdinalIgnoreCase));
		if (entry.build == null) return null;
		go = Engine.BuildAsset(() =>
		{
			var root = (GameObject)entry.build.Invoke(null, new object[] { path });
			if (root != null) Wiring.Wire(root, false);
			return root;
		});
		if (go != null) made[path] = go;
		return go;
	}

	/// <summary>The paths Resources.LoadAll finds in a folder.</summary>
	public static string[] Names(string folder)
	{
		return Folders.TryGetValue(folder, out string[] names) ? names.Select(n => folder + "/" + n).ToArray() : new string[0];
	}

	/// <summary>What each folder that a script loads whole holds.</summary>
	static readonly Dictionary<string, string[]> Folders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

	/// <summary>A picture: a sprite named after the last part of its path, for world (SpriteRenderer) and UI (Image) use.</summary>
	[Prefab("Herosnap/"), Prefab("Item/"), Prefab("HeroSkill/img/"), Prefab("MonsterImg/")]
	public static GameObject Picture(string path)
	{
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		var sprite = new Sprite(go.name);
		go.AddComponent<SpriteRenderer>().sprite = sprite;
		go.AddComponent<UnityEngine.UI.Image>().sprite = sprite;
		return go;
	}

	/// <summary>A sound effect: an AudioSource with a blank clip named after its path.</summary>
	[Prefab("Sound/")]
	static GameObject Sound(string path)
	{
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.AddComponent<AudioSource>().clip = new AudioClip(path);
		return go;
	}
}
