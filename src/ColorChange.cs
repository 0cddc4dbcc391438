/*
 * Shifts a colour in HSB space by delta and blends the original toward the result by lerp.
 */
using UnityEngine;

[System.Serializable]
public class ColorChange {
	public float lerp;
	public HSBColor delta = new HSBColor(0, 1, 1, 1);

	public Color AddTo (Color src) {
		HSBColor c = HSBColor.FromColor(src);
		float deltaH = delta.h;
		
		if (c.h > 1f/6 && c.h < 1f/3 || c.h > 1f/2 && c.h < 2f/3 || c.h > 5f/6 && c.h < 1) {
			deltaH = -deltaH;
		}
		
		// The shifted hue is kept inside its sixth of the wheel: h 0.25 stays within 1/6 to 1/3,
		// and a hue that is an exact multiple of 1/6 cannot move.
		float lowerRange = Mathf.Floor (c.h * 6) / 6;
		float upperRange = Mathf.Ceil (c.h * 6) / 6;
		
		c = HSBColor.Lerp(c, new HSBColor(Mathf.Repeat(Mathf.Clamp(c.h + deltaH / 360, lowerRange, upperRange),1f), Mathf.Clamp01(c.s * delta.s), Mathf.Clamp01(c.b * delta.b), Mathf.Clamp01(c.a * delta.a)), lerp);
		
		return HSBColor.ToColor(c);
	}
}
