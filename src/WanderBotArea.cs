/*
 * Adds random wandering to BotArea: a timer picks a new horizontal direction every
 * randomChangeDelay seconds, and any bounce restarts that timer. Velocity keeps the rigidbody's
 * vertical speed so gravity still acts, and rotation faces the horizontal velocity.
 */
using UnityEngine;

public class WanderBotArea : BotArea {
    public float edgeSpeedFactor = 0.5f;
    public float edgeTurnFactor = 3.0f;
    public override void Start() {
        RandomVelocity();
        ResetWander();
        base.Start();
    }
	
	protected virtual void RandomVelocity() {
		Vector2 randomPick = Random.insideUnitCircle;
        desiredDirection = new Vector3(randomPick.x, 0, randomPick.y).normalized;
    }
    protected void ResetWander() {
        CancelInvoke("RandomVelocity");
        InvokeRepeating("RandomVelocity", randomChangeDelay, randomChangeDelay);
    }
    public override void ReflectDirection(Vector3 axis) {
        base.ReflectDirection(axis);
        ResetWander();
    }
    public override void UpdateVelocity() {
        rb.velocity = BotArea.Mix(Vector3.up, MoveTo(RobotPos()), rb.velocity);
    }
    public override void UpdateRotation() {
        Vector3 v = rb.velocity;
        v.y = 0;
        rb.angularVelocity = RotateTo(Quaternion.LookRotation(v, Vector3.up));
    }
}
