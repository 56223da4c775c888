// Stand-in for the iTween tweening plug-in: MoveTo adds an iTweenMover to the object, which moves its world
// position from where it is on its first frame to the target over "time" seconds of scaled time with the
// chosen easing curve, then removes itself; a newer MoveTo on the object replaces the running one, Stop ends it.
// MoveUpdate steps the object toward a target at once, a time-based fraction of the way each call.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
	public enum EaseType { linear, easeInBack, easeInCirc, easeInElastic, easeOutCirc, easeOutCubic }

	const float defaultTime = 1f;

	/// <summary>Key/value pairs into a table; keys match any case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Keys: "position" (a Vector3, or a Transform whose position is read when the move starts),
	/// "time" in seconds (default 1), "easetype" (an EaseType or its name; default linear).</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		object pos = args["position"];
		object time = args["time"];
		object ease = args["easetype"];
		EaseType type = ease is EaseType e ? e : ease is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : EaseType.linear;
		Start(target, pos, time == null ? defaultTime : Convert.ToSingle(time), type);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { Start(target, position, time, EaseType.linear); }

	static void Start(GameObject target, object position, float time, EaseType ease)
	{
		if (!target) return;
		if (!(position is Vector3) && !(position is Transform)) throw new ArgumentException("iTween.MoveTo needs a Vector3 or Transform \"position\"");
		Stop(target);
		iTweenMover mover = target.AddComponent<iTweenMover>();
		mover.Set(position, time, ease);
	}

	/// <summary>Stops the object's running tweens where they are.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTweenMover old in target.GetComponents<iTweenMover>()) UnityEngine.Object.DestroyImmediate(old);
	}

	/// <summary>Moves the object Time.deltaTime / time of the way to the position (all the way when time is 0).</summary>
	public static void MoveUpdate(GameObject target, Vector3 position, float time)
	{
		if (!target) return;
		Transform t = target.transform;
		t.position = time <= 0f ? position : Vector3.Lerp(t.position, position, Time.deltaTime / time);
	}

	internal static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
			case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1f - t * t);
			case EaseType.easeInElastic:
				{
					if (t <= 0f || t >= 1f) return t;
					const float period = 0.3f;
					return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - period / 4) * 2 * Math.PI / period));
				}
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeOutCubic: { float u = 1f - t; return 1f - u * u * u; }
			default: return t;
		}
	}
}

/// <summary>One running iTween.MoveTo on its game object.</summary>
public class iTweenMover : MonoBehaviour
{
	object target;
	float time, elapsed;
	iTween.EaseType ease;
	bool begun, finished;
	Vector3 from, to;

	internal void Set(object target, float time, iTween.EaseType ease) { this.target = target; this.time = time; this.ease = ease; }

	void Update()
	{
		if (finished) return;
		if (!begun)
		{
			begun = true;
			from = transform.position;
			if (target is Vector3 v) to = v;
			else if (target is Transform t && t) to = t.position;
			else { Finish(); return; }
		}
		elapsed += Time.deltaTime;
		float k = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		transform.position = k >= 1f ? to : Vector3.LerpUnclamped(from, to, iTween.Ease(ease, k));
		if (k >= 1f) Finish();
	}

	void Finish() { finished = true; Destroy(this); }
}
