// Stand-in for Unity Ads (UnityEngine.Advertisements): every ad shown is reported as watched to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>
		/// Plays the placement's ad; on the next frame the result callback hears that it finished.
		/// </summary>
		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Advertisement shown: " + (placementId ?? "default placement"));
			AdCallbackQueue.Post(delegate
			{
				if (showOptions != null && showOptions.resultCallback != null)
					showOptions.resultCallback(ShowResult.Finished);
			});
		}
	}

	// Runs ad results on the game's main thread, on the frame after Show.
	internal class AdCallbackQueue : MonoBehaviour
	{
		static AdCallbackQueue s_instance;
		readonly Queue<Action> _pending = new Queue<Action>();

		public static void Post(Action action)
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("AdvertisementCallbacks");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<AdCallbackQueue>();
			}
			s_instance._pending.Enqueue(action);
		}

		void Update()
		{
			int count = _pending.Count;
			for (int i = 0; i < count; i++)
			{
				_pending.Dequeue()();
			}
		}
	}
}
