// Stands in for the engine's standard assets (smooth random values), written from the game's calls.
using UnityEngine;

/// <summary>
/// Random values that drift smoothly over time, from Perlin noise.
/// </summary>
public class SmoothRandom
{
	/// <summary>
	/// A vector whose axes wander smoothly in about 0..1, faster for a larger speed.
	/// </summary>
	public static Vector3 GetVector3(float speed)
	{
		float time = Time.time * speed;
		// Each axis reads its own row of the noise; the rows are off the whole numbers, where the
		// noise is always 0.
		return new Vector3(Axis(time, 0.31f), Axis(time, 7.57f), Axis(time, 19.83f));
	}

	static float Axis(float time, float row)
	{
		return Mathf.Clamp01(0.5f + 0.5f * Perlin.Noise(time, row));
	}
}
