/*
 * Mathfx's eased curves applied to Vector3s.
 */
using UnityEngine;

public class Vector3x {

	/// <summary>
	/// Each method scales the start-to-end offset by the curve's value at t, so a curve value of 0
	/// gives start, and 1 gives end.
	/// </summary>
	public static Vector3 Hermite(Vector3 start, Vector3 end, float t)
	{
		return start + (end - start) * Mathfx.HermiteCurve(t);
	}

	public static Vector3 Sinerp(Vector3 start, Vector3 end, float t)
	{
		return start + (end - start) * Mathfx.SinerpCurve(t);
	}

	public static Vector3 Berp(Vector3 start, Vector3 end, float t)
	{
		return start + (end - start) * Mathfx.BerpCurve(t);
	}
}
