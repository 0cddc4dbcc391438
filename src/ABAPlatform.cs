/*
 * Carries the platform from A to B, waits delay seconds at B, then returns to A and stops there;
 * toggling off has no effect.
 */
using UnityEngine;

public class ABAPlatform : ABPlatform {

    public float delay;

    public override void OnToggleOff(int tag) {

    }

    protected override void ReachedA() {
        switchDirection = false;
        alpha = 0;
        Stop();
    }

    void ReachedB2() {
        switchDirection = true;
    }


    protected override void ReachedB() {
        if (delay == 0)
            ReachedB2();
        else
            Invoke("ReachedB2", delay);
    }

}
