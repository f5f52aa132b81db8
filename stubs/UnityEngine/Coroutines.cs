// Stand-in for the Unity engine: coroutines, yield instructions and Invoke timers.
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
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_WaitUntilTime;
		internal int m_ResumeFrame;
		internal bool m_Done;

		internal Coroutine() { }
	}

	// Runs coroutines and Invoke timers for the frame loop.
	internal static class Scheduler
	{
		enum Phase { Normal, FixedUpdate, EndOfFrame }

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
			public bool cancelled;
		}

		static List<Coroutine> s_Routines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static bool s_InEndOfFrame;

		internal static void Reset()
		{
			foreach (Coroutine c in s_Routines)
				c.m_Done = true;
			s_Routines.Clear();
			s_Invokes.Clear();
			lock (s_FromOtherThreads)
				s_FromOtherThreads.Clear();
			s_InEndOfFrame = false;
		}

		static List<Coroutine> s_FromOtherThreads = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Root = routine;
			c.m_MethodName = methodName;
			c.m_Stack.Push(routine);
			// Unity rejects StartCoroutine called off the main thread, but this stub queues such a
			// coroutine and only begins stepping it when StartQueued runs on the main thread.
			if (!EngineHost.OnMainThread)
			{
				// started from a worker thread (a threaded log callback): begins at the next frame
				lock (s_FromOtherThreads)
					s_FromOtherThreads.Add(c);
				return c;
			}
			s_Routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StartQueued()
		{
			Coroutine[] queued;
			lock (s_FromOtherThreads)
			{
				if (s_FromOtherThreads.Count == 0)
					return;
				queued = s_FromOtherThreads.ToArray();
				s_FromOtherThreads.Clear();
			}
			foreach (Coroutine c in queued)
			{
				if (c.m_Done || Object.IsNull(c.m_Owner))
					continue;
				s_Routines.Add(c);
				Step(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			c.m_Stack.Clear();
			c.m_Wait = null;
		}

		// runs the coroutine until its next yield that has to wait
		static void Step(Coroutine c)
		{
			c.m_Wait = null;
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
					return;
				if (!moved)
				{
					c.m_Stack.Pop();
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Wait = current;
				c.m_ResumeFrame = Time.frameCount + 1;
				WaitForSeconds wfs = current as WaitForSeconds;
				if (wfs != null)
					c.m_WaitUntilTime = Time.time + wfs.m_Seconds;
				if (current is WaitForEndOfFrame)
					c.m_ResumeFrame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				return;
			}
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame && Time.frameCount >= c.m_ResumeFrame;
			if (w is WaitForFixedUpdate)
				return phase == Phase.FixedUpdate;
			if (phase != Phase.Normal)
				return false;
			if (w == null)
				return Time.frameCount >= c.m_ResumeFrame;
			if (w is WaitForSeconds)
				return Time.time >= c.m_WaitUntilTime;
			Coroutine other = w as Coroutine;
			if (other != null)
				return other.m_Done;
			AsyncOperation op = w as AsyncOperation;
			if (op != null)
				return op.isDone;
			WWW www = w as WWW;
			if (www != null)
				return www.isDone;
			return Time.frameCount >= c.m_ResumeFrame;
		}

		static void Run(Phase phase)
		{
			s_InEndOfFrame = phase == Phase.EndOfFrame;
			Coroutine[] snapshot = s_Routines.ToArray();
			foreach (Coroutine c in snapshot)
			{
				if (c.m_Done)
					continue;
				if (Object.IsNull(c.m_Owner))
				{
					Finish(c);
					continue;
				}
				if (Ready(c, phase))
					Step(c);
			}
			s_Routines.RemoveAll(delegate (Coroutine c) { return c.m_Done; });
			s_InEndOfFrame = false;
		}

		internal static void RunFixedUpdate() { Run(Phase.FixedUpdate); }
		internal static void RunNormal() { Run(Phase.Normal); }
		internal static void RunEndOfFrame() { Run(Phase.EndOfFrame); }

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Routines)
				if (c.m_Owner == owner && c.m_Root == routine)
					Finish(c);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_Owner == owner)
				Finish(routine);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_Routines)
				if (c.m_Owner == owner && c.m_MethodName == methodName)
					Finish(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Routines)
				if (ReferenceEquals(c.m_Owner, owner))
					Finish(c);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.time = Time.time + Mathf.Max(0f, time);
			e.repeat = repeat;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
					e.cancelled = true;
			s_Invokes.RemoveAll(delegate (InvokeEntry e) { return e.cancelled; });
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (!e.cancelled && ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
					return true;
			return false;
		}

		internal static void RunInvokes()
		{
			InvokeEntry[] snapshot = s_Invokes.ToArray();
			foreach (InvokeEntry e in snapshot)
			{
				if (e.cancelled)
					continue;
				if (Object.IsNull(e.owner))
				{
					e.cancelled = true;
					continue;
				}
				if (Time.time < e.time)
					continue;
				if (e.repeat > 0f)
					e.time += e.repeat;
				else
					e.cancelled = true;
				MethodInfo m = Messages.FindMethod(e.owner.GetType(), e.method, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
					e.cancelled = true;
					continue;
				}
				if (e.repeat > 0f && !e.owner.isActiveAndEnabled)
					continue;
				Messages.Invoke(e.owner, m, null);
			}
			s_Invokes.RemoveAll(delegate (InvokeEntry e) { return e.cancelled; });
		}
	}
}
