/*
 * Tracks progress alpha from 0 at A to 1 at B, and switchDirection true runs it backward. Each
 * physics step, UpdateAlpha advances alpha by the timestep over GetDuration, clamps it, and hands
 * any overshoot to DiffOver or DiffUnder so subclasses can handle the ends. The block is then
 * steered to currentPosition and, with useRotation, to currentRotation. The base pose is the
 * body's own, so on its own it stays put.
 */
using UnityEngine;

public class MovingPlatform : MovingBlock
{
    public Interpolate interpolationType = Interpolate.Hermite;
    public bool useRotation;
    public float duration = 3;

    protected bool switchDirection;
    protected float alpha;

    protected override void Stop()
    {
        base.Stop();

        // After velocities are zeroed, snaps the body exactly onto the interpolated pose.
        rb.position = currentPosition;
        if (useRotation)
        {
            rb.rotation = currentRotation;
        }
    }

    protected float tValue
    {
        get
        {
            switch (interpolationType)
            {
                case Interpolate.Lerp:
                    return alpha;
                case Interpolate.Hermite:
                    return Mathfx.Hermite(0f, 1f, alpha);
                case Interpolate.Sinerp:
                    return Mathfx.Sinerp(0f, 1f, alpha);
                case Interpolate.Coserp:
                    return Mathfx.Coserp(0f, 1f, alpha);
                case Interpolate.Berp:
                    return Mathfx.Berp(0f, 1f, alpha) * .9f;
                default:
                    return 0.0f;
            }
        }
    }

    protected virtual void DiffOver(float diff)
    {

    }
    protected virtual void DiffUnder(float diff)
    {

    }

    protected virtual Vector3 currentPosition
    {
        get { return rb.position; }
    }

    protected virtual Quaternion currentRotation
    {
        get { return rb.rotation; }
    }


    protected virtual float GetDuration()
    {
        return duration;
    }

    protected virtual void UpdateAlpha()
    {
        // For example, duration 3 and a 0.02 s step add about 0.0067 per step, so a leg takes
        // about 150 steps.
        float temp = alpha + (Time.fixedDeltaTime / GetDuration()) * ((switchDirection) ? -1 : 1);
        alpha = Mathf.Clamp01(temp);

        // Positive past 1 and negative below 0.
        float diff = temp - alpha;

        if (diff > 0)
        {
            DiffOver(diff);
        }
        else if (diff < 0)
        {
            DiffUnder(diff);
        }
    }

    protected virtual void FixedUpdate()
    {
        UpdateAlpha();

        // position
        MoveTo(currentPosition);
        if (useRotation)
        {
            RotateTo(currentRotation);
        }
    }


    public enum Interpolate
    {
        Lerp, Hermite, Sinerp, Coserp, Berp
    }

}
