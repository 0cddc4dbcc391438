/*
 * A star pickup that, when got, calls GameManager's GetInvinc and destroys itself.
 */
using UnityEngine;

public class InvincPickup : StarPickup {

	public override void GotIt () {
		SingletonScript<GameManager>.i.GetInvinc ();
		Destroy (gameObject);
	}
		
}
