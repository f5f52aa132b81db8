// Stand-in for NGUI: EventDelegate (a callback, or a method named on a MonoBehaviour, kept in lists that buttons and tweens run).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// A one-shot delegate is removed from its list after it has run once.
	/// </summary>
	public bool oneShot = false;

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCachedCallback;

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>
	/// Runs the callback, or the named parameterless method of the target (public or not).
	/// False when there is nothing to run.
	/// </summary>
	public bool Execute()
	{
		if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			MethodInfo method = null;
			for (System.Type type = mTarget.GetType(); type != null && method == null; type = type.BaseType)
			{
				method = type.GetMethod(mMethodName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, System.Type.EmptyTypes, null);
			}
			if (method != null)
				mCachedCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, method);
		}
		if (mCachedCallback == null)
			return false;
		mCachedCallback();
		return true;
	}

	bool Matches(Callback call)
	{
		if (call == null)
			return false;
		if (mCachedCallback != null)
			return mCachedCallback.Equals(call);
		return ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
	}

	/// <summary>
	/// Runs every delegate of the list in order; one-shot ones are taken out as they run.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		EventDelegate[] run = list.ToArray();
		for (int i = 0; i < run.Length; ++i)
		{
			EventDelegate del = run[i];
			// a callback may take later delegates out of the list: those no longer run
			if (del == null || !list.Contains(del))
				continue;
			if (del.oneShot)
				list.Remove(del);
			del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	/// <summary>
	/// Adds the callback unless the list already holds it (then that entry is returned).
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
			return null;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Matches(callback))
				return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
