/*
 * Vector helpers: projecting onto a plane, limiting a length, and moving or turning toward a target
 * by at most a fixed step.
 */
using UnityEngine;

public class Util {

	/// <summary>
	/// v with its part along normal removed.
	/// </summary>
	public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal)
	{
		Vector3 n = normal.normalized;
		return v - Vector3.Dot(v, n) * n;
	}

	/// <summary>
	/// v shortened to maxLength if it is longer; its direction is kept.
	/// </summary>
	public static Vector3 Clamp(Vector3 v, float maxLength)
	{
		float length = v.magnitude;
		return length > maxLength ? v * (maxLength / length) : v;
	}

	/// <summary>
	/// Moves from toward to by at most step, e.g. (0, 10, 3) gives 3, and (0, 1, 3) gives 1.
	/// </summary>
	public static float ConstantLerp(float from, float to, float step)
	{
		return from + Mathf.Clamp(to - from, -step, step);
	}

	public static Vector3 ConstantLerp(Vector3 from, Vector3 to, float step)
	{
		Vector3 delta = to - from;
		float distance = delta.magnitude;
		return distance <= step ? to : from + delta * (step / distance);
	}

	/// <summary>
	/// Turns from toward to by at most step degrees.
	/// </summary>
	public static Quaternion ConstantSlerp(Quaternion from, Quaternion to, float step)
	{
		float angle = Quaternion.Angle(from, to);
		return angle <= step ? to : Quaternion.Slerp(from, to, step / angle);
	}

	/// <summary>
	/// Turns the direction of from toward to by at most step radians and moves its length by at
	/// most step. A zero vector has no direction to turn, so it just moves toward to; that is how a
	/// direction starting at zero still reaches its target.
	/// </summary>
	public static Vector3 ConstantSlerp(Vector3 from, Vector3 to, float step)
	{
		float fromLength = from.magnitude;
		float toLength = to.magnitude;
		if (fromLength < 0.0001f || toLength < 0.0001f)
		{
			return ConstantLerp(from, to, step);
		}
		Vector3 a = from / fromLength;
		Vector3 b = to / toLength;
		float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(a, b), -1, 1));
		Vector3 direction = b;
		if (angle > step)
		{
			// Opposite directions have no turning plane, so one across the vertical is used.
			Vector3 axis = Vector3.Cross(a, b);
			if (axis.sqrMagnitude < 0.000001f) axis = Vector3.Cross(a, Vector3.up);
			if (axis.sqrMagnitude < 0.000001f) axis = Vector3.Cross(a, Vector3.right);
			direction = Quaternion.AngleAxis(step * Mathf.Rad2Deg, axis) * a;
		}
		return direction * ConstantLerp(fromLength, toLength, step);
	}
}
