/*
 * Halts at whichever end it reaches and pins alpha to 0 or 1; toggling off does nothing.
 */
using UnityEngine;

public class ABStopPlatform : ABPlatform {
	
	public override void OnToggleOff(int tag) {
		
	}
	
	
	protected override void ReachedA() {
		switchDirection = false;
		alpha = 0;
		Stop();
	}
	
	protected override void ReachedB() {
		switchDirection = true;
		alpha = 1;
		Stop();
	}
}
