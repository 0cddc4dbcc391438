/*
 * Static helpers for padding a Rect, finding its centre, and testing whether it fits or lies
 * inside another.
 */
using UnityEngine;

public class Rectx  {

	/// <summary>
	/// Pad the specified r, padX and padY.
	/// </summary>
	/// <param name='r'>
	/// R.
	/// </param>
	/// <param name='padX'>
	/// Pad x.
	/// </param>
	/// <param name='padY'>
	/// Pad y.
	/// </param>
	public static Rect Pad (Rect r, float padX, float padY)
	{
		// Grows the rectangle by the padding on every side; e.g. (0,0,10,4) padded by 1 and 2
		// becomes (-1,-2,12,8).
		return new Rect(r.x - padX, r.y - padY, r.width + padX*2, r.height + padY*2);
	}

	/// <summary>
	/// Gets the center.
	/// </summary>
	/// <returns>
	/// The center.
	/// </returns>
	/// <param name='r'>
	/// R.
	/// </param>
	public static Vector3 GetCenter (Rect r)
	{
		return new Vector3(r.x + 0.5f * r.width, r.y + 0.5f * r.height, 0);
	}

	public static bool WillFitIn (Rect r, Rect toFitIn)
	{
		// Compares sizes only and ignores position.
		return (r.width <= toFitIn.width && r.height <= toFitIn.height);
	}

	public static bool DoesContain (Rect r, Rect container)
	{
		// Edges that touch the container still count as contained.
		return r.xMin >= container.xMin &&
		       r.xMax <= container.xMax &&
		       r.yMin >= container.yMin &&
		       r.yMax <= container.yMax;
	}
}
