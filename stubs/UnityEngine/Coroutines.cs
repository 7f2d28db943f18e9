// A plain stand-in for the Unity engine: coroutines and their yield instructions, and Invoke.
// The host's frame resumes them: after Update, or at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal bool done;
		internal object waitingFor;
		internal int readyFrame;
		internal float readyTime;

		internal Coroutine ()
		{
		}
	}

	internal static class Coroutines
	{
		private class Invocation
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float time;
			internal int frame;
		}

		private static readonly List<Coroutine> running = new List<Coroutine> ();
		private static readonly List<Invocation> invokes = new List<Invocation> ();
		private static bool atEndOfFrame;

		internal static void Reset ()
		{
			running.Clear ();
			invokes.Clear ();
			atEndOfFrame = false;
		}

		// Runs the routine at once up to its first yield, as the engine does.
		internal static Coroutine Start (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push (routine);
			running.Add (c);
			Advance (c);
			return c;
		}

		internal static void StopAll (MonoBehaviour owner)
		{
			foreach (Coroutine c in running.ToArray ()) {
				if (c.owner == (object)owner) {
					c.done = true;
					running.Remove (c);
				}
			}
		}

		// All of the owner's pending Invokes, or those of one method when a name is given.
		internal static void CancelInvokes (MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll (i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
		}

		internal static void Invoke (MonoBehaviour owner, string methodName, float time)
		{
			invokes.Add (new Invocation { owner = owner, methodName = methodName, time = Time.time + time, frame = Time.frameCount });
		}

		private static void Advance (Coroutine c)
		{
			while (!c.done) {
				if (c.owner.destroyed) {
					Finish (c);
					return;
				}
				IEnumerator top = c.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					EngineHost.LogException (e);
					Finish (c);
					return;
				}
				if (c.done) {
					return;
				}
				if (!more) {
					c.stack.Pop ();
					if (c.stack.Count == 0) {
						Finish (c);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					c.stack.Push ((IEnumerator)y);
					continue;
				}
				if (y is Coroutine && ((Coroutine)y).done) {
					continue;
				}
				c.waitingFor = y;
				c.readyFrame = Time.frameCount + (y is WaitForEndOfFrame && !atEndOfFrame ? 0 : 1);
				c.readyTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0f;
				return;
			}
		}

		// A finished coroutine resumes the ones that waited on it.
		private static void Finish (Coroutine c)
		{
			c.done = true;
			running.Remove (c);
			foreach (Coroutine w in running.ToArray ()) {
				if (w.waitingFor == (object)c && !w.done) {
					w.waitingFor = null;
					Advance (w);
				}
			}
		}

		private static bool Ready (Coroutine c, bool endOfFrame)
		{
			object w = c.waitingFor;
			if (w is WaitForEndOfFrame) {
				return endOfFrame && Time.frameCount >= c.readyFrame;
			}
			if (endOfFrame) {
				return false;
			}
			if (w is Coroutine) {
				return ((Coroutine)w).done;
			}
			if (w is WWW) {
				return ((WWW)w).isDone;
			}
			if (w is AsyncOperation) {
				return ((AsyncOperation)w).isDone;
			}
			return Time.frameCount >= c.readyFrame && Time.time >= c.readyTime;
		}

		/// <summary>Resumes the coroutines whose wait is over; after Update, or at the end of the frame.</summary>
		internal static void Tick (bool endOfFrame)
		{
			atEndOfFrame = endOfFrame;
			foreach (Coroutine c in running.ToArray ()) {
				if (!c.done && Ready (c, endOfFrame)) {
					c.waitingFor = null;
					Advance (c);
				}
			}
			atEndOfFrame = false;
		}

		/// <summary>Calls the invokes that are due (after Update, one frame after at the soonest).</summary>
		internal static void TickInvokes ()
		{
			foreach (Invocation i in invokes.ToArray ()) {
				if (i.frame >= Time.frameCount || Time.time < i.time) {
					continue;
				}
				invokes.Remove (i);
				if (!i.owner.destroyed) {
					MethodInfo m = MonoBehaviour.FindMethod (i.owner.GetType (), i.methodName, 0);
					if (m == null) {
						Debug.LogError ("Trying to Invoke method: " + i.owner.GetType ().Name + "." + i.methodName + " couldn't be called.");
					} else {
						i.owner.Call (i.methodName);
					}
				}
			}
		}
	}
}
