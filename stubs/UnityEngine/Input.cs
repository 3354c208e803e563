// Stand-in for UnityEngine's Input: there is no device. Keys come from the host (EngineHost.PressKey: the
// key is down, and held, during the next frame and up the frame after), and so do presses of the screen, as
// the left mouse button (EngineHost.PressScreen, the same way); there are no multi-finger touches (taps reach
// NGUI through the touch-screen stand-in, which also presses the screen).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32
	}

	public struct Touch
	{
		int m_FingerId;
		Vector2 m_Position;

		public int fingerId
		{
			get { return m_FingerId; }
		}

		public Vector2 position
		{
			get { return m_Position; }
		}
	}

	public sealed class Input
	{
		static List<KeyCode> s_Queued = new List<KeyCode>();
		static List<KeyCode> s_Down = new List<KeyCode>();
		static List<KeyCode> s_Up = new List<KeyCode>();
		static bool s_MultiTouchEnabled = true;
		// A press of the screen (the mouse's left button, as Unity reports a touch): queued, then down for a frame,
		// then up the frame after.
		static bool s_MouseQueued;
		static bool s_MouseDown;
		static bool s_MouseUp;
		static Vector3 s_MousePosition;

		public static bool GetKey(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		// Unity's default "Jump" button is the space key; no other button is set up.
		public static bool GetButton(string buttonName)
		{
			return buttonName == "Jump" && GetKey(KeyCode.Space);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName == "Jump" && GetKeyDown(KeyCode.Space);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_MouseDown;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_MouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_MouseUp;
		}

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool multiTouchEnabled
		{
			get { return s_MultiTouchEnabled; }
			set { s_MultiTouchEnabled = value; }
		}

		internal static void PressKey(KeyCode key)
		{
			s_Queued.Add(key);
		}

		internal static void PressMouse(Vector3 position)
		{
			s_MouseQueued = true;
			s_MousePosition = position;
		}

		// The start of a frame: last frame's keys go up, the queued ones go down.
		internal static void NextFrame()
		{
			s_Up = s_Down;
			s_Down = s_Queued;
			s_Queued = new List<KeyCode>();
			s_MouseUp = s_MouseDown;
			s_MouseDown = s_MouseQueued;
			s_MouseQueued = false;
		}

		internal static void Reset()
		{
			s_Queued.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_MouseQueued = s_MouseDown = s_MouseUp = false;
			s_MultiTouchEnabled = true;
		}
	}
}
