/*
 * Shake calls add to a magnitude vector and enable the component. LaterUpdate decays the
 * magnitude, caps its length at 3 and rotates the transform by smoothed noise scaled by magnitude
 * and angularRange. It disables itself once the shake fades.
 */
using UnityEngine;

public class CameraShake : SingletonScript<CameraShake>
{
	private Transform t;
	private Vector3 magnitude = Vector3.zero;
	private float quellRate = 5f;
	public float noiseSpeed = 5f;
	public Vector3 angularRange = new Vector3(5f, 5f, 5f);
	
	// Use this for initialization
	void Start ()
	{
		t = transform;
	}

	public void Shake (float amount)
	{
		// Negative amounts count as zero.
		magnitude += Vector3.one * Mathf.Max(amount, 0f);
		enabled = true;
	}
	
	public void Shake (Vector3 focusDirection, float amount)
	{
		// x and y are swapped before normalizing, so the direction's x part scales rotation about
		// y, and the reverse.
		focusDirection = new Vector3(focusDirection.y, focusDirection.x, focusDirection.z);
		magnitude += focusDirection.normalized * Mathf.Max(amount, 0f);
		enabled = true;
	}
	
	public void LaterUpdate()
	{	
		// Slowly reduce magnitude
		magnitude = Vector3.Lerp(magnitude, Vector3.zero, Time.deltaTime * quellRate);
		
		// Stop shake once it's negligable
		float m = magnitude.magnitude;
		if (m < 0.003f)
		{
			magnitude = Vector3.zero;
			enabled = false;
			return;
		}

		if (m > 3f)
		{ magnitude *= 3f / m; }

		// Calculate the rotation
		Vector3 rotation = Vector3.Scale(2f * SmoothRandom.GetVector3(noiseSpeed) - Vector3.one, magnitude);
		Vector3 delta = Vector3.Scale(rotation, angularRange);
		t.Rotate(delta);
	}
}
