/*
 * Floats with a sine bob and a slow wobble, sinks up to depressionMax while the player stands on
 * it, and tilts toward the player's side in proportion to how far it has sunk.
 */
using UnityEngine;

public class LavaBlock : MovingBlock
{
    public float rotationAmount = 10;
    public float rotationRate = 1;

    public float bobAmount = 1;
    public float bobRate = 1;

    public float depressionRate = 1;

    public float depressionMax = 1;

    public float tiltAmount = 1;
    Vector3 startPos;
    Quaternion startRot;

    protected Vector3 playerOffset = Vector3.zero;

    protected float depressionAmount;
    protected bool isDepressed;

    protected void Start()
    {
        startPos = transform.position;
        startRot = transform.rotation;
    }


    protected void FixedUpdate()
    {

        float time = Time.time;

        float depressionDestination = isDepressed ? 1f : 0f;

        float totalSpeed = depressionRate * Time.fixedDeltaTime;


        // depressionAmount moves between 0 and 1 at depressionRate per second.
        depressionAmount = Mathf.MoveTowards(depressionAmount, depressionDestination, (totalSpeed));

        float bob = Mathf.Sin(time * bobRate) * bobAmount;


        MoveTo(startPos + Vector3.down * (depressionAmount * depressionMax + bob));
        Vector3 axis = new Vector3(Mathf.Sin(time * rotationRate), 0, Mathf.Cos(time * rotationRate));
        // This is the cross product of up with the player's offset, a horizontal axis
        // perpendicular to that offset.
        Vector3 tiltAxis = new Vector3(playerOffset.z, 0, -playerOffset.x);

        RotateTo(Quaternion.Euler(rotationAmount * axis + tiltAxis * (tiltAmount * depressionAmount)) * startRot);

        // Cleared on each step; OnCollisionStay sets it again while the player stays in contact,
        // so the block rises once they leave.
        isDepressed = false;

    }

    protected void OnCollisionStay(Collision c)
    {
        PlayerController p = SingletonScript<PlayerController>.i;
        if (c.gameObject == p.gameObject)
        {
            isDepressed = true;
            playerOffset = p.transform.position - transform.position;
        }
    }

}
