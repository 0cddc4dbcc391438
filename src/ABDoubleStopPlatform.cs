/*
 * Stops at each end; toggling on sends it toward B and toggling off sends it back toward A.
 */
using UnityEngine;

public class ABDoubleStopPlatform : ABStopPlatform {
	
	public override void OnToggleOn(int tag) {
		enabled = true;
		switchDirection = false;
	}

	public override void OnToggleOff(int tag) {
		enabled = true;
		switchDirection = true;
	}
}
