// Stand-in for the Unity engine: GameObject (components, activation, tags, layers, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsAsset;
		// a blank placeholder for missing art: it answers GetComponent with a blank component of the asked type
		[NonSerialized] internal bool m_IsBlank;
		[NonSerialized] internal bool m_InScene;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] string m_Tag = "Untagged";
		[NonSerialized] int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, null) { }

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			World.AddToScene(this);
			if (components != null)
				foreach (Type t in components)
					AddComponent(t);
		}

		// internal constructor for assets (prefabs) and clones: no scene registration
		internal GameObject(string name, bool asset)
		{
			m_Name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_IsAsset || m_Destroyed)
					return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public bool isStatic { get; set; }

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted here; Unity rejects a tag that is not defined in the project.
			// CompareTag is then a plain string comparison.
			set { m_Tag = value; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any int is stored here, whereas Unity only accepts layers 0 to 31 and logs an error
			// otherwise.
			set { m_Layer = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			World.ChangeHierarchy(m_Transform, delegate { m_ActiveSelf = value; });
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in m_Transform.GetComponentsInChildren<Transform>(true))
				t.gameObject.SetActive(state);
		}

		// ---- components ----

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c.m_PendingDontDestroy)
			{
				c.m_PendingDontDestroy = false;
				m_DontDestroyOnLoad = true;
			}
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentSilently(componentType);
			if (c != null)
				World.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// creates and attaches the component without Awake/OnEnable (the loader fills serialized fields first)
		internal Component AddComponentSilently(Type componentType)
		{
			if (componentType == typeof(Transform))
				return m_Transform;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: cannot add a component of type " + componentType);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < m_Components.Count; i++)
			{
				Component c = m_Components[i];
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			}
			// Unity returns null when no component matches, but here a blank placeholder creates,
			// fills and registers a component of the requested type and returns it. On a live
			// object, any asset children that adding the component brings in are activated as
			// well.
			if (m_IsBlank && !m_Destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
			{
				Component blank = AddComponentSilently(type);
				Placeholders.Fill(blank);
				World.ComponentAdded(blank);
				// on a live object its new parts are live too (on screen when active)
				if (!m_IsAsset)
					foreach (Transform part in m_Transform.m_Children.ToArray())
						if (part.m_GameObject.m_IsAsset)
							Cloner.ActivateNew(part.m_GameObject);
				return blank;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			for (int i = 0; i < m_Components.Count; i++)
			{
				Component c = m_Components[i];
				if (!c.m_Destroyed && c.GetType().Name == type)
					return c;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			CollectComponents(type, list);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return ToArray<T>(GetComponents(typeof(T)));
		}

		internal void CollectComponents(Type type, List<Component> list)
		{
			for (int i = 0; i < m_Components.Count; i++)
			{
				Component c = m_Components[i];
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					list.Add(c);
			}
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy || m_IsAsset)
			{
				Component c = GetComponent(type);
				if (c != null)
					return c;
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				if (!includeInactive && !child.m_GameObject.m_ActiveSelf)
					continue;
				Component c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			result.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !m_ActiveSelf)
				return;
			CollectComponents(type, list);
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.m_GameObject.CollectInChildren(type, includeInactive, list);
		}

		// a component there up the chain first; only then a blank placeholder's new one
		public Component GetComponentInParent(Type type)
		{
			Component[] there = GetComponentsInParent(type, m_IsAsset);
			if (there.Length > 0)
				return there[0];
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy && !m_IsAsset)
					continue;
				Component c = t.m_GameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.activeInHierarchy)
					t.m_GameObject.CollectComponents(type, list);
			return list.ToArray();
		}

		public T[] GetComponentsInParent<T>()
		{
			return ToArray<T>(GetComponentsInParent(typeof(T), false));
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return ToArray<T>(GetComponentsInParent(typeof(T), includeInactive));
		}

		internal static T[] ToArray<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
				result[i] = (T)(object)components[i];
			return result;
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour))
					continue;
				if (Messages.SendMessage((MonoBehaviour)c, methodName, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in GetComponentsInChildren(typeof(MonoBehaviour), false))
				if (Messages.SendMessage((MonoBehaviour)c, methodName, parameter))
					received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			string path = name;
			bool fromRoot = path.StartsWith("/");
			if (fromRoot)
				path = path.Substring(1);
			string[] parts = path.Split('/');
			foreach (GameObject go in World.SceneObjects())
			{
				if (!go.activeInHierarchy || go.m_Name != parts[parts.Length - 1])
					continue;
				// walk up the path
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.m_Parent;
					if (t == null || t.m_GameObject.m_Name != parts[i])
					{
						ok = false;
						break;
					}
				}
				if (ok && fromRoot && t.m_Parent != null)
					ok = false;
				if (ok)
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag simply matches nothing and gives null here, whereas Unity throws a
			// UnityException for a tag that is not defined.
			foreach (GameObject go in World.SceneObjects())
				if (go.activeInHierarchy && go.m_Tag == tag)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in World.SceneObjects())
				if (go.activeInHierarchy && go.m_Tag == tag)
					list.Add(go);
			return list.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
