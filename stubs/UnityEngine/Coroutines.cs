// Stand-in for UnityEngine's yield instructions (YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation) and for the engine's coroutine and Invoke scheduler. A coroutine runs
// at once up to its first yield, then resumes on the frame clock: yield null and WaitForSeconds (scaled time)
// after Update, WWW and AsyncOperation when done, WaitForEndOfFrame after LateUpdate, a Coroutine or an
// IEnumerator (started as a nested coroutine) when it ends. Coroutines stop when their script is destroyed
// or its object goes inactive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal object m_Wait;
		internal int m_WaitFrame;
		internal double m_WaitUntil;
		internal List<Coroutine> m_Waiters;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public float progress
		{
			// Progress here only ever jumps from 0 to 1 when the operation is done, unlike Unity,
			// whose AsyncOperation reports fractional progress while loading.
			get { return m_IsDone ? 1f : 0f; }
		}
	}

	internal static class Coroutines
	{
		static List<Coroutine> s_Running = new List<Coroutine>();
		static List<Invocation> s_Invokes = new List<Invocation>();

		class Invocation
		{
			public MonoBehaviour Owner;
			public string MethodName;
			public double Time;
			public float Repeat;
			public int Frame;
			public bool Cancelled;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (owner.m_Destroyed || !owner.m_GameObject.IsAlive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			s_Running.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.m_Done)
			{
				return;
			}
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.m_Done)
			{
				// Stopped (or its object destroyed) while it ran.
				return;
			}
			if (!more)
			{
				Finish(co);
				return;
			}
			Wait(co, co.m_Routine.Current);
		}

		static void Wait(Coroutine co, object current)
		{
			co.m_Wait = current;
			co.m_WaitFrame = Time.s_FrameCount;
			WaitForSeconds seconds = current as WaitForSeconds;
			if (seconds != null)
			{
				co.m_WaitUntil = Time.s_Time + seconds.m_Seconds;
				return;
			}
			if (current is WaitForEndOfFrame)
			{
				// Within a frame before its end: this frame's end; otherwise the next frame's.
				co.m_WaitFrame = EngineCore.s_InFrame && !EngineCore.s_AfterLateUpdate ? Time.s_FrameCount : Time.s_FrameCount + 1;
				return;
			}
			IEnumerator nested = current as IEnumerator;
			if (nested != null)
			{
				Coroutine inner = Start(co.m_Owner, nested, null);
				co.m_Wait = inner;
				current = inner;
			}
			Coroutine other = current as Coroutine;
			if (other != null)
			{
				if (other.m_Done)
				{
					// Already over (it ended at once): go on next frame.
					co.m_Wait = null;
					return;
				}
				if (other.m_Waiters == null)
				{
					other.m_Waiters = new List<Coroutine>();
				}
				other.m_Waiters.Add(co);
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Running.Remove(co);
			if (co.m_Waiters != null)
			{
				List<Coroutine> waiters = co.m_Waiters;
				co.m_Waiters = null;
				foreach (Coroutine waiter in waiters)
				{
					if (!waiter.m_Done && waiter.m_Wait == co)
					{
						Advance(waiter);
					}
				}
			}
		}

		static bool Ready(Coroutine co)
		{
			object wait = co.m_Wait;
			if (wait == null)
			{
				return Time.s_FrameCount > co.m_WaitFrame;
			}
			if (wait is WaitForSeconds)
			{
				return Time.s_FrameCount > co.m_WaitFrame && Time.s_Time + 1e-6 >= co.m_WaitUntil;
			}
			if (wait is WaitForEndOfFrame || wait is Coroutine)
			{
				return false;
			}
			WWW www = wait as WWW;
			if (www != null)
			{
				return www.isDone;
			}
			AsyncOperation operation = wait as AsyncOperation;
			if (operation != null)
			{
				return operation.m_IsDone;
			}
			// Anything else waits one frame, as yield null.
			return Time.s_FrameCount > co.m_WaitFrame;
		}

		internal static void RunAfterUpdate()
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (!co.m_Done && Ready(co))
				{
					Advance(co);
				}
			}
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (!co.m_Done && co.m_Wait is WaitForEndOfFrame && Time.s_FrameCount >= co.m_WaitFrame)
				{
					Advance(co);
				}
			}
		}

		static void Kill(Coroutine co)
		{
			co.m_Done = true;
			co.m_Waiters = null;
			s_Running.Remove(co);
		}

		internal static void Stop(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Owner != (object)owner)
				{
					continue;
				}
				if ((methodName != null && co.m_MethodName == methodName) || (routine != null && co.m_Routine == routine) || co == (object)coroutine)
				{
					Kill(co);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Owner == (object)owner)
				{
					Kill(co);
				}
			}
		}

		// ---------------- Invoke ----------------

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			Invocation call = new Invocation();
			call.Owner = owner;
			call.MethodName = methodName;
			call.Time = Time.s_Time + time;
			call.Repeat = repeatRate;
			call.Frame = Time.s_FrameCount;
			s_Invokes.Add(call);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (Invocation call in s_Invokes)
			{
				if (call.Owner == (object)owner && (methodName == null || call.MethodName == methodName))
				{
					call.Cancelled = true;
				}
			}
			s_Invokes.RemoveAll(call => call.Cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (Invocation call in s_Invokes)
			{
				if (!call.Cancelled && call.Owner == (object)owner && (methodName == null || call.MethodName == methodName))
				{
					return true;
				}
			}
			return false;
		}

		internal static void RunInvokes()
		{
			foreach (Invocation call in s_Invokes.ToArray())
			{
				if (call.Cancelled || call.Frame >= Time.s_FrameCount || call.Time > Time.s_Time + 1e-6)
				{
					continue;
				}
				if (call.Owner.m_Destroyed)
				{
					call.Cancelled = true;
					continue;
				}
				if (call.Repeat > 0f)
				{
					call.Time += call.Repeat;
				}
				else
				{
					call.Cancelled = true;
				}
				MethodInfo method = Messages.FindMethod(call.Owner.GetType(), call.MethodName, null, false);
				if (method == null || method.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + call.Owner.GetType().Name + "." + call.MethodName + " couldn't be called.");
					call.Cancelled = true;
					continue;
				}
				Messages.Invoke(call.Owner, method, null);
			}
			s_Invokes.RemoveAll(call => call.Cancelled);
		}

		internal static void Clear()
		{
			foreach (Coroutine co in s_Running)
			{
				co.m_Done = true;
			}
			s_Running.Clear();
			s_Invokes.Clear();
		}
	}
}
