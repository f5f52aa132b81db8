// Stand-in for the Unity engine: SceneManagement (LoadScene/LoadSceneAsync through the host's registered scene builders) and AsyncOperation.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal bool m_AllowSceneActivation = true;

		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// This stub reports a fixed 0.9 until the load is done, where Unity reports progress
		/// rising toward 0.9.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0.9f; } }
		public int priority { get; set; }

		public bool allowSceneActivation
		{
			get { return m_AllowSceneActivation; }
			set { m_AllowSceneActivation = value; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal string m_Name;

		public string name { get { return m_Name; } }
		public bool isLoaded { get { return m_Name != null; } }
		public bool IsValid() { return m_Name != null; }
	}

	public static class SceneManager
	{
		class PendingLoad
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation op;
		}

		static List<PendingLoad> s_Pending = new List<PendingLoad>();
		static string s_ActiveScene;

		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_Name = s_ActiveScene ?? "";
			return s;
		}

		/// <summary>
		/// Never more than 1 here, since additive loads are not counted, while Unity counts every
		/// loaded scene.
		/// </summary>
		public static int sceneCount { get { return s_ActiveScene == null ? 0 : 1; } }

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Queue(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return Queue(sceneName, mode);
		}

		static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
		{
			if (!EngineHost.IsSceneRegistered(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			PendingLoad p = new PendingLoad();
			p.name = sceneName;
			p.mode = mode;
			p.op = new AsyncOperation();
			s_Pending.Add(p);
			return p.op;
		}

		// at the frame boundary: loads every queued scene whose activation is allowed
		internal static void ProcessPendingLoads()
		{
			// loads asked for while these scenes build wait for the next frame
			PendingLoad[] queued = s_Pending.ToArray();
			foreach (PendingLoad p in queued)
			{
				if (!p.op.m_AllowSceneActivation)
					return;
				s_Pending.Remove(p);
				if (p.mode == LoadSceneMode.Single)
				{
					World.UnloadSceneObjects();
					s_ActiveScene = p.name;
				}
				EngineHost.BuildScene(p.name, p.mode == LoadSceneMode.Single);
				p.op.m_Done = true;
			}
		}

		internal static void Reset()
		{
			s_Pending.Clear();
			s_ActiveScene = null;
		}
	}
}
