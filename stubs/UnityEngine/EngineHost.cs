// Stand-in for the Unity engine: the player loop and scene building, driven by the host program (example/Player) and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string s_ResourcesRoot;
		static string s_DataRoot;
		static Dictionary<string, Type[]> s_Scenes = new Dictionary<string, Type[]>();
		static bool s_InFrame;
		static int s_MainThread = -1;

		// the thread that runs the frames (before the first frame: any thread)
		internal static bool OnMainThread
		{
			get { return s_MainThread < 0 || s_MainThread == Thread.CurrentThread.ManagedThreadId; }
		}

		// folder Resources.Load reads
		public static string ResourcesRoot
		{
			get { return s_ResourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_ResourcesRoot = value; }
		}

		// PlayerPrefs file and Application.persistentDataPath
		public static string DataRoot
		{
			get { return s_DataRoot ?? Path.Combine(AppContext.BaseDirectory, "userdata"); }
			set
			{
				s_DataRoot = value;
				PlayerPrefs.Unload();
			}
		}

		// the scene creates, per type, a root GameObject named after the type carrying that component, its serialized
		// references set to the scene's other main objects where the type fits and to blank placeholders elsewhere;
		// a scene loaded alone also gets a "Main Camera" (tagged MainCamera) unless one is kept from before.
		// Replaces an earlier registration.
		public static void RegisterScene(string sceneName, params Type[] mainScripts)
		{
			s_Scenes[sceneName] = mainScripts ?? new Type[0];
		}

		internal static bool IsSceneRegistered(string sceneName)
		{
			return sceneName != null && s_Scenes.ContainsKey(sceneName);
		}

		internal static void BuildScene(string sceneName, bool withCamera)
		{
			Type[] scripts;
			if (!s_Scenes.TryGetValue(sceneName, out scripts))
				return;
			List<GameObject> roots = new List<GameObject>();
			List<Component> mains = new List<Component>();
			foreach (Type t in scripts)
			{
				GameObject go = new GameObject(t.Name, true);
				Component c = go.AddComponentSilently(t);
				if (c != null)
					mains.Add(c);
				roots.Add(go);
			}
			foreach (Component c in mains)
				Placeholders.Fill(c, mains);
			if (withCamera && Camera.main == null)
			{
				// every scene of the game holds its main camera, as a new Unity scene does
				GameObject cam = new GameObject("Main Camera", true);
				cam.tag = "MainCamera";
				cam.AddComponentSilently(typeof(Camera));
				cam.AddComponentSilently(typeof(AudioListener));
				cam.m_Transform.localPosition = new Vector3(0f, 1f, -10f);
				roots.Insert(0, cam);
			}
			foreach (GameObject go in roots)
				Cloner.ActivateNew(go);
			if (SceneBuilt != null)
				SceneBuilt(sceneName);
		}

		// one whole frame: pending scene loads, Start, FixedUpdate(s), the trigger messages, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys
		// raised when a scene (single or additive) has been built, for the host to show
		public static event Action<string> SceneBuilt;

		// set once the game calls Application.Quit: the host ends then, as Unity's player does
		public static bool Quitting
		{
			get { return Application.isQuitting; }
		}

		// a key press the player makes (the console's Enter for Return); down during the next frame
		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		// a tap of one finger at a screen point (pixels from the bottom left); down during the next
		// frame, up the frame after
		public static void Touch(Vector2 position)
		{
			Input.AddTouch(position);
		}

		public static void Frame(float deltaTime)
		{
			if (s_InFrame)
				throw new InvalidOperationException("EngineHost.Frame called from inside a frame");
			s_InFrame = true;
			s_MainThread = Thread.CurrentThread.ManagedThreadId;
			try
			{
				Application.FlushLogs();
				Input.BeginFrame();
				SceneManager.ProcessPendingLoads();
				Scheduler.StartQueued();

				float dt = Mathf.Min(deltaTime, Time.maximumDeltaTime > 0f ? Time.maximumDeltaTime : deltaTime);
				Time.frameCount++;
				Time.unscaledDeltaTime = deltaTime;
				Time.unscaledTime += deltaTime;
				Time.realtimeSinceStartup += deltaTime;
				Time.deltaTime = dt * Time.timeScale;
				Time.time += Time.deltaTime;

				World.RunStarts();

				float frameDelta = Time.deltaTime;
				int steps = 0;
				while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time && steps < 10)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					World.RunMessage("FixedUpdate");
					Scheduler.RunFixedUpdate();
					steps++;
				}
				if (steps == 10)
					Time.fixedTime = Time.time;
				Time.deltaTime = frameDelta;
				// what a fixed step made (a network reply's objects) starts before it gets trigger messages
				World.RunStarts();
				Physics.RunTriggers();

				World.RunMessage("Update");
				Scheduler.RunInvokes();
				Scheduler.RunNormal();
				World.RunMessage("LateUpdate");
				World.RunMessage("OnGUI");
				Scheduler.RunEndOfFrame();
				World.ProcessDestroys();
			}
			finally
			{
				s_InFrame = false;
			}
		}

		// runs frames until done() or the game time passed; between frames it sleeps 1 ms so network threads can deliver
		public static bool RunUntil(Func<bool> done, float maxGameSeconds, float deltaTime = 1f / 30f)
		{
			float end = Time.unscaledTime + maxGameSeconds;
			while (!done())
			{
				if (Time.unscaledTime >= end)
					return done();
				Frame(deltaTime);
				Thread.Sleep(1);
			}
			return true;
		}

		// for tests: destroys every object (also DontDestroyOnLoad ones), drops coroutines/invokes/pending loads, time back to 0; registrations kept
		public static void Reset()
		{
			World.Reset();
			Scheduler.Reset();
			SceneManager.Reset();
			Resources.ClearCache();
			Time.Reset();
			Application.Reset();
			s_InFrame = false;
			s_MainThread = -1;
		}
	}
}
