// Part of the VoxelBusters billing stand-in: a hidden object that runs billing events on the game's main thread, on the frame after the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	internal class BillingCallbackQueue : MonoBehaviour
	{
		static BillingCallbackQueue s_instance;
		readonly Queue<Action> _pending = new Queue<Action>();

		public static void Post(Action action)
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("BillingCallbacks");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<BillingCallbackQueue>();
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
