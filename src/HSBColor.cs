/*
 * A colour as hue, saturation, brightness and alpha, each 0..1, converted to and from Color.
 */
using UnityEngine;

[System.Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float range = max - min;
		float hue = 0;
		// Greys have no hue; 0 stands in.
		if (range > 0)
		{
			if (max == color.r) hue = (color.g - color.b) / range;
			else if (max == color.g) hue = 2 + (color.b - color.r) / range;
			else hue = 4 + (color.r - color.g) / range;
			hue = Mathf.Repeat(hue / 6, 1);
		}
		return new HSBColor(hue, max > 0 ? range / max : 0, max, color.a);
	}

	public static Color ToColor(HSBColor hsb)
	{
		float brightness = hsb.b;
		float chroma = brightness * hsb.s;
		float sector = Mathf.Repeat(hsb.h, 1) * 6;
		// Distance of the middle channel from the low one, rising and falling across the sectors.
		float middle = chroma * (1 - Mathf.Abs(Mathf.Repeat(sector, 2) - 1));
		float low = brightness - chroma;
		float r = low, g = low, b = low;
		switch ((int)sector)
		{
			case 0: r += chroma; g += middle; break;
			case 1: r += middle; g += chroma; break;
			case 2: g += chroma; b += middle; break;
			case 3: g += middle; b += chroma; break;
			case 4: r += middle; b += chroma; break;
			default: r += chroma; b += middle; break;
		}
		return new Color(r, g, b, hsb.a);
	}

	/// <summary>
	/// Blends each part; the hue goes the short way round the colour wheel, e.g. 0.9 to 0.1 passes
	/// through 0. A grey end takes the other end's hue, so only the saturation changes.
	/// </summary>
	public static HSBColor Lerp(HSBColor from, HSBColor to, float t)
	{
		t = Mathf.Clamp01(t);
		if (from.s == 0) from.h = to.h;
		if (to.s == 0) to.h = from.h;
		float hueStep = Mathf.Repeat(to.h - from.h + 0.5f, 1) - 0.5f;
		return new HSBColor(
			Mathf.Repeat(from.h + hueStep * t, 1),
			from.s + (to.s - from.s) * t,
			from.b + (to.b - from.b) * t,
			from.a + (to.a - from.a) * t);
	}
}
