// Stand-in for the Unity engine's immediate GUI: each call draws one line of the text screen.
using System;

namespace UnityEngine {
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Texture : Object {}
	public class Texture2D : Texture {}

	public class GUIContent {
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	// Text is measured at a fixed width a character.
	public class GUIStyle {
		public Vector2 CalcSize(GUIContent content) { return new Vector2(content.text.Length * 10, 20); }
	}

	public class GUISkin : Object {
		public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
	}

	public class GUILayoutOption {}

	public static class GUI {
		public static GUISkin skin;
		public static void Label(Rect position, string text) { Engine.Draw(text); }
		/// <summary>
		/// Unlike Unity, the rectangle is ignored: a tap finds a button by its text, and of buttons
		/// sharing a text only the first one drawn answers it.
		/// </summary>
		public static bool Button(Rect position, string text) { return Engine.Tapped(text); }
		// The game's pictures are not drawn.
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {}
	}

	public static class GUILayout {
		public static void BeginArea(Rect screenRect) {}
		public static void EndArea() {}
		public static void BeginVertical() {}
		public static void EndVertical() {}
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { Engine.Draw(text); }
		public static void Box(string text, params GUILayoutOption[] options) { Engine.Draw(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return Engine.Tapped(text); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
			return Engine.Slider(value, leftValue, rightValue);
		}
	}
}
