// Stand-in for the Unity engine: Input (no touches, mouse at zero: tests call the click methods directly; keys the host presses are down for one frame).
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

		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return s_NoTouches; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		public static bool multiTouchEnabled { get; set; }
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

		internal static void BeginFrame()
		{
			lock (s_Pressed)
			{
				s_Down = new List<KeyCode>(s_Pressed);
				s_Pressed.Clear();
			}
		}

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
