/*
 * Turns to face the player every frame, after Update-driven movement.
 */
using UnityEngine;

public class LookAtPlayer : Script {

	public LookAtPlayer() {
	}
	
	public void LateUpdate () {
		transform.LookAt(SingletonScript<PlayerController>.i.gameObject.transform);
	}
}
