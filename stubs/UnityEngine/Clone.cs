// Stand-in for Unity's Object.Instantiate: clones a whole object tree, copies each component's serialized
// fields and points references inside the clone at the clone's own parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Clone
	{
		internal static Object Of(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
		{
			if (ReferenceEquals(original, null) || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a component, such as a Material or an
			// AnimationClip, comes back as the very same instance in this stub, whereas Unity's
			// Instantiate returns a new copy of it.
			if (source == null) return original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			Transform t = copy.transform;
			// The worldStays argument is ignored: the clone always keeps its local position,
			// rotation and scale under the new parent, whereas Unity keeps the world placement
			// when instantiateInWorldSpace is true.
			if (parent != null) t.SetParent(parent, false);
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			if (copy.activeInHierarchy) Engine.Activate(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			Transform st = src.transform;
			Transform tt = st is RectTransform srt ? new RectTransform { anchoredPosition = srt.anchoredPosition, sizeDelta = srt.sizeDelta, pivot = srt.pivot, anchorMin = srt.anchorMin, anchorMax = srt.anchorMax } : new Transform();
			var go = new GameObject(src.name, false, tt)
			{
				tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag
			};
			tt.localPosition = st.localPosition; tt.localRotation = st.localRotation; tt.localScale = st.localScale;
			map[src] = go; map[st] = tt;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;   // a component the prefab holds disabled stays so
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in st.children)
			{
				if (child.destroyed) continue;
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.parentRef = tt;
				tt.children.Add(cc.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engine = typeof(Object).Assembly;
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly && t.Assembly != engine) continue;
					bool serialized = t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
					if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object v = Remap(f.GetValue(from), map);
				if (v != Skip) f.SetValue(to, v);
			}
			// Events (Button.onClick, ...) keep their own instance; their inspector-set listeners are copied.
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(from) is Events.UnityEventBase e && f.GetValue(to) is Events.UnityEventBase copy)
						copy.CopyListeners(e, o => map.TryGetValue(o, out Object m) ? m : o);
		}

		// What Unity doesn't serialize (dictionaries, plain classes): the clone keeps its own initial value.
		static readonly object Skip = new object();

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return value;
				case Array a:
				{
					Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
					return n;
				}
				case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
				{
					var n = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in l) n.Add(Remap(item, map));
					return n;
				}
			}
			Type type = value.GetType();
			if (type.IsValueType) return value;
			if (type.IsSerializable && !(value is IEnumerable) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(type);
				CopyFields(value, n, map);
				return n;
			}
			return Skip;
		}
	}
}
