/*
 * Serializable colour range that returns a random colour between min and max, through Colorx.Slerp
 * by default or a plain RGBA lerp.
 */
using UnityEngine;

[System.Serializable]
public class RangeColor {

	public Color min;
	public Color max;

	public enum InterpolationType
	{
		Linear,
		HSB
	};
	
	public InterpolationType interpolationType = InterpolationType.HSB;
	
	public RangeColor()
	{
		// The default range spans black to white.
		this.min = Color.black;
		this.max = Color.white;
	}

	public RangeColor(Color min, Color max)
	{
		this.min = min;
		this.max = max;
	}
	
	public Color random
	{
		get
		{
			switch(this.interpolationType)
			{
				case InterpolationType.HSB:	return Colorx.Slerp(this.min, this.max, Random.value);
				default:					return Color.Lerp(this.min, this.max, Random.value);
			}
		}
	}
}
