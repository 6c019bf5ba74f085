// Stand-in for the screen Fader plugin: a full-screen cover faded in and out by a chained sequence of steps over simulated time.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fader : MonoBehaviour
{
	static Fader instance;

	/// The one fader, kept across scenes.
	public static Fader Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("Fader");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Fader>();
			}
			return instance;
		}
	}

	/// How much the cover hides the screen: 0 clear, 1 covered.
	public float alpha;

	class Step
	{
		public float time, target = -1;
		public MonoBehaviour owner;
		public IEnumerator routine;
	}

	readonly Queue<Step> steps = new Queue<Step>();
	Step current;
	float elapsed, startAlpha;
	Coroutine running;
	bool advancing;

	/// Covers the screen over the time.
	public Fader FadeIn(float time) { return Add(new Step { time = time, target = 1 }); }
	/// Uncovers the screen over the time.
	public Fader FadeOut(float time) { return Add(new Step { time = time, target = 0 }); }
	public Fader Pause(float time) { return Add(new Step { time = time }); }
	/// Runs the routine on the owner when the sequence gets there, and waits for its end.
	public Fader StartCoroutine(MonoBehaviour owner, IEnumerator routine) { return Add(new Step { owner = owner, routine = routine }); }

	public void StopAllFadings()
	{
		steps.Clear();
		current = null;
		running = null;
	}

	Fader Add(Step s)
	{
		steps.Enqueue(s);
		Advance(0);
		return this;
	}

	void Update() { Advance(Time.deltaTime); }

	/// Runs the sequence for dt seconds: steps that take no time end at once.
	void Advance(float dt)
	{
		if (advancing) return;
		advancing = true;
		try { Run(dt); }
		finally { advancing = false; }
	}

	void Run(float dt)
	{
		while (true)
		{
			if (current == null)
			{
				if (steps.Count == 0) return;
				current = steps.Dequeue();
				elapsed = 0;
				startAlpha = alpha;
				if (current.routine != null)
				{
					running = current.owner ? current.owner.StartCoroutine(current.routine) : null;
					if (running == null) Debug.Log("Fader: could not start a coroutine on " + current.owner);
				}
			}
			if (current.routine != null)
			{
				if (running != null && !running.done) return;
				running = null;
			}
			else
			{
				elapsed += dt;
				dt = 0;
				float p = elapsed >= current.time - 1e-4f ? 1 : elapsed / current.time;
				if (current.target >= 0) alpha = startAlpha + (current.target - startAlpha) * p;
				if (p < 1) return;
				dt = Mathf.Max(0, elapsed - current.time);
			}
			current = null;
		}
	}
}
