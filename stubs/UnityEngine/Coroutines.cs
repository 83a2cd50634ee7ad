// Stand-in for Unity's coroutines and Invoke: Coroutine, YieldInstruction, WaitForSeconds (game time),
// WaitForEndOfFrame; a nested Coroutine or IEnumerator, WWW and AsyncOperation are waited for until
// done. Run by PlayerLoop.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }


	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, endOfFrame;
		internal Coroutine waiter;
		internal object waitingOn;
		internal int readyFrame;
		internal float resumeTime;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		class Invocation { public MonoBehaviour owner; public string method; public float due; }
		static readonly List<Invocation> invokes = new List<Invocation>();

		internal static void Clear() { running.Clear(); invokes.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = name;
			running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.done) return;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e)
			{
				PlayerLoop.Print(e);
				more = false;
			}
			if (c.done) return;
			if (!more) { Finish(c); return; }
			Yielded(c, c.routine.Current);
		}

		static void Yielded(Coroutine c, object y)
		{
			c.waitingOn = null;
			c.endOfFrame = false;
			c.resumeTime = 0f;
			c.readyFrame = Time.frames + 1;
			if (y is WaitForSeconds) c.resumeTime = Time.t + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.readyFrame = Time.frames; }
			else if (y is IEnumerator)
			{
				Coroutine child = Start(c.owner, (IEnumerator)y, null);
				if (!child.done) { child.waiter = c; c.waitingOn = child; }
			}
			else if (y is Coroutine)
			{
				Coroutine child = (Coroutine)y;
				if (!child.done) { child.waiter = c; c.waitingOn = child; }
			}
			else if (y is WWW || y is AsyncOperation) c.waitingOn = y;
		}

		static bool Ready(Coroutine c)
		{
			if (Time.frames < c.readyFrame || Time.t < c.resumeTime) return false;
			object w = c.waitingOn;
			if (w == null) return true;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
			Coroutine w = c.waiter;
			c.waiter = null;
			if (w != null && !w.done && w.waitingOn == c)
			{
				w.waitingOn = null;
				if (w.owner) Step(w);
			}
		}

		internal static void Pass(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || c.endOfFrame != endOfFrame) continue;
				if (!c.owner || !Ready(c)) continue;
				Step(c);
			}
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
		}

		internal static void Stop(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner && (name != null ? c.methodName == name : c.routine == routine)) Stop(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.ToArray())
				if ((object)c.owner == owner) Stop(c);
		}

		// ---- Invoke: the method by name after time seconds of game time ----
		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			Invocation i = new Invocation();
			i.owner = owner;
			i.method = method;
			i.due = Time.t + time;
			invokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => (object)i.owner == owner);
		}

		internal static void InvokePass()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.t + 1E-05f < i.due) continue;
				invokes.Remove(i);
				if (!i.owner || !i.owner.go.activeInHierarchy) continue;
				MethodInfo m = Messages.Find(i.owner.GetType(), i.method, null);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Messages.Call(i.owner, m, null);
			}
		}
	}
}
