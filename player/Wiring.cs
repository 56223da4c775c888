// The player's one auto-wiring rule: fills what a scene or prefab file would hold and a builder did not set,
// as Unity's serializer would leave it.
// - a null field (public, or marked SerializeField) of a project component type takes the live component of
//   that type (in the prefab's own tree, or in the scene) if there is one, else a new child object with that
//   component, wired the same way;
// - a null field of an engine type takes a new child object named after the field, with that component
//   (a Sprite or AudioClip: a blank placeholder named after the field);
// - a null array or list is empty unless the builder gave its length (then its empty slots are filled the same
//   way); a null string is "".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Wiring
{
	/// <summary>Fields ("Type.field") a designer leaves empty because the script fills them while it runs.</summary>
	public static readonly HashSet<string> Leave = new HashSet<string>();

	static readonly Assembly engine = typeof(GameObject).Assembly;

	/// <summary>Wires every project component in the tree; scene true lets fields take components of the whole scene.</summary>
	public static void Wire(GameObject root, bool scene)
	{
		foreach (Component c in root.GetComponentsInChildren<Component>(true).ToList())
			WireComponent(c, root, scene);
	}

	public static IEnumerable<FieldInfo> Fields(Type type)
	{
		for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsNotSerialized || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), true)) continue;
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
			}
	}

	static void WireComponent(Component c, GameObject root, bool scene)
	{
		if (c.GetType().Assembly == engine) return;
		foreach (FieldInfo f in Fields(c.GetType()))
		{
			if (Leave.Contains(f.DeclaringType.Name + "." + f.Name)) continue;
			Type type = f.FieldType;
			object value = f.GetValue(c);
			if (type == typeof(string)) { if (value == null) f.SetValue(c, ""); continue; }
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				var a = (Array)value;
				if (a == null) { f.SetValue(c, Array.CreateInstance(e, 0)); continue; }
				for (int i = 0; i < a.Length; i++)
					if (IsNull(a.GetValue(i))) a.SetValue(Make(e, f.Name + i, c, root, scene), i);
				continue;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)value;
				if (l == null) { f.SetValue(c, Activator.CreateInstance(type)); continue; }
				Type e = type.GetGenericArguments()[0];
				for (int i = 0; i < l.Count; i++)
					if (IsNull(l[i])) l[i] = Make(e, f.Name + i, c, root, scene);
				continue;
			}
			if (IsNull(value)) { object made = Make(type, f.Name, c, root, scene); if (made != null) f.SetValue(c, made); }
		}
	}

	static bool IsNull(object v) { return v == null || v is UnityEngine.Object o && !o; }

	static object Make(Type type, string name, Component owner, GameObject root, bool scene)
	{
		if (type == typeof(GameObject)) return Child(name, owner);
		if (type == typeof(Sprite)) return new Sprite(name);
		if (type == typeof(AudioClip)) return new AudioClip(name);
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
		if (type.Assembly != engine)
		{
			Component found = root.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
			if (found == null && scene) found = Host.Live(type).FirstOrDefault();
			if (found != null) return found;
			GameObject go = Child(name, owner);
			Component made = go.AddComponent(type);
			WireComponent(made, root, scene);
			return made;
		}
		GameObject child = Child(name, owner);
		if (type == typeof(Transform)) return child.transform;
		if (type == typeof(RectTransform)) return child.MakeRect();
		return child.AddComponent(type);
	}

	static GameObject Child(string name, Component owner)
	{
		var go = new GameObject(name);
		go.transform.SetParent(owner.transform, false);
		return go;
	}
}
