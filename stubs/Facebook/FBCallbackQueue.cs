// Part of the Facebook SDK stand-in: a hidden object that runs SDK callbacks on the game's main thread, on the frame after the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	internal class FBCallbackQueue : MonoBehaviour
	{
		static FBCallbackQueue s_instance;
		readonly Queue<Action> _pending = new Queue<Action>();

		public static void Post(Action action)
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("FacebookCallbacks");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<FBCallbackQueue>();
			}
			s_instance._pending.Enqueue(action);
		}

		void Update()
		{
			// Callbacks posted while these run wait for the next frame.
			int count = _pending.Count;
			for (int i = 0; i < count; i++)
			{
				_pending.Dequeue()();
			}
		}
	}
}
