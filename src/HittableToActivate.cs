/*
 * Explodes like any hittable, then toggles its toggleables on once with toggleTag and
 * toggleInvert; state records that this happened.
 */
using UnityEngine;

public class HittableToActivate : Hittable {
	public ToggleableScript[] toggleables;
	public int toggleTag;
	public bool toggleInvert;
	public bool state;
	public override void Explode () {
		base.Explode ();
		if (!state) {
			ToggleableScript.ToggleOn(toggleables, toggleTag, toggleInvert);
			state = true;
		}
	}
}
