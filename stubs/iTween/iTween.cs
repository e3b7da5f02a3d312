// Stands in for iTween (the tweening plug-in): the tweens the game starts, run on the frame loop.
using System.Collections;
using UnityEngine;
using static System.MathF;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutQuad, easeInOutQuad, easeInCubic, easeInOutCubic, easeOutQuint, easeInOutSine, easeOutExpo, easeInOutExpo,
		easeInOutCirc, linear, easeInBounce, easeOutBounce, easeInOutBack, easeInOutElastic
	}

	enum Kind { MoveBy, MoveTo, RotateBy, Punch, Shake }

	Kind kind;
	Vector3 amount, applied, origin;
	float time, delay, elapsed;
	bool started;
	EaseType ease;
	string oncomplete;
	GameObject oncompletetarget;

	public static void Init(GameObject target)
	{
		// nothing to prepare: each tween brings its own component
	}

	public static void MoveBy(GameObject target, Hashtable args) { launch(target, args, Kind.MoveBy); }
	public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, Kind.MoveTo); }
	public static void RotateBy(GameObject target, Hashtable args) { launch(target, args, Kind.RotateBy); }
	public static void PunchPosition(GameObject target, Hashtable args) { launch(target, args, Kind.Punch); }
	public static void ShakePosition(GameObject target, Hashtable args) { launch(target, args, Kind.Shake); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	public static void Pause(GameObject target) { setEnabled(target, false); }
	public static void Resume(GameObject target) { setEnabled(target, true); }

	static void setEnabled(GameObject target, bool on)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.enabled = on;
	}

	static void launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		float missing = kind == Kind.MoveTo ? float.NaN : 0f; // MoveTo leaves the axes it is not given
		tween.kind = kind;
		// Only amount, x, y, z, time, delay, easetype, oncomplete and oncompletetarget are read.
		// Other iTween keys, such as speed, looptype or oncompleteparams, are ignored, so a
		// looping tween stops after one pass and its completion message carries no parameter.
		tween.amount = args.Contains("amount") ? (Vector3)args["amount"] : new Vector3(read(args, "x", missing), read(args, "y", missing), read(args, "z", missing));
		tween.time = read(args, "time", 1f);
		tween.delay = read(args, "delay", 0f);
		object ease = args["easetype"];
		// This enum holds only part of iTween's ease types. An ease name that real iTween accepts
		// but is missing here makes Enum.Parse throw at launch.
		tween.ease = ease == null ? EaseType.easeOutExpo : ease is string ? (EaseType)System.Enum.Parse(typeof(EaseType), (string)ease) : (EaseType)ease;
		tween.oncomplete = (string)args["oncomplete"];
		tween.oncompletetarget = (GameObject)args["oncompletetarget"] ?? target;
	}

	static float read(Hashtable args, string key, float missing)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : missing;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		if (!started && kind == Kind.MoveTo) // the way to go is measured when the tween starts
		{
			Vector3 from = origin = transform.position;
			amount = new Vector3(way(amount.x, from.x), way(amount.y, from.y), way(amount.z, from.z));
		}
		started = true;
		float t = elapsed - delay >= time ? 1f : (elapsed - delay) / time;
		Vector3 now = value(t);
		Vector3 step = now - applied;
		applied = now;
		if (kind == Kind.RotateBy)
			transform.Rotate(step * 360f); // amounts are in full turns, in the object's own axes
		else if (kind == Kind.MoveBy || kind == Kind.Punch)
			transform.Translate(step);
		else if (kind == Kind.MoveTo) // iTween sets a MoveTo position outright: start + way * ease, landing on the goal
			transform.position = origin + now;
		else
			transform.position += step;
		if (t < 1f)
			return;
		Destroy(this);
		if (oncomplete != null)
			oncompletetarget.SendMessage(oncomplete);
	}

	static float way(float to, float from)
	{
		return float.IsNaN(to) ? 0f : to - from;
	}

	// how far along the tween is at t (0..1): the whole amount at 1, back to nothing for punch and shake
	Vector3 value(float t)
	{
		if (kind == Kind.Shake)
			return t < 1f ? new Vector3(amount.x * jolt(), amount.y * jolt(), amount.z * jolt()) * (1f - t) : Vector3.zero;
		if (kind == Kind.Punch)
			return amount * (Sin(3f * PI * t) * (1f - t));
		return amount * curve(ease, t);
	}

	static float jolt()
	{
		return UnityEngine.Random.value * 2f - 1f;
	}

	static float curve(EaseType ease, float t)
	{
		float u = 1f - t;
		switch (ease)
		{
			case EaseType.easeOutQuad: return 1f - u * u;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
			case EaseType.easeOutQuint: return 1f - Pow(u, 5f);
			case EaseType.easeInOutSine: return (1f - Cos(PI * t)) / 2f;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
			case EaseType.easeInOutExpo: return t >= 1f ? 1f : t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : 1f - Pow(2f, 10f - 20f * t) / 2f;
			case EaseType.easeInOutCirc: return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (1f + Sqrt(1f - 4f * u * u)) / 2f;
			case EaseType.easeInBounce: return 1f - bounce(u);
			case EaseType.easeOutBounce: return bounce(t);
			case EaseType.easeInOutBack: return t < 0.5f ? back(2f * t) / 2f : 1f - back(2f * u) / 2f;
			case EaseType.easeInOutElastic:
				if (t >= 1f)
					return 1f;
				float wave = Sin((20f * t - 11.125f) * 2f * PI / 4.5f);
				return t < 0.5f ? -Pow(2f, 20f * t - 10f) * wave / 2f : Pow(2f, 10f - 20f * t) * wave / 2f + 1f;
			default: return t;
		}
	}

	// overshoots backwards before it goes
	static float back(float t)
	{
		float s = 2.5949095f;
		return t * t * ((s + 1f) * t - s);
	}

	// falls in and bounces three times, lower each time
	static float bounce(float t)
	{
		float k = 7.5625f;
		if (t < 1f / 2.75f)
			return k * t * t;
		if (t < 2f / 2.75f)
			return k * (t -= 1.5f / 2.75f) * t + 0.75f;
		if (t < 2.5f / 2.75f)
			return k * (t -= 2.25f / 2.75f) * t + 0.9375f;
		return k * (t -= 2.625f / 2.75f) * t + 0.984375f;
	}
}
