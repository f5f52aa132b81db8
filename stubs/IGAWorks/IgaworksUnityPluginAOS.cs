// Stand-in for the IGAWorks Unity plugin for Android (IgaworksUnityAOS): records the analytics session and purchase events in the log.
using UnityEngine;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		static bool s_initialized;

		public static void InitPlugin()
		{
			s_initialized = true;
		}

		/// <summary>
		/// Events only go to the Unity log here, where the real plugin sends them to its analytics
		/// service.
		/// </summary>
		static void Track(string message)
		{
			if (s_initialized == false)
			{
				Debug.Log("IGAWorks: plugin not initialised, dropped " + message);
				return;
			}
			Debug.Log("IGAWorks: " + message);
		}

		public static class Common
		{
			static bool s_inSession;

			public static void startApplication()
			{
				Track("application started");
			}

			public static void startSession()
			{
				if (s_inSession)
					return;
				s_inSession = true;
				Track("session started");
			}

			public static void endSession()
			{
				if (s_inSession == false)
					return;
				s_inSession = false;
				Track("session ended");
			}
		}

		public static class Adbrix
		{
			public static void buy(string productId)
			{
				Track("purchase " + productId);
			}
		}
	}
}
