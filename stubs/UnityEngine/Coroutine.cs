// Stand-in for the Unity engine: coroutines and what they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		// True while a coroutine yielding this must keep waiting.
		internal virtual bool KeepWaiting
		{
			get { return false; }
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		internal float until = -1f;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}

		internal override bool KeepWaiting
		{
			get { return Time.time < until; }
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			// This jumps from 0 to 1 here, while Unity reports progress during the load and holds
			// at 0.9 while allowSceneActivation is false.
			get { return done ? 1f : 0f; }
		}

		public int priority { get; set; }

		/// <summary>
		/// Starts false here, while Unity's default is true.
		/// </summary>
		public bool allowSceneActivation { get; set; }

		internal override bool KeepWaiting
		{
			get { return !done; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		IEnumerator routine;
		internal bool finished;
		object waiting;
		int yieldFrame;
		internal bool waitFixed;
		internal bool waitEndOfFrame;

		internal override bool KeepWaiting
		{
			get { return !finished; }
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			if (!owner.gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.finished = true;
				return c;
			}
			owner.coroutines.Add(c);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal void Stop()
		{
			finished = true;
			owner.coroutines.Remove(this);
			Engine.coroutines.Remove(this);
		}

		// Resumes the routine when what it waits for is over. phase: 0 after Update, 1 fixed step, 2 end of frame.
		internal void Resume(int phase)
		{
			if (finished)
			{
				return;
			}
			if (waitFixed)
			{
				if (phase == 1)
				{
					Step();
				}
				return;
			}
			if (waitEndOfFrame)
			{
				if (phase == 2)
				{
					Step();
				}
				return;
			}
			if (phase != 0 || Time.frameCount <= yieldFrame)
			{
				return;
			}
			YieldInstruction y = waiting as YieldInstruction;
			if (y != null && y.KeepWaiting)
			{
				return;
			}
			Step();
		}

		void Step()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || finished)
			{
				Stop();
				return;
			}
			waiting = routine.Current;
			yieldFrame = Time.frameCount;
			waitFixed = waiting is WaitForFixedUpdate;
			waitEndOfFrame = waiting is WaitForEndOfFrame;
			WaitForSeconds w = waiting as WaitForSeconds;
			if (w != null)
			{
				w.until = Time.time + w.seconds;
				if (w.seconds <= 0f)
				{
					w.until = -1f;
				}
			}
			IEnumerator nested = waiting as IEnumerator;
			if (nested != null)
			{
				waiting = Start(owner, nested, null);
			}
		}
	}
}
