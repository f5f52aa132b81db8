// Stand-in for the Unity engine: what its serializer does for Instantiate (copy a hierarchy, remap references) and for loaded prefabs/scene objects (serialized references filled with blank placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation, bool worldSpace)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComponent = original as Component;
			if (srcComponent != null)
				srcGo = srcComponent.m_GameObject;
			if (srcGo == null)
			{
				Material material = original as Material;
				Object copy = material != null ? new Material(material) : original.CloneShallow();
				copy.m_Name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneHierarchy(srcGo, map, pairs);
			clone.m_Name = srcGo.m_Name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);

			Transform t = clone.m_Transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				if (!setPose && worldSpace)
				{
					// keep the original's world pose
					Transform srcT = srcGo.m_Transform;
					t.position = srcT.position;
					t.rotation = srcT.rotation;
				}
			}
			else if (!setPose && srcGo.m_Transform.m_Parent != null)
			{
				// a root clone of a child object stands where the original stands
				t.localPosition = srcGo.m_Transform.position;
				t.localRotation = srcGo.m_Transform.rotation;
			}
			if (setPose)
			{
				t.position = position;
				t.rotation = rotation;
			}
			ActivateNew(clone);
			if (srcComponent != null)
				return map[srcComponent];
			return clone;
		}

		// registers a new hierarchy in the scene and sends Awake/OnEnable to its active objects
		internal static void ActivateNew(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(root.m_Transform, all);
			foreach (GameObject go in all)
			{
				go.m_IsAsset = false;
				World.AddToScene(go);
			}
			foreach (GameObject go in all)
				if (!go.m_Destroyed && go.activeInHierarchy)
					World.Activate(go);
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children)
				Collect(c, list);
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.m_Name, true);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.isStatic = src.isStatic;
			dst.m_IsBlank = src.m_IsBlank;
			map[src] = dst;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed)
					continue;
				Component copy;
				if (c is Transform)
					copy = dst.m_Transform;
				else
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					dst.AttachComponent(copy);
				}
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (child.m_Destroyed)
					continue;
				GameObject childCopy = CloneHierarchy(child.m_GameObject, map, pairs);
				childCopy.m_Transform.m_Parent = dst.m_Transform;
				dst.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return dst;
		}

		// ---- field copying ----

		internal static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == s_EngineAssembly;
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || f.IsInitOnly)
				return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			if (IsEngineType(f.DeclaringType))
				return true;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
				return false;
			return IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || t.IsArray || typeof(Object).IsAssignableFrom(t) || t == typeof(string))
				return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System"))
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
				return true;
			// Every struct counts as serialized in this stub, while Unity needs [Serializable] on
			// a user-defined struct.
			if (t.IsValueType)
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			// Arrays of arrays or of lists pass this check here, though Unity does not serialize
			// nested collections.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0]);
			return IsSerializableClass(t);
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(FieldFlags))
				{
					if (!IsSerializedField(f))
						continue;
					object value = f.GetValue(src);
					f.SetValue(dst, CopyValue(value, map, depth, IsEngineType(f.DeclaringType)));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engineField)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
					return mapped;
				return o;
			}
			Type t = value.GetType();
			if (t.IsValueType || t == typeof(string))
				return value;
			if (depth > 7)
				return null;
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, engineField), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
					copy.Add(CopyValue(item, map, depth + 1, engineField));
				return copy;
			}
			if (engineField && t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
				return Activator.CreateInstance(t, value);
			if (engineField && t == typeof(Hashtable))
				return new Hashtable((Hashtable)value);
			if (IsSerializableClass(t))
			{
				object copy = NewInstance(t);
				CopyFields(value, copy, t, map, depth + 1);
				return copy;
			}
			return value;
		}
	}

	// Fills the serialized references of a loaded prefab or scene object with blank placeholders, as the asset loader would.
	internal static class Placeholders
	{
		const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 3;

		static List<Component> s_SceneObjects;

		internal static void Fill(Component owner)
		{
			Fill(owner, owner.m_GameObject, 0, new List<Type>());
		}

		// a scene object: its component fields refer to the scene's main objects when one fits, else to placeholders
		internal static void Fill(Component owner, List<Component> sceneObjects)
		{
			s_SceneObjects = sceneObjects;
			try
			{
				Fill(owner);
			}
			finally
			{
				s_SceneObjects = null;
			}
		}

		static void Fill(object target, GameObject holder, int depth, List<Type> chain)
		{
			Type type = target.GetType();
			chain.Add(type);
			for (Type t = type; t != null && !Cloner.IsEngineType(t) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(FieldFlags))
				{
					if (!Cloner.IsSerializedField(f) || f.IsDefined(typeof(HideInInspector), false))
						continue;
					object current = f.GetValue(target);
					if (current is Array)
						FillElements((Array)current, f, holder, depth, chain);
					if (current != null)
						continue;
					object value = Make(f, holder, depth, chain);
					if (value != null)
						f.SetValue(target, value);
				}
			}
			chain.RemoveAt(chain.Count - 1);
		}

		// an array the script sizes itself (new T[7]) comes from the asset with that many entries
		static void FillElements(Array array, FieldInfo f, GameObject holder, int depth, List<Type> chain)
		{
			Type et = array.GetType().GetElementType();
			for (int i = 0; i < array.Length; i++)
				if (array.GetValue(i) == null)
					array.SetValue(Make(et, f.Name + i, holder, depth, chain), i);
		}

		static object Make(FieldInfo f, GameObject holder, int depth, List<Type> chain)
		{
			return Make(f.FieldType, f.Name, holder, depth, chain);
		}

		static object Make(Type ft, string name, GameObject holder, int depth, List<Type> chain)
		{
			if (ft == typeof(string))
				return "";
			if (ft.IsArray)
				return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(ft);
			if (ft == typeof(GameObject))
			{
				GameObject blank = NewChild(holder, name);
				blank.m_IsBlank = true;
				return blank;
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || ft.ContainsGenericParameters)
					return null;
				if (s_SceneObjects != null)
					foreach (Component existing in s_SceneObjects)
						if (ft.IsInstanceOfType(existing))
							return existing;
				if (depth >= MaxDepth || chain.Contains(ft))
					return null;
				GameObject child = NewChild(holder, name);
				Component c = child.AddComponentSilently(ft);
				if (c != null && !(c is Transform))
					Fill(c, child, depth + 1, chain);
				return c;
			}
			if (Cloner.IsSerializableClass(ft))
			{
				if (depth >= MaxDepth || chain.Contains(ft))
					return null;
				object instance = Cloner.NewInstance(ft);
				Fill(instance, holder, depth + 1, chain);
				return instance;
			}
			return null;
		}

		static GameObject NewChild(GameObject holder, string name)
		{
			GameObject child = new GameObject(name, true);
			child.m_Transform.m_Parent = holder.m_Transform;
			holder.m_Transform.m_Children.Add(child.m_Transform);
			return child;
		}
	}
}
