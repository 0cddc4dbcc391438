/*
 * Uses secondDuration for legs back toward A and duration for legs toward B.
 */
using UnityEngine;

public class ABPlatformAdjustable : ABPlatform
{
    public float secondDuration;

    protected override float GetDuration()
    {
        return switchDirection ? secondDuration : duration;
    }
}
