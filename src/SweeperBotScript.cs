/*
 * Swings the broom back and forth about its local x axis by up to sweepAmount degrees while the
 * bot is alive.
 */
using UnityEngine;

public class SweeperBotScript : WheelBotScript {
    public Transform broom;
    public float sweepAmount = 40;
    public float sweepSpeed = 20;
	
    public override void LateUpdate() {
        base.LateUpdate();
		if (alive) {
			broom.localRotation = Quaternion.AngleAxis(
				sweepAmount * Mathf.Sin(Time.time * sweepSpeed),
				new Vector3(1, 0, 0)
			);
		}
    }
}
