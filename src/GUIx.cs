/*
 * GUI controls drawn with a drop shadow: the control is drawn once darkened and offset down and
 * to the right, then in place.
 */
using UnityEngine;

public class GUIx {

	// Shadow offset in GUI units, and its darkness.
	static float offset = 2;
	static Color shadow = new Color(0, 0, 0, 0.5f);

	public static void LabelShadow(Rect r, string text, string style)
	{
		DrawShadow(r, text, style);
		GUI.Label(r, text, style);
	}

	public static bool ButtonShadow(Rect r, string text, string style)
	{
		DrawShadow(r, text, style);
		return GUI.Button(r, text, style);
	}

	public static bool ToggleShadow(Rect r, bool value, string text, string style)
	{
		DrawShadow(r, text, style);
		return GUI.Toggle(r, value, text, style);
	}

	static void DrawShadow(Rect r, string text, string style)
	{
		// The shadow is a plain label in the control's style, so it takes no clicks; it keeps the
		// current fade (GUI.color's alpha).
		Color color = GUI.color;
		GUI.color = new Color(shadow.r, shadow.g, shadow.b, shadow.a * color.a);
		GUI.Label(new Rect(r.x + offset, r.y + offset, r.width, r.height), text, style);
		GUI.color = color;
	}
}
