/*
 * Bobs along bobVector and spins at rotation times the physics timestep.
 */
using UnityEngine;

public class BobbingSpinningPlatform : MovingPlatform
{

    public float bobFrequency = 0.5f;
    public Vector3 bobVector;
    public Vector3 rotation = Vector3.zero;
    private Vector3 initialPosition;

    protected void Start()
    {
        initialPosition = transform.position;
    }

    protected override void FixedUpdate()
    {

        rigidbody.angularVelocity = rotation * Time.fixedDeltaTime;

        // The period is 2π times bobFrequency, so the default 0.5 gives one bob about every 3.14
        // seconds.
        MoveTo(initialPosition + Mathf.Sin(Time.time / bobFrequency) * bobVector + bobVector * 0.5f);

        rb.WakeUp();
    }

}
