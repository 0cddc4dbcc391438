// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine: a stack of iterators, the innermost on top.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitingOn;
		internal float resumeAt;
		internal int yieldedFrame;

		internal enum Phase { Fixed, Update, EndOfFrame }

		internal bool Ready(Phase phase)
		{
			object w = waitingOn;
			if(w is WaitForFixedUpdate)
				return phase == Phase.Fixed;
			if(w is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame;
			if(phase != Phase.Update || Time.frameCount <= yieldedFrame)
				return false;
			if(w is WaitForSeconds)
				return Time.time >= resumeAt;
			if(w is Coroutine)
				return ((Coroutine) w).done;
			if(w is WWW)
				return ((WWW) w).isDone;
			return true;
		}

		/// Runs the coroutine until it yields again or ends.
		internal void Run()
		{
			while(!done)
			{
				if(stack.Count == 0 || owner.destroyed)
				{
					done = true;
					return;
				}
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch(Exception e)
				{
					Engine.LogException(e);
					done = true;
					return;
				}
				if(!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if(y is IEnumerator)
				{
					stack.Push((IEnumerator) y);
					continue;
				}
				waitingOn = y;
				yieldedFrame = Time.frameCount;
				if(y is WaitForSeconds)
					resumeAt = Time.time + ((WaitForSeconds) y).seconds;
				return;
			}
		}
	}

	/// <summary>
	/// Base of the game's scripts: coroutines, timed calls and the messages of the player loop.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.owner = this;
			c.methodName = methodName;
			if(routine != null)
				c.stack.Push(routine);
			Engine.coroutines.Add(c);
			c.Run();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallForResult(this, methodName, value, value != null) as IEnumerator;
			if(routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(routine, methodName);
		}

		/// Stops only the coroutines that were started by this name.
		public void StopCoroutine(string methodName)
		{
			foreach(Coroutine c in Engine.coroutines)
				if(c.owner == (object) this && c.methodName == methodName)
					c.done = true;
		}

		// ---- timed calls ----

		internal class Timer
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float at;
			internal float rate;
			internal bool cancelled;
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Timer t = new Timer();
			t.owner = this;
			t.methodName = methodName;
			t.at = Time.time + time;
			t.rate = repeatRate;
			Engine.timers.Add(t);
		}

		public void CancelInvoke()
		{
			foreach(Timer t in Engine.timers)
				if(t.owner == (object) this)
					t.cancelled = true;
		}

		public void CancelInvoke(string methodName)
		{
			foreach(Timer t in Engine.timers)
				if(t.owner == (object) this && t.methodName == methodName)
					t.cancelled = true;
		}

		public bool IsInvoking()
		{
			foreach(Timer t in Engine.timers)
				if(t.owner == (object) this && !t.cancelled)
					return true;
			return false;
		}

		public bool IsInvoking(string methodName)
		{
			foreach(Timer t in Engine.timers)
				if(t.owner == (object) this && !t.cancelled && t.methodName == methodName)
					return true;
			return false;
		}
	}
}
