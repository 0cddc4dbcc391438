/*
 * An orb that bobs in place until the player comes within reach. It then flies to the player and
 * is collected on contact, playing a sound and reporting its value to StarManager. Subclasses
 * override GotIt to grant other rewards.
 */
using UnityEngine;

public class StarPickup : Script {
	public float suckDistance = 5f;
	public float suckSpeed = 0.5f;
	public float distanceSeized = 1.2f;
	public float delayTimeBeforeSuck = 1f;
	private static float distanceInstaCollected = 30f;
	private Transform target;
	
	private float spawnTime;
	public bool neverBecomeInactive = false;
	private bool captured = false;
	private Vector3 initialPosition;
	
	public AudioCrumb pickupSound;
	public bool disablePhysics = false;
	
	public int orbValue = 1;
	
	public Vector3 bobVector = Vector3.up;
	public float bobFrequency = 0.5f;

	protected void DisablePhysics() {
		Destroy(rigidbody);
		Destroy(collider);
	}
	
	public void Start () {
		if (disablePhysics) DisablePhysics();
		
		target = SingletonScript<PlayerController>.i.transform;
		
		spawnTime = Time.time;
		initialPosition = transform.position + bobVector * 0.5f;
	}
	
	
	
	public void FixedUpdate () {
		// For the first delayTimeBeforeSuck seconds the orb can't be caught, and its bob origin
		// follows wherever it is moved.
		if (Time.time - spawnTime < delayTimeBeforeSuck) {
			initialPosition = transform.position;
			return;
		}
		
		Vector3 playerPos = target.position;
		float distance = (playerPos - transform.position).magnitude;
		// A captured orb left more than 30 units behind is collected at once instead of chasing
		// the player.
		if (distance < distanceSeized || (captured && distance > distanceInstaCollected)) {
			GotIt();
		} else if (captured) {
			// The step is suckSpeed times at least 2 and grows beyond 30 units of distance: at 40
			// units it is suckSpeed * 3.
			transform.position = initialPosition = Util.ConstantLerp(
				transform.position, playerPos,
				suckSpeed * Mathf.Max(2f, (distance - 10f) / 10f)
			);
		} else {
			// GameManager's suckBonus widens the capture radius.
			float distanceForPlayer = suckDistance + SingletonScript<GameManager>.i.suckBonus;
			
			if (distance <= distanceForPlayer) {
				captured = true;
				if (rigidbody)
					rigidbody.isKinematic = true;
				if (collider)
					collider.isTrigger = true;
			}
			
			if (neverBecomeInactive) {
			} else {
				transform.position = initialPosition + Mathf.Sin(Time.realtimeSinceStartup / bobFrequency) * bobVector;
			}
		}
	}
	
	public virtual void GotIt() {
		pickupSound.Play();
		SingletonScript<StarManager>.i.Pickup(gameObject, orbValue);
		Destroy(gameObject);
	}
}
