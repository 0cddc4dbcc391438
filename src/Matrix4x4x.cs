/*
 * Matrices that scale or rotate about a pivot point instead of the origin, for GUI.matrix.
 */
using UnityEngine;

public class Matrix4x4x {

	public static Matrix4x4 ScaleAtOrigin(Vector3 pivot, Vector3 scale)
	{
		// Moves the pivot to the origin, scales, and moves it back, so the pivot stays put.
		return Matrix4x4.TRS(pivot, Quaternion.identity, Vector3.one)
			* Matrix4x4.Scale(scale)
			* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
	}

	public static Matrix4x4 RotateAtOrigin(Vector3 pivot, Vector3 euler)
	{
		return Matrix4x4.TRS(pivot, Quaternion.Euler(euler), Vector3.one)
			* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
	}
}
