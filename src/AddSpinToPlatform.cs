/*
 * Sets the rigidbody's angular velocity each physics step to rotation times the timestep.
 */
using UnityEngine;

public class AddSpinToPlatform : Script {

    public Vector3 rotation = Vector3.zero;

    protected void FixedUpdate()
    {
        rigidbody.angularVelocity = rotation * Time.fixedDeltaTime;
    }

}
