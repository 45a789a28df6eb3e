// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): nothing is drawn. The frame step
// sends OnGUI once a frame; each pass keeps the texts of the controls drawn (Drawn), and GUI.Press lets the host or a
// test press a button by its text, as a touch would.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		private static string s_Press;
		private static string s_PressAfter;

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();

		/// <summary>Texts of the boxes, labels, text fields and buttons drawn by the last OnGUI pass, in order (stand-in only).</summary>
		public static readonly List<string> Drawn = new List<string>();

		/// <summary>
		/// Stand-in only: in the next OnGUI pass, the first button whose text is aText (spaces around it aside) drawn
		/// after the label aAfterLabel (when given: the button on that label's row) returns true, once.
		/// </summary>
		public static void Press(string aText, string aAfterLabel = null)
		{
			s_Press = aText;
			s_PressAfter = aAfterLabel;
		}

		internal static void BeginPass()
		{
			Drawn.Clear();
		}

		internal static void EndPass()
		{
			s_Press = null;
			s_PressAfter = null;
		}

		internal static bool Pressed(string text)
		{
			Drawn.Add(text);
			if (s_Press == null || s_PressAfter != null || text.Trim() != s_Press.Trim())
				return false;
			s_Press = null;
			return true;
		}

		private static void Drawing(string text)
		{
			if (!string.IsNullOrEmpty(text))
				Drawn.Add(text);
			if (text == s_PressAfter)
				s_PressAfter = null;
		}

		public static void Box(Rect position, string text) { Drawing(text); }
		public static void Box(Rect position, string text, GUIStyle style) { Drawing(text); }
		public static void Label(Rect position, string text) { Drawing(text); }
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
		public static string TextField(Rect position, string text) { Drawing(text); return text; }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(default(Rect), text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
	}
}
