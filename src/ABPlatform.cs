/*
 * Moves between the start pose A and the end transform's pose B, either straight or along an arc
 * around slerpAnchor, flipping switchDirection at each end so it shuttles back and forth.
 */
using UnityEngine;

public class ABPlatform : MovingPlatform
{

    public Transform end;
    public Transform slerpAnchor;

    protected Vector3 APos;
    protected Vector3 BPos;
    protected Vector3 slerpPos;
    protected Quaternion ARot;
    protected Quaternion BRot;

    protected void Start()
    {
        APos = transform.position;
        BPos = end.position;
        if (slerpAnchor)
        {
            slerpPos = slerpAnchor.position;
        }
        ARot = transform.rotation;
        BRot = end.rotation;
    }

    protected override void Stop()
    {
        base.Stop();

        rb.position = currentPosition;
        if (useRotation)
        {
            rb.rotation = currentRotation;
        }
    }

    protected virtual void ReachedA()
    {
        switchDirection = false;
    }
    protected virtual void ReachedB()
    {
        switchDirection = true;
    }

    protected override Vector3 currentPosition
    {
        get
        {
            if (slerpAnchor)
            {
                // Slerps the offsets from the anchor, so the path curves around it and the
                // distance to it blends between the two ends.
                return slerpPos + Vector3.Slerp(APos - slerpPos, BPos - slerpPos, tValue);
            }
            else
            {
                return Vector3.Lerp(APos, BPos, tValue);
            }
        }
    }

    protected override Quaternion currentRotation
    {
        get
        {
            return Quaternion.Slerp(ARot, BRot, tValue);
        }
    }


    protected override void DiffOver(float diff)
    {
        // Reflects the overshoot: alpha 0.98 plus a 0.05 step gives temp 1.03, clamped to 1 with
        // diff 0.03, leaving 0.97 as the platform heads back.
        alpha -= diff;
        ReachedB();
    }
    protected override void DiffUnder(float diff)
    {
        alpha -= diff;
        ReachedA();
    }
}
