// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin).
// Nothing is drawn: each control notes its text, and a button answers true once when the host
// clicked its label before the OnGUI pass.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin currentSkin;
		static GUISkin defaultSkin;
		static string queuedClick;
		static string activeClick;
		static string queuedTyping;
		static string activeTyping;
		static List<string> drawing = new List<string>();
		static List<string> drawn = new List<string>();

		public static GUISkin skin
		{
			get
			{
				if (currentSkin != null)
				{
					return currentSkin;
				}
				if (defaultSkin == null)
				{
					defaultSkin = new GUISkin();
					defaultSkin.name = "GameSkin";
				}
				return defaultSkin;
			}
			set { currentSkin = value; }
		}

		// ---- host-facing ----

		// Clicks the button (or toggle, grid cell) with this label in the next OnGUI pass.
		public static void ClickButton(string label)
		{
			queuedClick = label;
		}

		// Types this text into the first text field of the next OnGUI pass.
		public static void TypeText(string text)
		{
			queuedTyping = text;
		}

		// The text of every active, enabled GUIText and TextMesh not faded out, a TextMesh only where a
		// camera sees it, in scene order, then the text of the controls drawn in the last OnGUI pass.
		public static List<string> ScreenText()
		{
			List<string> lines = new List<string>();
			foreach (Object o in Engine.FindLive(typeof(Component), false))
			{
				Component c = (Component)o;
				if (!c.IsRunning)
				{
					continue;
				}
				GUIText gt = c as GUIText;
				TextMesh tm = c as TextMesh;
				string text = null;
				if (gt != null)
				{
					text = gt.material.color.a > 0f ? gt.text : null;
				}
				else if (tm != null)
				{
					Renderer r = tm.renderer;
					text = (r == null || (r.enabled && (r.sharedMaterial == null || r.sharedMaterial.color.a > 0f))) && InView(tm) ? tm.text : null;
				}
				if (!string.IsNullOrEmpty(text))
				{
					lines.Add(text);
				}
			}
			lines.AddRange(drawn);
			return lines;
		}

		// Whether a running camera that draws the text's layer has its position in view.
		static bool InView(Component c)
		{
			foreach (Camera cam in Camera.Running())
			{
				Vector3 v = cam.WorldToViewportPoint(c.transform.position);
				if ((cam.cullingMask & (1 << c.gameObject.layer)) != 0 && v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane
					&& v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f)
				{
					return true;
				}
			}
			return false;
		}

		// ---- the player loop ----

		internal static void BeginFrame()
		{
			activeClick = queuedClick;
			queuedClick = null;
			activeTyping = queuedTyping;
			queuedTyping = null;
			drawing.Clear();
		}

		internal static void EndFrame()
		{
			activeClick = null;
			activeTyping = null;
			drawn = new List<string>(drawing);
			currentSkin = null;
		}

		internal static void Note(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				drawing.Add(text);
			}
		}

		// A text field's text: what the host typed, if it typed, else the text as it is.
		internal static string Typed(string text)
		{
			if (activeTyping != null)
			{
				text = activeTyping;
				activeTyping = null;
			}
			Note(text);
			return text;
		}

		// Notes a clickable control; true once when it is the one the host clicked.
		internal static bool Clicked(string text)
		{
			Note(text);
			if (text != null && activeClick != null && text == activeClick)
			{
				activeClick = null;
				return true;
			}
			return false;
		}

		internal static Rect RunWindow(int id, Rect clientRect, WindowFunction func, string text)
		{
			Note(text);
			if (func != null)
			{
				func(id);
			}
			return clientRect;
		}

		public static bool Button(Rect position, string text)
		{
			return Clicked(text);
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			return RunWindow(id, clientRect, func, text);
		}

		public static void DragWindow()
		{
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Note(text);
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
			GUI.Note(text);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Clicked(text);
		}

		// The text the host typed (GUI.TypeText), else the text as it is.
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return GUI.Typed(text);
		}

		// The index of the clicked cell, else the one selected.
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (GUI.Clicked(texts[i]))
				{
					selected = i;
				}
			}
			return selected;
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.RunWindow(id, screenRect, func, text);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void Space(float pixels)
		{
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption MinWidth(float minWidth)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption MaxWidth(float maxWidth)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption MaxHeight(float maxHeight)
		{
			return new GUILayoutOption();
		}
	}

	public class GUIStyle
	{
		public string name { get; set; } = "";

		// A style named in a control call is looked up in the current skin.
		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}
	}

	public sealed class GUISkin : Object
	{
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s))
			{
				s = new GUIStyle();
				s.name = styleName;
				styles[styleName] = s;
			}
			return s;
		}
	}
}
