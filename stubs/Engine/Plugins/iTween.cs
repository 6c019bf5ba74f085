// Stand-in for the iTween animation library: value, fade, rotate and punch tweens over simulated time, calling back by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutCubic, linear }
	/// <summary>
	/// Only none and loop exist here; iTween also has pingPong.
	/// </summary>
	public enum LoopType { none, loop }

	static List<iTween> running = new List<iTween>();

	string kind, oncomplete;
	GameObject oncompleteTarget;
	float duration, delay, elapsed;
	EaseType ease;
	LoopType loop;
	Action<float> apply;
	bool stopped;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// Sends onupdate the value from "from" to "to" (float, Vector2 or Vector3) each frame.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		object from = args["from"], to = args["to"];
		string update = (string)args["onupdate"];
		Func<float, object> value;
		if (from is Vector3 || to is Vector3)
		{
			Vector3 a = ToVector3(from), b = ToVector3(to);
			value = p => a + (b - a) * p;
		}
		else if (from is Vector2 || to is Vector2)
		{
			Vector2 a = (Vector2)from, b = (Vector2)to;
			value = p => a + (b - a) * p;
		}
		else
		{
			float a = Convert.ToSingle(from), b = Convert.ToSingle(to);
			value = p => a + (b - a) * p;
		}
		// The onupdate message always goes to the tweened object here, because onupdatetarget is
		// not read, whereas iTween sends it to that target when one is given.
		Launch(target, "value:" + update, args, p => { if (update != null) target.SendMessage(update, value(p)); });
	}

	/// Fades the alpha of the object's renderers (and its children's, unless includechildren is false) to "alpha".
	public static void FadeTo(GameObject target, Hashtable args)
	{
		float alpha = Convert.ToSingle(args["alpha"]);
		List<Renderer> rs = Renderers(target, args);
		float[] start = rs.Select(Alpha).ToArray();
		Launch(target, "fade", args, p => { for (int i = 0; i < rs.Count; i++) SetAlpha(rs[i], start[i] + (alpha - start[i]) * p); });
	}

	/// Sets the alpha to "alpha" at once, then fades back to each renderer's current alpha.
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		float alpha = Convert.ToSingle(args["alpha"]);
		List<Renderer> rs = Renderers(target, args);
		float[] end = rs.Select(Alpha).ToArray();
		foreach (Renderer r in rs) SetAlpha(r, alpha);
		Launch(target, "fade", args, p => { for (int i = 0; i < rs.Count; i++) SetAlpha(rs[i], alpha + (end[i] - alpha) * p); });
	}

	/// Rotates by x, y, z whole turns over the time.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Vector3 turns = new Vector3(Amount(args, "x"), Amount(args, "y"), Amount(args, "z")) * 360;
		float done = 0;
		Launch(target, "rotate", args, p =>
		{
			if (p < done) done = 0;
			target.transform.Rotate(turns * (p - done));
			done = p;
		});
	}

	/// Shakes the rotation by x, y, z degrees, dying away to the rotation it started from.
	public static void PunchRotation(GameObject target, Hashtable args)
	{
		Vector3 amount = new Vector3(Amount(args, "x"), Amount(args, "y"), Amount(args, "z"));
		float shown = 0;
		args = (Hashtable)args.Clone();
		args["easetype"] = EaseType.linear;
		Launch(target, "rotate", args, p =>
		{
			float wave = (1 - p) * (1 - p) * Mathf.Sin(p * Mathf.PI * 8);
			target.transform.Rotate(amount * (wave - shown));
			shown = wave;
		});
	}

	/// Stops every running tween.
	public static void Stop()
	{
		foreach (iTween t in running.ToArray()) t.Halt();
	}

	static void Launch(GameObject target, string kind, Hashtable args, Action<float> apply)
	{
		foreach (iTween old in running.Where(t => t && t.gameObject == target && t.kind == kind).ToArray()) old.Halt();
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.apply = apply;
		tw.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		tw.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		tw.ease = EaseOf(args["easetype"]);
		tw.loop = args["looptype"] is LoopType ? (LoopType)args["looptype"] : LoopType.none;
		tw.oncomplete = args["oncomplete"] as string;
		tw.oncompleteTarget = args["oncompletetarget"] as GameObject ?? target;
		running.Add(tw);
		if (tw.duration <= 0 && tw.delay <= 0) tw.Advance(0);
	}

	void Update() { Advance(Time.deltaTime); }

	void Advance(float dt)
	{
		if (stopped) return;
		if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; }
		elapsed += dt;
		float p = elapsed >= duration - 1e-4f ? 1 : elapsed / duration;
		apply(Ease(ease, p));
		if (p < 1) return;
		if (loop == LoopType.loop && duration > 0) { elapsed -= duration; return; }
		Halt();
		// The completion message goes without an argument, because oncompleteparams is not read,
		// whereas iTween sends that value with the message.
		if (oncomplete != null && oncompleteTarget) oncompleteTarget.SendMessage(oncomplete);
	}

	void Halt()
	{
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2 - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
			default: return t;
		}
	}

	static EaseType EaseOf(object o)
	{
		if (o is EaseType) return (EaseType)o;
		EaseType e;
		if (o is string && Enum.TryParse((string)o, true, out e)) return e;
		// An ease this stub does not know, or none at all, becomes easeOutQuad, whereas iTween's
		// own default ease is easeOutExpo.
		return EaseType.easeOutQuad;
	}

	static float Amount(Hashtable args, string axis) { return args.ContainsKey(axis) ? Convert.ToSingle(args[axis]) : 0; }
	static Vector3 ToVector3(object o) { return o is Vector3 ? (Vector3)o : o is Vector2 ? (Vector3)(Vector2)o : Vector3.zero; }

	static List<Renderer> Renderers(GameObject target, Hashtable args)
	{
		bool children = !args.ContainsKey("includechildren") || (bool)args["includechildren"];
		return (children ? target.GetComponentsInChildren<Renderer>(true) : target.GetComponents<Renderer>()).ToList();
	}
	static float Alpha(Renderer r) { return r is SpriteRenderer ? ((SpriteRenderer)r).color.a : r.material.color.a; }
	static void SetAlpha(Renderer r, float a)
	{
		if (r is SpriteRenderer) { SpriteRenderer s = (SpriteRenderer)r; Color c = s.color; c.a = a; s.color = c; }
		else { Color c = r.material.color; c.a = a; r.material.color = c; }
	}

	internal static void Reset() { running.Clear(); }
}
