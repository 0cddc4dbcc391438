/*
 * Eased interpolation between two floats. t is clamped to 0..1, so each curve starts exactly at
 * start and ends exactly at end.
 */
using UnityEngine;

public class Mathfx {

	/// <summary>
	/// Smooth start and end (3t² - 2t³).
	/// </summary>
	public static float Hermite(float start, float end, float t)
	{
		return Ease(start, end, HermiteCurve(t));
	}

	/// <summary>
	/// Fast start, smooth end (a quarter sine wave).
	/// </summary>
	public static float Sinerp(float start, float end, float t)
	{
		return Ease(start, end, SinerpCurve(t));
	}

	/// <summary>
	/// Smooth start, fast end (a quarter cosine wave).
	/// </summary>
	public static float Coserp(float start, float end, float t)
	{
		return Ease(start, end, 1 - Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
	}

	/// <summary>
	/// Springs past end and settles back on it, like a bounce.
	/// </summary>
	public static float Berp(float start, float end, float t)
	{
		return Ease(start, end, BerpCurve(t));
	}

	internal static float HermiteCurve(float t)
	{
		t = Mathf.Clamp01(t);
		return t * t * (3 - 2 * t);
	}

	internal static float SinerpCurve(float t)
	{
		return Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI * 0.5f);
	}

	internal static float BerpCurve(float t)
	{
		// A wave that dies away as t reaches 1: it overshoots 1 by about a quarter, dips back below,
		// and is exactly 1 at t = 1.
		t = Mathf.Clamp01(t);
		float left = 1 - t;
		return 1 - left * left * left * Mathf.Cos(t * Mathf.PI * 2.5f);
	}

	// Unclamped, so Berp's overshoot is kept.
	static float Ease(float start, float end, float curve)
	{
		return start + (end - start) * curve;
	}
}
