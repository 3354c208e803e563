// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, TextAnchor) and
// Gizmos. Nothing is drawn: the engine calls OnGUI once a frame (after LateUpdate) and GUIHost keeps what
// that pass laid out. GUI.Button is true in the pass after the host clicked its caption (GUIHost.Click),
// for the first button with that caption, as a click on it is; a button wholly off the screen cannot be
// clicked. Screen coordinates: pixels from the top left.
using System.Collections.Generic;
using System.Text;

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
		public static bool Button(Rect position, string text) { return GUIHost.Button(position, text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return GUIHost.Button(position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { GUIHost.Draw("label", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { GUIHost.Draw("box", position, text); }
	}

	// Host-facing (not a Unity API): the controls of the last OnGUI pass, and a click on a button by its caption.
	public static class GUIHost
	{
		class Control
		{
			public string Kind;
			public Rect Position;
			public string Text;
		}

		static List<Control> s_Drawing = new List<Control>();
		static List<Control> s_Drawn = new List<Control>();
		static string s_Click;

		internal static void Reset()
		{
			s_Drawing.Clear();
			s_Drawn.Clear();
			s_Click = null;
		}

		internal static void BeginPass()
		{
			s_Drawing = new List<Control>();
		}

		// A click that no button of this pass took is lost.
		internal static void EndPass()
		{
			s_Drawn = s_Drawing;
			s_Click = null;
		}

		internal static void Draw(string kind, Rect position, string text)
		{
			s_Drawing.Add(new Control { Kind = kind, Position = position, Text = text });
		}

		internal static bool Button(Rect position, string text)
		{
			Draw("button", position, text);
			if (s_Click == null || s_Click != text || !OnScreen(position))
			{
				return false;
			}
			s_Click = null;
			return true;
		}

		static bool OnScreen(Rect r)
		{
			return r.x < Screen.width && r.x + r.width > 0 && r.y < Screen.height && r.y + r.height > 0;
		}

		// A button with this caption was laid out in the last pass.
		public static bool HasButton(string caption)
		{
			return s_Drawn.Exists(c => c.Kind == "button" && c.Text == caption);
		}

		// Clicks the button with this caption in the next pass; false when none of the last pass is on the screen.
		public static bool Click(string caption)
		{
			if (!s_Drawn.Exists(c => c.Kind == "button" && c.Text == caption && OnScreen(c.Position)))
			{
				return false;
			}
			s_Click = caption;
			return true;
		}

		// The last pass's controls, one a line: button "caption" [tap] (or (off the screen)), label "text", box "text".
		public static string Tree()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Control c in s_Drawn)
			{
				sb.Append("OnGUI ").Append(c.Kind).Append(" \"").Append((c.Text ?? string.Empty).Replace("\n", "\\n")).Append('"');
				if (c.Kind == "button")
				{
					sb.Append(OnScreen(c.Position) ? " [tap]" : " (off the screen)");
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}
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
