// Stand-in for the Messenger event-broadcast helper: listeners by event name, called in the order added.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Messenger
{
	static Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

	public static void AddListener<T>(string eventType, Action<T> handler)
	{
		Delegate d;
		listeners.TryGetValue(eventType, out d);
		if (d != null && !(d is Action<T>)) throw new InvalidOperationException("Messenger: " + eventType + " carries " + d.GetType() + ", not " + typeof(Action<T>));
		listeners[eventType] = (Action<T>)d + handler;
	}

	public static void Broadcast<T>(string eventType, T arg)
	{
		Delegate d;
		if (!listeners.TryGetValue(eventType, out d)) return;
		Action<T> a = d as Action<T>;
		if (a == null) throw new InvalidOperationException("Messenger: " + eventType + " carries " + d.GetType() + ", not " + typeof(Action<T>));
		a(arg);
	}

	/// Forgets every listener (on a scene change).
	public static void Cleanup() { listeners.Clear(); }
}
