/*
 * Spins once about world up and bobs once along bobVector every duration seconds, which keeps the
 * two motions in step.
 */
using UnityEngine;

public class BobbingSpinningPlatformSync : MovingPlatform
{

    public Vector3 bobVector;
    private Vector3 initialPosition;

    protected void Start()
    {
        initialPosition = transform.position;
    }

    protected override void FixedUpdate()
    {

        rigidbody.angularVelocity = (2f * Mathf.PI) / duration * Vector3.up;

        MoveTo(initialPosition + Mathf.Sin((2f * Mathf.PI) * (Time.time / duration)) * bobVector);
    }

}
