// Stand-in for the Unity engine (UnityEngine namespace, Unity 4 API shape): the immediate-mode GUI and
// the on-screen keyboard. Nothing is drawn and there is no layout: each control notes what it shows
// for Host.Dump and returns what the host's input says. A button reports a click when the host queued
// one for its text (Host.Click); a click on a label opens the keyboard on the text field beside it;
// TouchScreenKeyboard.Open gives a keyboard that Host.Type fills and marks done.
using System;

namespace UnityEngine
{
	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();

		public static bool Button(Rect position, string text)
		{
			Host.Drawn("Button", text);
			return Host.TakeClick(text);
		}

		public static string TextArea(Rect position, string text)
		{
			Host.Drawn("TextArea", text);
			return text;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Host.Drawn("Label", text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Host.Drawn("Texture", image == null ? string.Empty : image.name);
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			Host.Drawn("Button", text);
			return Host.TakeClick(text);
		}

		// A click on one of the texts selects it.
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++) {
				Host.Drawn(i == selected ? "Selected" : "Choice", texts[i]);
			}
			for (int i = 0; i < texts.Length; i++) {
				if (Host.TakeClick(texts[i])) return i;
			}
			return selected;
		}

		// A click on a field's label taps the field drawn next: the on-screen keyboard opens on its
		// text, as on the phone, and the field takes the keyboard's text once it is done.
		internal static bool s_tapped;			// a label was clicked in this pass
		internal static int s_fields;			// text fields drawn so far in this pass
		internal static int s_editing = -1;		// the field being edited, by its place in the pass
		private static TouchScreenKeyboard s_keyboard;

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			Host.Drawn("TextField", text);
			int field = s_fields++;
			if (s_tapped) {
				s_tapped = false;
				s_editing = field;
				s_keyboard = TouchScreenKeyboard.Open(text);
			}
			if (field != s_editing || !s_keyboard.done) return text;
			s_editing = -1;
			return s_keyboard.text;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Host.Drawn("Label", text);
			if (Host.TakeClick(text)) s_tapped = true;
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
			Host.Drawn("Box", text);
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(string style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayoutUtility
	{
		public static Rect GetRect(float width, float height)
		{
			return new Rect(0, 0, width, height);
		}
	}

	public sealed class GUISkin
	{
		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle button { get; } = new GUIStyle();
		public GUIStyle label { get; } = new GUIStyle();
		public GUIStyle textArea { get; } = new GUIStyle();
	}

	public sealed class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
		public RectOffset padding { get; set; }
		public TextAnchor alignment { get; set; }
		public bool stretchHeight { get; set; }
		public bool stretchWidth { get; set; }
		public bool wordWrap { get; set; }
		public int fontSize { get; set; }
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_open;
		internal static string s_typed;		// text the host typed, waiting for an open keyboard

		private string m_text;
		private bool m_done;

		private TouchScreenKeyboard(string text)
		{
			m_text = text ?? string.Empty;
			active = true;
		}

		public static bool hideInput { get; set; }

		public static bool visible { get { return s_open != null && s_open.active && !s_open.m_done; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false)
		{
			Console.WriteLine("TouchScreenKeyboard.Open: \"" + text + "\"");
			s_open = new TouchScreenKeyboard(text);
			return s_open;
		}

		public bool active { get; set; }
		public bool done { get { return m_done; } }
		public string text { get { return m_text; } }

		// The typed text goes to the open keyboard, which is then done.
		internal static void Fill()
		{
			if (s_typed == null || !visible) return;
			s_open.m_text = s_typed;
			s_open.m_done = true;
			s_typed = null;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		EmailAddress = 7,
	}
}
