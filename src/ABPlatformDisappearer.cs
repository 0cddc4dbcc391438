/*
 * Shuttles between the start pose A and the end transform's pose B like the plain A-to-B platform,
 * but hides the mesh renderer on reaching B and shows it again on reaching A. Both poses are
 * captured once in Start, and each end reflects the overshoot and flips direction.
 */
using UnityEngine;

public class ABPlatformDisappearer : MovingPlatform
{

    public Transform end;
    public Transform slerpAnchor;

    protected Vector3 APos;
    protected Vector3 BPos;
    protected Vector3 slerpPos;
    protected Quaternion ARot;
    protected Quaternion BRot;

    /// <summary>
    /// Must be assigned, because both end handlers dereference it.
    /// </summary>
    public MeshRenderer renderer;
    
    protected void Start()
    {
        Debug.Log("Start platform");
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
        Debug.Log("Stop platform");
        base.Stop();

        // After the base zeroes velocity and disables the component, snaps the body onto the exact
        // interpolated pose.
        rb.position = currentPosition;
        if (useRotation)
        {
            rb.rotation = currentRotation;
        }
    }

    protected virtual void ReachedA()
    {
        switchDirection = false;
        renderer.enabled = true;
    }
    protected virtual void ReachedB()
    {
        switchDirection = true;
        renderer.enabled = false;
    }

    protected override Vector3 currentPosition
    {
        get
        {
            if (slerpAnchor)
            {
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
        // Mirrors the overshoot back below 1, so temp 1.02 becomes 0.98, before the mesh is
        // hidden.
        alpha -= diff;
        ReachedB();
    }
    protected override void DiffUnder(float diff)
    {
        alpha -= diff;
        ReachedA();
    }
}
