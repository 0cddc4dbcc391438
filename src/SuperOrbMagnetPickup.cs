/*
 * Grants the orb magnet on collection, with no sound or orb count.
 */
using UnityEngine;

public class SuperOrbMagnetPickup : StarPickup {
	
	public override void GotIt() {
		SingletonScript<GameManager>.i.GetOrbMagnet();
		
		Destroy(gameObject);
	}
}
