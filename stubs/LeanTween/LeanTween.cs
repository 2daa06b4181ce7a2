// Small stand-in for the LeanTween asset (not the real library), written from the calls the game makes: tweens with easing, delay, loops, callbacks, ids and cancel, driven by LeanTween.Tick.
using UnityEngine;
using System;
using System.Collections.Generic;

public enum LeanTweenType
{
	/// <summary>
	/// Covers only part of LeanTween's LeanTweenType; easeSpring, for one, is missing.
	/// </summary>
	once, clamp, pingPong, punch, linear,
	// easings come in threes (in, out, inOut) per family; the order is used by LTDescr.Ease
	easeInQuad, easeOutQuad, easeInOutQuad,
	easeInCubic, easeOutCubic, easeInOutCubic,
	easeInQuart, easeOutQuart, easeInOutQuart,
	easeInQuint, easeOutQuint, easeInOutQuint,
	easeInSine, easeOutSine, easeInOutSine,
	easeInExpo, easeOutExpo, easeInOutExpo,
	easeInCirc, easeOutCirc, easeInOutCirc,
	easeInBack, easeOutBack, easeInOutBack,
	easeInElastic, easeOutElastic, easeInOutElastic,
	easeInBounce, easeOutBounce, easeInOutBounce,
}

public class LTDescr
{
	internal enum Kind { Value, Move, MoveLocal, MoveX, MoveLocalY, Scale, Rotate, RotateAround, Call }

	public int id { get; private set; }
	internal readonly Kind kind;
	internal readonly GameObject go;
	internal readonly bool hasGo;
	internal bool dead;
	internal LeanTweenType loop = LeanTweenType.once;
	LeanTweenType ease = LeanTweenType.linear;
	Vector3 from, to;
	readonly float time;
	float delay, elapsed;
	bool started;
	Action onStart, onComplete;
	Action<float> onUpdate;

	internal LTDescr(int id, Kind kind, GameObject go, bool hasGo, Vector3 from, Vector3 to, float time)
	{
		this.id = id; this.kind = kind; this.go = go; this.hasGo = hasGo;
		this.from = from; this.to = to; this.time = time;
	}

	public LTDescr setDelay(float d) { delay = d; return this; }
	public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
	public LTDescr setEaseInOutSine() { return setEase(LeanTweenType.easeInOutSine); }
	public LTDescr setEaseOutElastic() { return setEase(LeanTweenType.easeOutElastic); }
	public LTDescr setEaseInOutCubic() { return setEase(LeanTweenType.easeInOutCubic); }
	public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
	public LTDescr setLoopType(LeanTweenType l) { loop = l; return this; }
	public LTDescr setLoopPingPong() { return setLoopType(LeanTweenType.pingPong); }
	public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
	public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
	public LTDescr setOnStart(Action a) { onStart = a; return this; }

	const float Eps = 1e-5f; // float sums of frame times (5 x 0.1 > 0.5) must not cost a frame

	internal bool Alive { get { return !dead && !(hasGo && go == null); } }

	// Advances by dt; returns true when the tween (loop type once) has just finished.
	internal bool Step(float dt)
	{
		if (!started)
		{
			delay -= dt;
			if (delay > Eps) return false;
			dt = MathF.Max(0f, -delay);
			started = true;
			if (onStart != null) onStart();
			if (!Alive) return false;
			Capture();
		}
		elapsed += dt;
		if (loop == LeanTweenType.once)
		{
			if (elapsed < time - Eps) { Apply(Ease(elapsed / time)); return false; }
			Apply(1f, true);
			return true;
		}
		if (time <= 0f) { Apply(1f, true); return false; }
		float f = elapsed / time;
		if (loop == LeanTweenType.pingPong)
		{
			f %= 2f;
			if (f > 1f) f = 2f - f;
		}
		else f %= 1f;
		elapsed %= (loop == LeanTweenType.pingPong ? 2f : 1f) * time;
		Apply(Ease(f));
		return false;
	}

	internal void Complete() { if (onComplete != null) onComplete(); }

	void Capture()
	{
		if (!hasGo) return;
		Transform t = go.transform;
		switch (kind)
		{
			case Kind.Move: case Kind.MoveX: from = t.position; break;
			case Kind.MoveLocal: case Kind.MoveLocalY: from = t.localPosition; break;
			case Kind.Scale: from = t.localScale; break;
			case Kind.Rotate: from = t.localEulerAngles; break;
			case Kind.RotateAround: from = t.localEulerAngles; to = from + to; break;
		}
	}

	void Apply(float e, bool end = false)
	{
		if (kind == Kind.Call) return;
		Vector3 v = end ? to : from + (to - from) * e;
		if (hasGo)
		{
			Transform t = go.transform;
			switch (kind)
			{
				case Kind.Move: t.position = v; break;
				case Kind.MoveLocal: t.localPosition = v; break;
				case Kind.MoveX: { Vector3 p = t.position; t.position = new Vector3(v.x, p.y, p.z); break; }
				case Kind.MoveLocalY: { Vector3 p = t.localPosition; t.localPosition = new Vector3(p.x, v.y, p.z); break; }
				case Kind.Scale: t.localScale = v; break;
				case Kind.Rotate: case Kind.RotateAround: t.localEulerAngles = v; break;
			}
		}
		if (onUpdate != null && Alive) onUpdate(kind == Kind.Value ? v.x : (end ? 1f : e));
	}

	float Ease(float t)
	{
		// punch falls to linear here, while LeanTween plays punch with a curve of its own.
		int k = ease - LeanTweenType.easeInQuad;
		if (k < 0) return t; // linear (and loop types used as an ease)
		int family = k / 3, mode = k % 3;
		if (mode == 0) return EaseIn(family, t);
		if (mode == 1) return 1f - EaseIn(family, 1f - t);
		return t < 0.5f ? EaseIn(family, 2f * t) / 2f : 1f - EaseIn(family, 2f - 2f * t) / 2f;
	}

	// The "in" curve of each family; out and inOut are mirrored from it.
	static float EaseIn(int family, float t)
	{
		switch (family)
		{
			case 0: return t * t;
			case 1: return t * t * t;
			case 2: return t * t * t * t;
			case 3: return t * t * t * t * t;
			case 4: return 1f - MathF.Cos(t * MathF.PI / 2f);
			case 5: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
			case 6: return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
			case 7: return t * t * (2.70158f * t - 1.70158f);
			case 8: return t <= 0f || t >= 1f ? t : -MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1.075f) * 2f * MathF.PI / 0.3f);
			default: return 1f - BounceOut(1f - t);
		}
	}

	static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d; return n * t * t + 0.984375f;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;

	// True while a finite tween (loop type once, also delayed calls and tweens in their delay) is pending.
	public static bool Busy
	{
		get { foreach (LTDescr d in tweens) if (d.Alive && d.loop == LeanTweenType.once) return true; return false; }
	}

	// Called by the engine's frame loop once per frame with the scaled frame time.
	public static void Tick(float deltaTime)
	{
		if (deltaTime < 0f) deltaTime = 0f;
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.dead) continue;
			if (!d.Alive) { Remove(d); continue; }
			if (d.Step(deltaTime) && !d.dead) { Remove(d); d.Complete(); }
		}
	}

	// Drops every tween without callbacks (a fresh start, e.g. between tests).
	public static void reset()
	{
		foreach (LTDescr d in tweens) d.dead = true;
		tweens.Clear();
	}

	static void Remove(LTDescr d) { d.dead = true; tweens.Remove(d); }

	/// <summary>
	/// There is no limit on the number of tweens here, whereas LeanTween works from a pool whose
	/// size is fixed when it initialises.
	/// </summary>
	static LTDescr Add(LTDescr.Kind kind, GameObject go, bool hasGo, Vector3 from, Vector3 to, float time)
	{
		LTDescr d = new LTDescr(++lastId, kind, go, hasGo, from, to, time);
		tweens.Add(d);
		return d;
	}

	static LTDescr Add(LTDescr.Kind kind, GameObject go, Vector3 to, float time)
	{
		return Add(kind, go, true, Vector3.zero, to, time);
	}

	public static LTDescr value(GameObject go, float from, float to, float time)
	{
		return Add(LTDescr.Kind.Value, go, true, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr value(float from, float to, float time)
	{
		return Add(LTDescr.Kind.Value, null, false, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr move(GameObject go, Vector3 to, float time) { return Add(LTDescr.Kind.Move, go, to, time); }
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return Add(LTDescr.Kind.MoveLocal, go, to, time); }
	public static LTDescr moveX(GameObject go, float to, float time) { return Add(LTDescr.Kind.MoveX, go, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalY(GameObject go, float to, float time) { return Add(LTDescr.Kind.MoveLocalY, go, new Vector3(0f, to, 0f), time); }
	public static LTDescr scale(GameObject go, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, go, to, time); }
	public static LTDescr rotate(GameObject go, Vector3 to, float time) { return Add(LTDescr.Kind.Rotate, go, to, time); }

	// Adds degrees about the axis (Euler angles, so meant for a main axis such as Vector3.forward).
	public static LTDescr rotateAround(GameObject go, Vector3 axis, float add, float time)
	{
		return Add(LTDescr.Kind.RotateAround, go, axis * add, time);
	}

	// The action is the tween's onComplete (a later setOnComplete replaces it).
	public static LTDescr delayedCall(float time, Action action)
	{
		return Add(LTDescr.Kind.Call, null, false, Vector3.zero, Vector3.zero, time).setOnComplete(action);
	}

	public static LTDescr delayedCall(GameObject go, float time, Action action)
	{
		return Add(LTDescr.Kind.Call, go, true, Vector3.zero, Vector3.zero, time).setOnComplete(action);
	}

	// Every tween on the object, without onComplete.
	public static void cancel(GameObject go)
	{
		// LeanTween's cancel also has an overload with a flag to run onComplete; this stub has no
		// such overload.
		if ((object)go == null) return;
		foreach (LTDescr d in tweens.ToArray()) if (d.hasGo && (object)d.go == (object)go) Remove(d);
	}

	public static void cancel(int id)
	{
		LTDescr d = tweens.Find(t => t.id == id);
		if (d != null) Remove(d);
	}
}
