// Stand-in for the Unity engine: Application, SystemInfo and Screen (a fixed 1280x720 Android-like device in the machine's language).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Japanese = 22,
		Korean = 23,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.DataRoot);
				return EngineHost.DataRoot;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.Combine(EngineHost.DataRoot, "cache"); } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "5.4.0f3"; } }
		// the machine's language (its UI culture; the C locale's is English)
		public static SystemLanguage systemLanguage
		{
			get
			{
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentUICulture;
				switch (culture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "en":
					case "iv": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}
		internal static bool isQuitting { get; private set; }

		/// <summary>
		/// Only logs and sets isQuitting here, whereas Unity's player closes the application.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			isQuitting = true;
		}

		/// <summary>
		/// Only logs the URL, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logMessageReceived += handler;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback threaded = logMessageReceivedThreaded;
			if (threaded != null)
				threaded(condition, stackTrace, type);
			if (!EngineHost.OnMainThread)
			{
				// logMessageReceived is raised on the main thread, at the next frame
				lock (s_Queued)
					s_Queued.Add(new object[] { condition, stackTrace, type });
				return;
			}
			LogCallback main = logMessageReceived;
			if (main != null)
				main(condition, stackTrace, type);
		}

		static readonly System.Collections.Generic.List<object[]> s_Queued = new System.Collections.Generic.List<object[]>();

		internal static void FlushLogs()
		{
			object[][] queued;
			lock (s_Queued)
			{
				if (s_Queued.Count == 0)
					return;
				queued = s_Queued.ToArray();
				s_Queued.Clear();
			}
			LogCallback main = logMessageReceived;
			if (main != null)
				foreach (object[] q in queued)
					main((string)q[0], (string)q[1], (LogType)q[2]);
		}

		internal static void Reset()
		{
			isQuitting = false;
			lock (s_Queued)
				s_Queued.Clear();
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Made once as a random GUID and kept in a file under the data folder, whereas Unity reads
		/// an identifier from the device.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(EngineHost.DataRoot, "device-id.txt");
				try
				{
					if (File.Exists(file))
						return File.ReadAllText(file).Trim();
					Directory.CreateDirectory(EngineHost.DataRoot);
					string id = Guid.NewGuid().ToString("N");
					File.WriteAllText(file, id);
					return id;
				}
				catch (IOException)
				{
					return "0000000000000000";
				}
			}
		}

		public static string deviceModel { get { return "Generic Android Device"; } }
		public static string deviceName { get { return "Player"; } }
		public static string operatingSystem { get { return "Android OS 6.0"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }

		/// <summary>
		/// Ignored here, so width and height stay fixed, while Unity switches the screen to the
		/// given size.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}
}
