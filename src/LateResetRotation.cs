/*
 * Restores the starting world rotation in LateUpdate each frame, after all Update calls.
 */
using UnityEngine;

public class LateResetRotation : Script
{
	protected Quaternion rotation;
	protected void Start()
	{
		rotation = transform.rotation;
	}
	protected void LateUpdate()
	{
		transform.rotation = rotation;
	}
}
