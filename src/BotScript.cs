/*
 * Tracks a bot's hit points and short disabled spells, and reacts to collisions. A sweep through
 * TailSwept or a stomp disables the bot. EnableRobot restores it after disableTime while hp
 * remains; once hp runs out, the bot explodes and is destroyed.
 */
using UnityEngine;

public class BotScript : Script {
    public bool hasBeenDamaged = false;
    public GameObject hitEffect;
    public AudioClip hitSound;
    public BotArea botArea;
    private bool _alive = true;
    public bool alive { get {
        // Also false while time is stopped, though TailSwept checks only _alive.
        return _alive && !GameManager.i.timeStopped;
    }}
	
    public float disableTime = 2f;
    public int hp = 3;
    public void TailSwept() {
        if (_alive) DisableRobot();
    }
	
    protected virtual void DisableRobot() {
        _alive = false;
        hp -= 1;
        if (hp > 0) {
            hasBeenDamaged = true;
            if (hitEffect) {
                GameObject hitFX = Instantiate(hitEffect, transform.position, Quaternion.identity) as GameObject;
                hitFX.transform.parent = transform;
            }
            if (hitSound) {
                AudioSource.PlayClipAtPoint(hitSound, transform.position);
            }
            Invoke("EnableRobot", disableTime);
        } else {
            GetComponent<Hittable>().Explode();
            Destroy(gameObject);
        }
    }
	
    protected void EnableRobot() {
        _alive = true;
    }
	
	public const float knockback = 1.8f;
	
	public void OnCollisionEnter(Collision collision) {
		// Every collision bounces the area's directions, not only collisions with the player.
		botArea.ReflectDirection(collision.contacts[0].normal);
		Collider hit = collision.collider;
		if (hit.tag == "Player" && alive) {
			float maxUp = 0;
			foreach (ContactPoint contact in collision.contacts) {
				// A contact scoring 0.7 or more, a normal within about 46 degrees of straight
				// down, counts as the player landing on top.
				float up = -Vector3.Dot(contact.normal, Vector3.up);
				maxUp = Mathf.Max(maxUp, up);
				Debug.DrawRay(contact.point, contact.normal, Color.green);
			}
			if (!GameManager.i.invincible) {
				if (maxUp < 0.7f) {
					PlayerController.i.Knockback(transform.position, knockback);
				} else {
					// With hp at 0, DisableRobot's decrement leads to its destroy branch.
					hp = 0;
					DisableRobot();
				}
			}
		}
	}
}
