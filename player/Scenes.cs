// The player's scene table: one builder per scene name, found by its [Scene] attribute. A builder makes the
// scene's root objects with their components in the order their Awake and Start must run and sets only what an
// inspector would; the wiring fills the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static Dictionary<string, MethodInfo> table;

	static Dictionary<string, MethodInfo> Table
	{
		get
		{
			return table ?? (table = typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(m => m.IsDefined(typeof(SceneAttribute)))
				.ToDictionary(m => m.GetCustomAttribute<SceneAttribute>().Name, StringComparer.Ordinal));
		}
	}

	/// <summary>Builds the scene: its objects wake once it is built and wired.</summary>
	public static bool Load(string name)
	{
		if (!Table.TryGetValue(name, out MethodInfo builder)) return false;
		Engine.BuildScene(() =>
		{
			var kept = new HashSet<UnityEngine.Object>(Resources.FindObjectsOfTypeAll(typeof(GameObject)));
			builder.Invoke(null, null);
			foreach (GameObject root in Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().Where(g => g.transform.parent == null && !kept.Contains(g)).ToList())
				Wiring.Wire(root, true);
		});
		return true;
	}
}
