// Stand-in for the Unity engine: coroutines and what they wait on, over simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only 0 or 1 here; Unity reports values in between while a load runs.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal bool done;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		int yieldFrame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}

		/// True when what it waits on is over; endOfFrame tells the phase asking.
		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			object w = waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Engine.frameCount <= yieldFrame) return false;
			if (w is WaitForSeconds) return Time.time >= resumeAt - 1e-4f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		/// Runs the routine until it yields something to wait on, or ends.
		internal void Step()
		{
			while (!done)
			{
				if (!owner || !owner.gameObject.activeInHierarchy) { Stop(); return; }
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
				waitingOn = current;
				yieldFrame = Engine.frameCount;
				if (current is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
		}
	}
}
