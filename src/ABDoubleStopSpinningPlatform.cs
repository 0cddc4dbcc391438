/*
 * Stops at each end like the double-stop platform while spinning at rotation times the physics
 * timestep.
 */
using UnityEngine;

public class ABDoubleStopSpinningPlatform : ABStopPlatform
{

    public Vector3 rotation = Vector3.zero;

    protected override void FixedUpdate()
    {
        // With useRotation set, the base step's RotateTo overwrites this spin.
        rigidbody.angularVelocity = rotation * Time.fixedDeltaTime;
        base.FixedUpdate();
    }

    public override void OnToggleOn(int tag)
    {
        enabled = true;
        switchDirection = false;
    }

    public override void OnToggleOff(int tag)
    {
        enabled = true;
        switchDirection = true;
    }
}
