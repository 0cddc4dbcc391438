/*
 * Starts disabled and, while idle, accepts only the next tag in order; tag n plays leg n - 1 once
 * and halts at its end. Toggling off does nothing.
 */
using UnityEngine;

public class WaypointFanPlatform : WaypointPlatform
{

    private int currentTag;

    protected override void Start()
    {
        base.Start();
        enabled = false;
    }

    public override void OnToggleOn(int tag)
    {
        if (enabled || tag != currentTag + 1) return;
        currentTag = tag;
        SetLeg(tag - 1);
        base.OnToggleOn(tag);
    }


    public override void OnToggleOff(int tag)
    {

    }

    protected override void DiffOver(float diff)
    {
        Debug.Log("DiffOver");
        alpha = 1;
        Stop();
    }
}
