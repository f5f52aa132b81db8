// Stand-in for the Unity engine: the object world behind the scenes (scene registry, Awake/OnEnable/OnDisable/OnDestroy, destroys, message calls).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		static List<GameObject> s_Scene = new List<GameObject>();
		static int s_Removed;

		class PendingDestroy
		{
			public Object obj;
			public float time;
		}

		static List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();

		// ---- registry ----

		internal static void AddToScene(GameObject go)
		{
			if (go.m_InScene)
				return;
			go.m_InScene = true;
			s_Scene.Add(go);
		}

		static void RemoveFromScene(GameObject go)
		{
			if (!go.m_InScene)
				return;
			go.m_InScene = false;
			s_Removed++;
			if (s_Removed > 256 && s_Removed > s_Scene.Count / 2)
			{
				s_Scene.RemoveAll(delegate (GameObject g) { return !g.m_InScene; });
				s_Removed = 0;
			}
		}

		// every live GameObject of the scene (a snapshot)
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(s_Scene.Count);
			foreach (GameObject go in s_Scene)
				if (go.m_InScene && !go.m_Destroyed)
					list.Add(go);
			return list;
		}

		internal static IEnumerable<Component> EnumerateActiveComponents(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// ---- activation ----

		static void CollectSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
				CollectSubtree(child, list);
		}

		// applies a change to the hierarchy (SetActive, SetParent) and sends the enable/disable messages it causes
		internal static void ChangeHierarchy(Transform t, Action change)
		{
			List<GameObject> subtree = new List<GameObject>();
			CollectSubtree(t, subtree);
			bool[] before = new bool[subtree.Count];
			for (int i = 0; i < subtree.Count; i++)
				before[i] = subtree[i].activeInHierarchy;
			change();
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject go = subtree[i];
				if (go.m_Destroyed)
					continue;
				bool after = go.activeInHierarchy;
				if (before[i] && !after)
					Deactivate(go);
				else if (!before[i] && after)
					Activate(go);
			}
		}

		// Awake (first time) and OnEnable of the components of a GameObject that became active
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				AwakeAndEnable(c);
			}
		}

		static void AwakeAndEnable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_Destroyed)
				return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_EnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
					continue;
				if (mb.m_EnableCalled)
				{
					mb.m_EnableCalled = false;
					Messages.Call(mb, "OnDisable");
				}
				Scheduler.StopAll(mb);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.m_GameObject.activeInHierarchy)
				AwakeAndEnable(c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_GameObject == null || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy)
				return;
			if (mb.m_Enabled && !mb.m_EnableCalled)
			{
				mb.m_EnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
			else if (!mb.m_Enabled && mb.m_EnableCalled)
			{
				mb.m_EnableCalled = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			PendingDestroy p = new PendingDestroy();
			p.obj = obj;
			p.time = Time.time + Mathf.Max(0f, delay);
			s_PendingDestroys.Add(p);
		}

		internal static void ProcessDestroys()
		{
			if (s_PendingDestroys.Count == 0)
				return;
			PendingDestroy[] due = s_PendingDestroys.ToArray();
			foreach (PendingDestroy p in due)
			{
				if (p.time > Time.time)
					continue;
				s_PendingDestroys.Remove(p);
				DestroyNow(p.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
					return;
				}
				DestroyComponent(c);
				return;
			}
			// Any other Object is only flagged destroyed here, and no message is sent; Unity sends
			// a ScriptableObject it destroys its OnDisable and OnDestroy messages.
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_EnableCalled)
				{
					mb.m_EnableCalled = false;
					Messages.Call(mb, "OnDisable");
				}
				if (mb.m_Awoken)
					Messages.Call(mb, "OnDestroy");
				Scheduler.StopAll(mb);
				Scheduler.CancelInvoke(mb, null);
			}
			c.m_Destroyed = true;
			if (c.m_GameObject != null)
				c.m_GameObject.m_Components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> subtree = new List<GameObject>();
			CollectSubtree(go.m_Transform, subtree);
			foreach (GameObject g in subtree)
				if (!g.m_Destroyed && g.activeInHierarchy)
					Deactivate(g);
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed)
						continue;
					if (mb.m_Awoken)
						Messages.Call(mb, "OnDestroy");
					Scheduler.StopAll(mb);
					Scheduler.CancelInvoke(mb, null);
				}
			}
			Transform parent = go.m_Transform.m_Parent;
			if (parent != null)
			{
				parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g.m_Components)
					c.m_Destroyed = true;
				g.m_Destroyed = true;
				RemoveFromScene(g);
			}
		}

		// scene change: destroys every root object not kept with DontDestroyOnLoad
		internal static void UnloadSceneObjects()
		{
			foreach (GameObject go in SceneObjects())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					DestroyGameObject(go);
		}

		internal static void Reset()
		{
			foreach (GameObject go in SceneObjects())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
					DestroyGameObject(go);
			s_Scene.Clear();
			s_Removed = 0;
			s_PendingDestroys.Clear();
		}

		// ---- frame messages ----

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Enabled && !mb.m_Destroyed)
						list.Add(mb);
				}
			}
			return list;
		}

		static bool Runnable(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy;
		}

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (mb.m_Started)
				return;
			mb.m_Started = true;
			Messages.CallStart(mb);
		}

		internal static void RunStarts()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (Runnable(mb))
					EnsureStarted(mb);
		}

		// FixedUpdate, Update, LateUpdate
		internal static void RunMessage(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!Runnable(mb))
					continue;
				EnsureStarted(mb);
				if (Runnable(mb))
					Messages.Call(mb, message);
			}
		}
	}

	// Finds and calls the message methods (Awake, Update, ...) of scripts by reflection, private and inherited ones too.
	internal static class Messages
	{
		static Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, parameterCount == 0 ? name : name + "/" + parameterCount);
			MethodInfo found;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out found))
					return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			lock (s_Cache)
				s_Cache[key] = found;
			return found;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null)
				Invoke(mb, m, null);
		}

		// Start may be a coroutine
		internal static void CallStart(MonoBehaviour mb)
		{
			MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
			if (m == null)
				return;
			object result = Invoke(mb, m, null);
			System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
			if (routine != null && mb.m_GameObject.activeInHierarchy)
				Scheduler.Start(mb, routine, null);
		}

		// SendMessage: a method with that name taking no argument or one
		internal static bool SendMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			if (m != null)
			{
				Invoke(mb, m, new object[] { value });
				return true;
			}
			m = FindMethod(mb.GetType(), name, 0);
			if (m != null)
			{
				object result = Invoke(mb, m, null);
				System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
				if (routine != null && mb.m_GameObject.activeInHierarchy)
					Scheduler.Start(mb, routine, name);
				return true;
			}
			return false;
		}
	}
}
