// Stand-in for Unity's built-in components and assets (renderers, sprites, audio, particles, Animator and its
// clips, 2D physics colliders, Canvas, TextMesh): they keep their state as plain data; nothing is drawn or sounds.
// The Animator plays a clip when a trigger or bool set true names it, and sends the clip's events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Sprite : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
		public Rect rect = new Rect(0, 0, 100, 100);
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material mat;
		/// <summary>
		/// With no material set, this gives a new white Material of its own, where Unity's material
		/// getter gives an instance copied from the shared material.
		/// </summary>
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		/// <summary>
		/// The bounds are a box at the transform's position sized by its lossy scale, not the
		/// extent of any mesh as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, lossy()); } }
		protected virtual Vector3 lossy() { return transform.lossyScale; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		protected override Vector3 lossy()
		{
			Vector3 s = sprite == null ? Vector3.zero : sprite.bounds.size;
			return Vector3.Scale(s, transform.lossyScale);
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		[NonSerialized] bool playing;
		/// <summary>
		/// Play never ends here: the clip's length is not counted, so a clip that doesn't loop
		/// reports isPlaying until Stop, unlike Unity.
		/// </summary>
		public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		void OnEnable() { if (playOnAwake && clip != null) playing = true; }
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			internal ParticleSystem system;
			public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
			public float startSize { get { return system.startSize; } set { system.startSize = value; } }
			public float startRotation { get { return system.startRotation; } set { system.startRotation = value; } }
		}
		public int maxParticles = 1000;
		public float startRotation, startSize = 1f;
		[NonSerialized] public int emitted;
		[NonSerialized] bool playing;
		public MainModule main { get { return new MainModule { system = this }; } }
		public bool isPlaying { get { return playing; } }
		public void Emit(int count) { emitted += count; }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public bool isLooping;
		[NonSerialized] readonly List<AnimationEvent> list = new List<AnimationEvent>();
		public AnimationEvent[] events { get { return list.ToArray(); } set { list.Clear(); list.AddRange(value); } }
		public void AddEvent(AnimationEvent evt) { list.Add(evt); }
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class Animator : Behaviour
	{
		internal static readonly List<Animator> live = new List<Animator>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] readonly Dictionary<int, float> weights = new Dictionary<int, float>();
		[NonSerialized] AnimationClip playing;
		[NonSerialized] float clipTime;

		void Awake() { live.Add(this); }
		void OnDestroy() { live.Remove(this); }
		// Enabling the object starts the controller's default state: its first clip.
		void OnEnable()
		{
			playing = runtimeAnimatorController?.animationClips.FirstOrDefault(a => a != null);
			clipTime = 0f;
		}

		void Play(string name)
		{
			AnimationClip c = runtimeAnimatorController?.animationClips.LastOrDefault(a => a != null && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
			if (c == null) return;
			playing = c;
			clipTime = 0f;
		}
		public void Play(string stateName, int layer) { Play(stateName); }
		/// <summary>
		/// A trigger here only starts the clip named like it, whereas Unity's triggers and bools
		/// drive the transitions drawn in the controller.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; Play(name); }
		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			parameters[name] = value;
			if (value && !was) Play(name);
		}
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }
		public float GetLayerWeight(int layer) { return weights.TryGetValue(layer, out float w) ? w : layer == 0 ? 1f : 0f; }
		public void Rebind() { parameters.Clear(); weights.Clear(); playing = null; clipTime = 0f; }

		internal void Tick()
		{
			if (destroyed || playing == null || !enabled || !gameObject.activeInHierarchy) return;
			float from = clipTime;
			clipTime += Time.deltaTime * speed;
			AnimationClip clip = playing;
			foreach (AnimationEvent e in clip.events)
				if (e.time >= from && e.time < clipTime || from == 0f && e.time == 0f && clipTime > 0f)
				{
					// The argument is the first one set, checked in the order string, object, int,
					// float, whatever the receiving method takes, whereas Unity passes the
					// parameter that the method's signature asks for.
					object arg = !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter : e.objectReferenceParameter != null ? (object)e.objectReferenceParameter : e.intParameter != 0 ? e.intParameter : (object)e.floatParameter;
					Engine.Send(gameObject, e.functionName, new[] { arg }, true);
				}
			if (playing == clip && clipTime >= clip.length)
			{
				if (clip.isLooping) clipTime -= clip.length; else playing = null;
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
	}

	public class Collider2D : Behaviour
	{
		internal static readonly List<Collider2D> all = new List<Collider2D>();
		public bool isTrigger;
		public Vector2 offset;
		// The frame it was made in: a collider made after this frame's physics meets others from the next frame on.
		internal int born;
		void Awake() { all.Add(this); born = Engine.frame; }
		internal Vector2 Center { get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
		internal virtual Vector2 Half { get { return Vector2.zero; } }
		internal virtual float Radius { get { return -1f; } }
		public Bounds bounds { get { Vector2 h = Radius >= 0 ? new Vector2(Radius, Radius) : Half; return new Bounds(Center, new Vector3(h.x * 2, h.y * 2, 0)); } }
		public bool OverlapPoint(Vector2 p)
		{
			Vector2 c = Center;
			if (Radius >= 0) return (p - c).sqrMagnitude <= Radius * Radius;
			return Math.Abs(p.x - c.x) <= Half.x && Math.Abs(p.y - c.y) <= Half.y;
		}
		internal bool Overlaps(Collider2D o)
		{
			Vector2 a = Center, b = o.Center;
			if (Radius >= 0 && o.Radius >= 0) return (a - b).magnitude <= Radius + o.Radius;
			if (Radius < 0 && o.Radius < 0) return Math.Abs(a.x - b.x) <= Half.x + o.Half.x && Math.Abs(a.y - b.y) <= Half.y + o.Half.y;
			Collider2D box = Radius < 0 ? this : o, circle = Radius < 0 ? o : this;
			Vector2 bc = box.Center, cc = circle.Center, h = box.Half;
			var nearest = new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
			return (cc - nearest).magnitude <= circle.Radius;
		}
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		/// <summary>
		/// Boxes stay axis-aligned and ignore rotation, unlike Unity's, which turn with the
		/// transform.
		/// </summary>
		internal override Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return Collider2D.all.FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.OverlapPoint(point));
		}
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}
}
