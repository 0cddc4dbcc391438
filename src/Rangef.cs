/*
 * Serializable float range with width, random pick, clamping and interpolation between min and
 * max.
 */
using UnityEngine;

[System.Serializable]
public class Rangef {
	public float min;
	public float max;
		
	public Rangef()
	{
		this.min = 0;
		this.max = 1;
	}

	public Rangef(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
		
	/// <summary>
	/// Negative when max is below min.
	/// </summary>
	public float Range { get { return this.max - this.min; } }
	
	public float random { get { return Random.Range(this.min, this.max); } }
	
	public float Clamp(float value)
	{
		return Mathf.Clamp(value, this.min, this.max);
	}
	
	public float Lerp(float value)
	{
		// E.g. on 2..6, a value of 0.5 gives 4.
		return Mathf.Lerp(this.min, this.max, value);
	}
}
