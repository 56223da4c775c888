// Stand-in for Unity's Transform and RectTransform: a parent/child tree with local and world position,
// rotation and scale, kept as plain data.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a parent/child tree as plain data: world position, rotation and lossy scale are
	/// computed on each read from the parents, and SetParent moves a child between child lists,
	/// optionally keeping its world pose, and activates or deactivates a non-asset object whose
	/// active-in-hierarchy state flips.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal void CopyFrom(Transform t)
		{
			localPos = t.localPos; localRot = t.localRot; localScl = t.localScl;
			parentRef = t.parentRef;
			children.AddRange(t.children);
			foreach (Transform c in children) c.parentRef = this;
			if (parentRef != null) parentRef.children[parentRef.children.IndexOf(t)] = this;
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 lossyScale
		{
			get { return parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
		}
		public Quaternion rotation
		{
			get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
			set { localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
			set { localPos = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentRef)) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			parentRef?.children.Remove(this);
			parentRef = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(ps.x == 0 ? scl.x : scl.x / ps.x, ps.y == 0 ? scl.y : scl.y / ps.y, ps.z == 0 ? scl.z : scl.z / ps.z);
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (!gameObject.asset && wasActive != nowActive)
			{
				if (nowActive) Engine.Activate(gameObject); else Engine.Deactivate(gameObject);
			}
		}
		/// <summary>
		/// A root transform stays where it is in this stub, while Unity reorders the scene's root
		/// objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (parentRef == null) return;
			parentRef.children.Remove(this);
			parentRef.children.Insert(Mathf.Clamp(index, 0, parentRef.children.Count), this);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		internal IEnumerable<Transform> Descendants(bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform d in c.Descendants(includeInactive)) yield return d;
		}
		public new T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public new T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (Transform t in Descendants(includeInactive))
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !((Object)(object)c).destroyed) return c;
			}
			return default(T);
		}
		public new T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public new T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Descendants(includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}
		public new T GetComponentInParent<T>()
		{
			for (Transform t = this; t != null; t = t.parentRef)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Here anchoredPosition is only the x and y of localPosition and the fields below are
		/// unlinked data, while Unity measures it from the anchors and ties the offsets to
		/// sizeDelta.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta;
		public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f), offsetMin, offsetMax;
	}
}
