// Stand-in for the Unity engine: Resources (text assets read from ResourcesRoot; art and prefabs as blank placeholders) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;
		string m_Text;

		public TextAsset() : this("") { }

		public TextAsset(string text)
		{
			m_Text = text;
			m_Bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(string name, byte[] bytes)
		{
			m_Name = name;
			m_Bytes = bytes;
		}

		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get
			{
				if (m_Text == null)
				{
					using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
						m_Text = reader.ReadToEnd();
				}
				return m_Text;
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".csv", ".bytes", ".json" };
		static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> s_ScriptTypes = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			Type type = systemTypeInstance;
			string key = path + "|" + (type == null ? "" : type.FullName);
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && !Object.IsNull(cached))
				return cached;
			Object asset = LoadUncached(path, type);
			if (asset != null)
				s_Cache[key] = asset;
			return asset;
		}

		static Object LoadUncached(string path, Type type)
		{
			string shortName = path;
			int slash = path.LastIndexOf('/');
			if (slash >= 0)
				shortName = path.Substring(slash + 1);

			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindTextFile(path);
				if (file != null)
					return new TextAsset(shortName, File.ReadAllBytes(file));
				if (type == typeof(TextAsset))
					return null;
			}
			// A path with no text file, loaded untyped or as GameObject, always yields a blank
			// prefab named after its last part in this stub, where Unity returns null for a
			// missing asset.
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
				return LoadPrefab(shortName);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = Load(path, typeof(GameObject)) as GameObject;
				Component c = prefab.GetComponent(type);
				if (c == null && !type.IsAbstract)
				{
					c = prefab.AddComponentSilently(type);
					if (c != null)
						Placeholders.Fill(c);
				}
				return c;
			}
			Type concrete = type;
			if (concrete == typeof(Texture))
				concrete = typeof(Texture2D);
			if (concrete.IsAbstract || !typeof(Object).IsAssignableFrom(concrete))
				return null;
			// Any other concrete engine type also comes back as a new blank object, while Unity
			// returns null when nothing is found at the path.
			Object placeholder = (Object)Cloner.NewInstance(concrete);
			placeholder.m_Name = shortName;
			return placeholder;
		}

		static string FindTextFile(string path)
		{
			string root = EngineHost.ResourcesRoot;
			string basePath = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
			foreach (string ext in s_TextExtensions)
				if (File.Exists(basePath + ext))
					return basePath + ext;
			if (File.Exists(basePath))
				return basePath;
			return null;
		}

		// a prefab: an asset GameObject named after the path's last part, carrying the game's script of that name
		static GameObject LoadPrefab(string shortName)
		{
			GameObject go = new GameObject(shortName, true);
			go.m_IsBlank = true;
			Type script = FindScriptType(shortName);
			if (script != null)
			{
				Component c = go.AddComponentSilently(script);
				if (c != null)
					Placeholders.Fill(c);
			}
			return go;
		}

		internal static Type FindScriptType(string name)
		{
			Type found;
			lock (s_ScriptTypes)
			{
				if (s_ScriptTypes.TryGetValue(name, out found))
					return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic)
					continue;
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && t.Name == name && t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !t.IsGenericTypeDefinition)
					{
						found = t;
						break;
					}
				}
				if (found != null)
					break;
			}
			lock (s_ScriptTypes)
				s_ScriptTypes[name] = found;
			return found;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			// Nothing is freed and the operation is already finished on return, unlike Unity,
			// which unloads unused assets over later frames.
			op.m_Done = true;
			return op;
		}

		/// <summary>
		/// Empty body: the asset stays loaded and stays in the cache, whereas Unity frees it.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		internal static void ClearCache()
		{
			s_Cache.Clear();
		}
	}
}
