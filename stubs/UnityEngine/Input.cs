// Stand-in for UnityEngine's Input: state the host sets; Down/Up edges are computed by Engine.Step.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly bool[] s_Buttons = new bool[3], s_PrevButtons = new bool[3], s_ButtonsDown = new bool[3], s_ButtonsUp = new bool[3];
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static string inputString { get; set; } = "";
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
		public static bool multiTouchEnabled { get; set; } = true;

		public static void SetMouseButton(int button, bool down) { s_Buttons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		public static bool GetMouseButton(int button) { return s_Buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_ButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return s_ButtonsUp[button]; }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		internal static void NextFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				s_ButtonsDown[i] = s_Buttons[i] && !s_PrevButtons[i];
				s_ButtonsUp[i] = !s_Buttons[i] && s_PrevButtons[i];
				s_PrevButtons[i] = s_Buttons[i];
			}
		}

		// typed text lasts one frame
		internal static void EndFrame() { inputString = ""; }

		internal static void Clear()
		{
			for (int i = 0; i < 3; i++) s_Buttons[i] = s_PrevButtons[i] = s_ButtonsDown[i] = s_ButtonsUp[i] = false;
			s_Keys.Clear();
			s_Touches = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
			inputString = "";
			deviceOrientation = DeviceOrientation.LandscapeLeft;
			multiTouchEnabled = true;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Unknown = 0, LandscapeLeft = 3, LandscapeRight = 4 }

	public enum KeyCode
	{
		None = 0, Escape = 27, A = 97, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}
}
