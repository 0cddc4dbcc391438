/*
 * Base for blocks driven by rigidbody velocity: Awake adds a rigidbody with infinite mass and
 * inertia when none exists, and MoveTo and RotateTo set velocities that reach a target in one
 * physics step. Toggling on enables the component; toggling off stops it.
 */
using UnityEngine;

public class MovingBlock : ToggleableScript
{
    protected Rigidbody rb;

    protected static Vector3 inf3 = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

    public override void OnToggleOn(int tag)
    {
        enabled = true;
    }

    public override void OnToggleOff(int tag)
    {
        Stop();
    }

    protected virtual void Stop()
    {
        enabled = false;

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    protected virtual void Awake()
    {
        if ((rb = GetComponent<Rigidbody>()) != null) return;

        gameObject.AddComponent(typeof(Rigidbody));
        rb = rigidbody;

        // Infinite inertia and mass keep collisions from pushing or spinning the block.
        rb.inertiaTensor = inf3;
        rb.inertiaTensorRotation = Quaternion.identity;
        rb.mass = float.PositiveInfinity;
        rb.useGravity = false;
        rb.centerOfMass = Vector3.zero;
    }

    protected void OnEnable()
    {
        // A zero-delay Invoke defers the tensor reset until after enabling.
        Invoke("FixTensor", 0);
    }

    protected void FixTensor()
    {
        rb.inertiaTensorRotation = Quaternion.identity;
        rb.inertiaTensor = MovingBlock.inf3;
        rb.angularVelocity = Vector3.zero;
    }

    protected void MoveTo(Vector3 pos)
    {
        rb.velocity = (pos - rb.position) / Time.fixedDeltaTime;
    }

    protected void RotateTo(Quaternion rot)
    {

        Vector3 q = (rot * Quaternion.Inverse(rb.rotation)).eulerAngles;

        q.x = q.x > 180 ? q.x - 360 : q.x;
        q.y = q.y > 180 ? q.y - 360 : q.y;
        q.z = q.z > 180 ? q.z - 360 : q.z;

        // Each angle is wrapped into -180..180, so 350 becomes -10, which with a 0.02 s step gives
        // about -8.73 rad/s.
        rb.angularVelocity = q * (Mathf.Deg2Rad / Time.fixedDeltaTime);
    }

}
