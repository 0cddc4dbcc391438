/*
 * Colour blending through hue rather than straight through RGB.
 */
using UnityEngine;

public class Colorx {

	/// <summary>
	/// Blends a to b around the colour wheel, so red to green passes yellow, not a muddy brown.
	/// </summary>
	public static Color Slerp(Color a, Color b, float t)
	{
		return HSBColor.ToColor(HSBColor.Lerp(HSBColor.FromColor(a), HSBColor.FromColor(b), t));
	}
}
