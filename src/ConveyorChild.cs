/*
 * Each physics step drives the body along its right axis at the speed picked by the toggle tag,
 * and snaps it back to its start once it passes distance, or on every step when distance is 0. The
 * speeds, distance and enabled state are copied from the controller in Start.
 */
using UnityEngine;

public class ConveyorChild : MovingBlock
{

    public float[] velocities;

    public float distance;

    protected int velocityTag;

    public float velocity
    {
        get
        {
            return velocities[velocityTag];

        }
    }

    protected Vector3 startPos;

    public ConveyorController controller;

    public override void OnToggleOn(int tag)
    {
        base.OnToggleOn(tag);
        velocityTag = tag;
    }

    protected void Start()
    {
        startPos = rb.position;
        velocities = controller.velocities;
        distance = controller.distance;
        enabled = controller.enabled;
    }

    protected void FixedUpdate()
    {
        rb.WakeUp();
        rb.velocity = transform.right * velocity;



        if (distance == 0 || (startPos - rb.position).magnitude > distance)
        {
            rb.position = startPos;
        }
    }


}
