// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke, print).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Passes coroutine and Invoke requests on to Scheduler, whose queues EngineHost.Frame runs
	/// each frame; a coroutine asked for on a missing or inactive game object logs an error and
	/// gives null, and one named by string is found by reflection and must return IEnumerator.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; }

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null && value == null)
				m = Messages.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = (IEnumerator)Messages.Invoke(this, m, args);
			if (routine == null)
				return null;
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.Stop(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.Stop(this, routine);
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.Stop(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopAll(this);
		}

		// ---- invoke ----

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Scheduler.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Scheduler.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}
	}
}
