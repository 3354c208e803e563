// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, TextAnchor) and
// Gizmos. Nothing is drawn and nothing is clicked: GUI.Button is always false.

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
		MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
		LowerLeft = 6, LowerCenter = 7, LowerRight = 8
	}

	public class GUIStyleState
	{
		Color m_TextColor = Color.black;

		public Color textColor { get { return m_TextColor; } set { m_TextColor = value; } }
	}

	public class GUIStyle
	{
		TextAnchor m_Alignment;
		int m_FontSize;
		bool m_WordWrap;
		bool m_StretchHeight;
		GUIStyleState m_Normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyle(string styleName)
		{
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public bool wordWrap { get { return m_WordWrap; } set { m_WordWrap = value; } }
		public bool stretchHeight { get { return m_StretchHeight; } set { m_StretchHeight = value; } }
		public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
	}

	public class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
	}

	public sealed class Gizmos
	{
		static Color s_Color = Color.white;

		public static Color color { get { return s_Color; } set { s_Color = value; } }

		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
