// Part of the stand-in for the Unity engine (not the engine): the immediate-mode GUI. Nothing
// is drawn; controls answer the host's clicks and typing (see Engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft }
	public enum TextAlignment { Left, Center, Right }
	public enum ScaleMode { StretchToFill }
	public enum FontStyle { }

	public class RectOffset
	{
		public int bottom;
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public RectOffset padding = new RectOffset();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = Copy(other.normal);
			hover = Copy(other.hover);
			active = Copy(other.active);
			font = other.font;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			padding = new RectOffset { bottom = other.padding.bottom };
		}

		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }

		/// <summary>The current skin's style of that name, or a blank one.</summary>
		public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		/// <summary>A built-in or custom style by name (any case); a blank style of that name if
		/// the skin has none.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { button, label })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles)
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return new GUIStyle { name = styleName };
		}
	}

	public class Event
	{
		static readonly Event instance = new Event();

		public static Event current { get { return instance; } }

		/// <summary>The mouse in GUI coordinates of the current group.</summary>
		public Vector2 mousePosition { get { return GUI.ToGroup(Input.guiMouse); } }
	}

	public static class GUI
	{
		static GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin = defaultSkin;
		static List<Rect> groups = new List<Rect>();
		static string nextControlName;
		static int controlCount;
		static string focusedName;
		static int focusedControl = -1;
		static bool clickFree;
		static string typed = "";

		public static GUISkin skin
		{
			get { return currentSkin; }
			set { currentSkin = value ?? defaultSkin; }
		}

		internal static void BeginOnGUI()
		{
			currentSkin = defaultSkin;
			groups.Clear();
			nextControlName = null;
		}

		internal static void Reset()
		{
			defaultSkin = new GUISkin();
			currentSkin = defaultSkin;
			groups.Clear();
			nextControlName = focusedName = null;
			focusedControl = -1;
			controlCount = 0;
		}

		internal static void BeginPass()
		{
			controlCount = 0;
			clickFree = Input.clickPending;
			typed = Input.inputString;
		}

		internal static Vector2 ToGroup(Vector2 p)
		{
			foreach (Rect g in groups) { p.x -= g.x; p.y -= g.y; }
			return p;
		}

		/// <summary>Whether the host's click of this frame falls on the rect, inside every open
		/// group; the click is used up by the first control that takes it.</summary>
		static bool TakeClick(Rect r)
		{
			if (!clickFree) return false;
			Vector2 p = Input.guiMouse;
			foreach (Rect g in groups)
			{
				p.x -= g.x; p.y -= g.y;
				if (!new Rect(0, 0, g.width, g.height).Contains(p)) return false;
			}
			if (!r.Contains(p)) return false;
			clickFree = false;
			return true;
		}

		static string ControlName()
		{
			string n = nextControlName;
			nextControlName = null;
			controlCount++;
			return n;
		}

		public static void SetNextControlName(string name) { nextControlName = name; }
		public static string GetNameOfFocusedControl() { return focusedName ?? ""; }

		public static void FocusControl(string name)
		{
			focusedName = name;
			focusedControl = -1;
		}

		public static void Label(Rect position, string text, GUIStyle style) { nextControlName = null; }

		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			ControlName();
			return TakeClick(position);
		}

		/// <summary>A click on the field focuses it; the focused field takes the typed text,
		/// where '\b' removes the last character.</summary>
		public static string TextField(Rect position, string text, GUIStyle style)
		{
			string name = ControlName();
			int id = controlCount;
			if (TakeClick(position))
			{
				focusedName = name;
				focusedControl = name == null ? id : -1;
			}
			bool focused = focusedName != null ? focusedName == name : focusedControl == id;
			if (!focused || typed.Length == 0) return text;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text);
			foreach (char c in typed)
			{
				if (c == '\b') { if (sb.Length > 0) sb.Length--; }
				else if (c != '\n' && c != '\r') sb.Append(c);
			}
			typed = "";
			return sb.ToString();
		}

		/// <summary>A click on the bar moves the value to that point.</summary>
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue)
		{
			ControlName();
			if (!TakeClick(position)) return value;
			float at = (ToGroup(Input.guiMouse).y - position.y) / position.height;
			float v = topValue + at * (bottomValue - topValue) - size / 2;
			float lo = Math.Min(topValue, bottomValue), hi = Math.Max(topValue, bottomValue) - size;
			return Math.Max(lo, Math.Min(hi, v));
		}

		public static void BeginGroup(Rect position) { groups.Add(position); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { groups.Add(position); }

		public static void EndGroup()
		{
			if (groups.Count > 0) groups.RemoveAt(groups.Count - 1);
		}

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}

	public sealed class GUILayoutOption { }

	/// <summary>Layout calls place nothing; they only count the areas and groups left open.</summary>
	public static class GUILayout
	{
		static readonly GUILayoutOption option = new GUILayoutOption();
		static int open;

		/// <summary>After each OnGUI: the engine logs an error when its layout calls were unbalanced.</summary>
		internal static void EndOnGUI()
		{
			if (open != 0) Debug.LogError("GUI Error: You are pushing more GUIClips than you are popping. Make sure they are balanced.");
			open = 0;
		}

		public static void BeginArea(Rect screenRect) { open++; }
		public static void EndArea() { open--; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { open++; }
		public static void EndHorizontal() { open--; }
		public static void BeginVertical(params GUILayoutOption[] options) { open++; }
		public static void EndVertical() { open--; }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption Width(float width) { return option; }
		public static GUILayoutOption MinWidth(float minWidth) { return option; }
		public static GUILayoutOption ExpandWidth(bool expand) { return option; }
		public static GUILayoutOption ExpandHeight(bool expand) { return option; }
	}

	public static class GUIUtility
	{
		/// <summary>Nothing is drawn; hit tests are not turned.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}
}
