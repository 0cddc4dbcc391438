/*
 * Collapses when toggled on: shakes in place for shakeTime, falls under gravity for fallTime, then
 * glides back to its starting pose over recoverTime with gravity off and disables itself. The
 * current phase comes from the time since the toggle; toggling off does nothing.
 */
using UnityEngine;

public class CollapsingBlock : MovingBlock
{
    public AudioCrumb shakingSound;
    public float shakeTime = 2;
    public float fallTime = 2;
    public float recoverTime = 1;

	
	
    float shakeAmplitude = 0.5f; //changes the strength of shaking

    protected float startTime;
    protected Quaternion rotation;
    protected Vector3 position;
	
    Vector3 fallenPosition = Vector3.zero;

    public override void OnToggleOn(int tag)
    {
        startTime = Time.time;
		if(shakingSound != null) {
			shakingSound.Play();
		}
        base.OnToggleOn(tag);
    }

    public override void OnToggleOff(int tag)
    {
    }

    protected void Start()
    {
        position = transform.position;
        rotation = transform.rotation;
    }

    protected virtual void FixedUpdate()
    {

        rb.WakeUp();

        float delta = Time.time - startTime;

        if (delta > shakeTime + fallTime)
        {

            //record the location it fell to
            if (fallenPosition == Vector3.zero)
            {
                // A zero value marks a fallen position that has not been recorded yet.
                fallenPosition = transform.position;
            }

            //interploate between fallen position and original position
            transform.position = Vector3.Lerp(fallenPosition, position, (delta - (shakeTime + fallTime)) / recoverTime);
            transform.rotation = rotation;

            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            // Gravity is turned off and velocities zeroed so that the lerp alone places the block.
            rb.useGravity = false;

            if (delta > shakeTime + fallTime + recoverTime)
            {
                enabled = false;
            }
        }

        else if (delta > shakeTime && !rb.useGravity)
            rb.useGravity = true; //if it's ready to fall, enable gravity


        else if (delta <= shakeTime)
        {
            float time = (delta) / shakeTime;
            // With the defaults 0.5 and 2 this is 3π radians, so the horizontal shake axis turns
            // one and a half times during the shake.
            float axisSweep = shakeAmplitude * 3 * shakeTime * Mathf.PI;
            float totalShake = time * axisSweep;
            Vector3 shakeAxis = new Vector3(Mathf.Sin(totalShake), 0, Mathf.Cos(totalShake));

            // The tilt grows linearly from 0 to 10 degrees around the turning axis.
            RotateTo(rotation * Quaternion.AngleAxis(time * 10, shakeAxis));
        }


    }

}
