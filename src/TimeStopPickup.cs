/*
 * Grants time stop on collection, with no sound or orb count.
 */
using UnityEngine;

public class TimeStopPickup : StarPickup {
	
	public override void GotIt() {
		SingletonScript<GameManager>.i.GetTimeStop();
		
		Destroy(gameObject);
	}
}
