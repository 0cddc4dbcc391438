/*
 * Spins each wheel in LateUpdate by the distance its point on the body travels along the bot's
 * forward axis.
 */
using UnityEngine;

public class WheelBotScript : BotScript {
    public Transform wheel1;
    public Transform wheel2;
    public float wheelRadius = 0.5f;
    public bool flipWheel1 = true;
    void RotateWheel(Transform wheel, Vector3 forward, float flip) {
        // At 1 unit/s, a 0.02 s frame and radius 0.5, the wheel turns 0.04 rad, about 2.3 degrees;
        // flip -1 reverses a mirrored wheel.
        float angle = flip * Time.deltaTime / wheelRadius;
        float speed = Vector3.Dot(rigidbody.GetPointVelocity(wheel.position), forward) * angle;
        wheel.localRotation *= Quaternion.AngleAxis(
            speed * Mathf.Rad2Deg, new Vector3(0, 0, 1)
        );
    }
	
    public virtual void LateUpdate() {
        Vector3 forward = transform.forward;
        RotateWheel(wheel1, forward, flipWheel1 ? -1f : 1f);
        RotateWheel(wheel2 ,forward, 1f);
    }
}
