/*
 * Follows a path whose first point is the platform's start pose and whose remaining points are the
 * waypoints; leg i runs from point i to the next, and the last leg returns to the start. Overshoot
 * at the end of a leg carries into the adjacent leg, so motion stays smooth. Without loop, it
 * halts at the last waypoint going forward or at the start going back.
 */
using UnityEngine;

public class WaypointPlatform : MovingPlatform
{
    public Transform[] waypoints;
    protected Vector3[] positions;
    protected Quaternion[] rotations;
    protected int waypointIndex;
    protected Vector3 APos;
    protected Vector3 BPos;
    protected Quaternion ARot;
    protected Quaternion BRot;
    public bool loop = true;

    protected virtual void Start()
    {
        int s = waypoints.Length + 1;
        positions = new Vector3[s];
        rotations = new Quaternion[s];

        positions[0] = transform.position;
        rotations[0] = transform.rotation;

        for (int i = 0; i < waypoints.Length; i++)
        {
            Transform t = waypoints[i];
            positions[i + 1] = t.position;
            rotations[i + 1] = t.rotation;
        }

        SetLeg(0);
    }


    protected override Vector3 currentPosition
    {
        get
        {
            return Vector3.Lerp(APos, BPos, tValue);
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
        if (!loop && waypointIndex == waypoints.Length - 1)
        {
            alpha = 1;
            Stop();
        }
        else
        {
            // SetLeg zeroes alpha, so the carry-over must be written after it.
            SetLeg(waypointIndex + 1);
            alpha = diff;
        }
    }
    protected override void DiffUnder(float diff)
    {
        if (!loop && waypointIndex == 0)
        {
            alpha = 0;
            Stop();
        }
        else
        {
            SetLeg(waypointIndex - 1);
            // diff is negative here, so -0.003 starts the previous leg at 0.997.
            alpha = 1 + diff;
        }
    }

    protected virtual void SetLeg(int index)
    {
        int len = waypoints.Length + 1;

        // Wraps by one path length, so with 3 waypoints -1 becomes 3 and 4 becomes 0.
        if (index < 0)
        {
            index = len + index;
        }
        else if (index >= len)
        {
            index = index - len;
        }

        waypointIndex = index;

        APos = positions[index];
        ARot = rotations[index];

        BPos = positions[(index + 1) % len];
        BRot = rotations[(index + 1) % len];

        alpha = 0;

    }
}
