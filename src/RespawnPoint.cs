using UnityEngine;

public class RespawnPoint : Script
{
	public Camera watcherCamera;
	
	bool respawnInAltDimension;

	public void Start()
	{
		// Points above y 500 count as lying in the alt dimension.
		respawnInAltDimension = transform.position.y > 500f; // Awful hack but decorative
		if(watcherCamera == null) return;
		
		watcherCamera.gameObject.active = false;
		watcherCamera.gameObject.camera.enabled = false;
	}

	public void Spawn()
	{
		// Trails are turned off first so they do not stretch across the jump to the new position.
		SingletonScript<PlayerController>.i.TrailVeryOff(); // Avoid trails on relocation
		
		// Switch to the dimension this point lies in
		if(respawnInAltDimension != SingletonScript<LevelManager>.i.isInAltDimension())
			SingletonScript<LevelManager>.i.SwapDimensionsWithoutEffect();

		// Move player
		SingletonScript<PlayerController>.i.transform.position = transform.position;
		SingletonScript<PlayerController>.i.transform.rotation = transform.rotation;
		// Matching the camera's input rotation keeps it from snapping back to the old heading.
		SingletonScript<CameraController>.i.inputRotation = transform.rotation;
		SingletonScript<PlayerController>.i.rigidbody.velocity = Vector3.zero;
		
		// Watch
		if(watcherCamera)
			SingletonScript<CameraController>.i.YieldToWatcher(watcherCamera, 2f);
	}
	
	private Quaternion MakeUpright(Quaternion rot)
	{
		// Get direction to which we're oriented
		Vector3 up = rot * Vector3.up;
		
		// If we're entirely opposed or entirely aligned, exit
		float dotProduct = Mathf.Clamp(Vector3.Dot(up, Vector3.up), -1, 1);
		// Upside down: the rotation is applied twice.
		if(dotProduct == -1) return rot * rot;
		if(dotProduct == 1) return rot;

		// Else use quaternion math to rotate us upright
		float w = Mathf.Sqrt(dotProduct * .5f + .5f);
		Vector3 axis = Vector3.Cross(up, Vector3.up);
		// Scales the cross axis so that x² + y² + z² + w² = 1.
		Vector3 xyz = axis * Mathf.Sqrt((1f - (w * w)) / axis.sqrMagnitude);
		return new Quaternion(xyz.x, xyz.y, xyz.z, w) * rot;
	}
	
	private void OnDrawGizmos()
	{ Gizmos.DrawIcon(transform.position, "respawn.png"); }
}
