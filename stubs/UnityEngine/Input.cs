// Stand-in for the Unity engine: Input (the touches the host makes: down one frame, up the next; mouse at zero; keys the host presses are down for one frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324
	}

	public static class Input
	{
		static readonly Touch[] s_NoTouches = new Touch[0];
		// touches the host made: a finger down (Began) for one frame, then up (Ended) the next
		static readonly List<Vector2> s_Touched = new List<Vector2>();
		static Touch[] s_Touches = s_NoTouches;

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return s_Touches; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool multiTouchEnabled { get; set; }
		/// <summary>
		/// Mouse, axis, button and anyKey queries are fixed at zero or false here, whereas Unity
		/// reports the real device state.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }

		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		// keys the host pressed are down for one frame
		static readonly List<KeyCode> s_Pressed = new List<KeyCode>();
		static List<KeyCode> s_Down = new List<KeyCode>();

		internal static void Press(KeyCode key) { lock (s_Pressed) s_Pressed.Add(key); }

		internal static void AddTouch(Vector2 position) { lock (s_Pressed) s_Touched.Add(position); }

		internal static void BeginFrame()
		{
			lock (s_Pressed)
			{
				s_Down = new List<KeyCode>(s_Pressed);
				s_Pressed.Clear();
				if (s_Touches.Length > 0 && s_Touches[0].phase == TouchPhase.Began)
					s_Touches = new Touch[] { new Touch { position = s_Touches[0].position, tapCount = 1, phase = TouchPhase.Ended } };
				else if (s_Touched.Count > 0)
				{
					s_Touches = new Touch[] { new Touch { position = s_Touched[0], tapCount = 1, phase = TouchPhase.Began } };
					s_Touched.RemoveAt(0);
				}
				else
					s_Touches = s_NoTouches;
			}
		}

		/// <summary>
		/// GetKey and GetKeyDown give the same one-frame answer and GetKeyUp is always false,
		/// whereas Unity keeps GetKey true while the key is held and reports GetKeyUp on the
		/// release frame.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
	}
}
