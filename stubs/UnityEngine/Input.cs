// Stand-in for UnityEngine's Input: there is no device. Keys come from the host (EngineHost.PressKey: the
// key is down, and held, during the next frame and up the frame after); there are no touches and the mouse
// is never pressed (taps reach NGUI through the touch-screen stand-in instead).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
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

		public static bool GetButton(string buttonName)
		{
			return false;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static Vector3 mousePosition
		{
			get { return new Vector3(0f, 0f, 0f); }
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

		// The start of a frame: last frame's keys go up, the queued ones go down.
		internal static void NextFrame()
		{
			s_Up = s_Down;
			s_Down = s_Queued;
			s_Queued = new List<KeyCode>();
		}

		internal static void Reset()
		{
			s_Queued.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_MultiTouchEnabled = true;
		}
	}
}
