/*
 * Gives an object hit points that HitFor reduces; the first time hp reaches zero, Die runs Explode
 * at once or after explosionDelay. Explode spawns flung stars, an explosion prefab, a death sound
 * and camera shake. It then damages and pushes other hittables within explosionRange and destroys
 * the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object=UnityEngine.Object;
using Random=UnityEngine.Random;

public class Hittable : Script {
	public float hitForce;
	public float hp = 100;
	public float maxHp;
	bool dead;
	[HideInInspector]
	public Transform trans;
	public Transform targetPoint;
	public GameObject starPrefab;
	public GameObject explosionPrefab;
	public AudioCrumb deathSound;
	public AudioCrumb[] deathSounds;
	public int starCount = 5;
	public float outwardForce = 2f;
	public float upwardForce = 2f;
	public float spawnBounds = 1.3f;
	public float cameraShakeAmount = 0f;
	public GameObject explosionWarningSpark;
	public float explosionForce;
	public float explosionLift;
	public float explosionDamage;
	public float explosionRange;
	public float explosionDelay;
	public bool redFlash;
	public bool targetable = true;
	
	[HideInInspector]
	public static List<Hittable> hittables = new List<Hittable>();
	
	public virtual void Explode() {
		Vector3 p = transform.position;
		
		if (starPrefab) {
			for (int i = 0; i < starCount; i++) {
				// Horizontal spread is random within plus or minus outwardForce and the upward
				// part is fixed. Each star starts spawnBounds along that direction, raised a third
				// of a unit.
				Vector3 starVelocity = new Vector3(Random.Range(-outwardForce, outwardForce), upwardForce, Random.Range(-outwardForce, outwardForce));
				GameObject star = (GameObject)Instantiate(starPrefab, p + starVelocity.normalized * spawnBounds + Vector3.up/3, transform.rotation);
				star.rigidbody.isKinematic = false;
				star.rigidbody.velocity = starVelocity;
			}
		}
		
		if (cameraShakeAmount > 0) {
			SingletonScript<CameraShake>.i.Shake(cameraShakeAmount);
		}
		
		if (explosionPrefab) {
			Instantiate(explosionPrefab, p, transform.rotation);
		}
		
		// A random entry of deathSounds wins; deathSound plays only when that array is empty.
		if (deathSounds.Length > 0) {
			deathSounds[Random.Range(0, deathSounds.Length)].Play();
		}
		else if (deathSound != null) {
			deathSound.Play();
		}
		
		//explosive logic
		if (explosionRange != 0) {
			foreach (Collider c in Physics.OverlapSphere(p, explosionRange)) {
				Hittable h = c.GetComponent<Hittable>();
				// A hittable with several colliders in range is hit once per collider.
				if (h && h != this) {
					Vector3 diff = h.transform.position - p;
					float mag = diff.magnitude;
					// ratio is 1 at the centre and 0 at the edge, so damage and push fall off with
					// distance; e.g. range 10 at 5 units gives half.
					float ratio = Mathf.Max(mag/explosionRange, 0);
					// Its collider reaches the sphere but its position lies beyond range.
					if (ratio > 1) continue;
					ratio = 1 - ratio;
					// This can bring a neighbour to zero and chain its explosion.
					h.HitFor (explosionDamage*ratio);
					Rigidbody r = h.GetComponent<Rigidbody>();
					if (r) {
						// A hittable exactly at p has no direction and gets only the lift.
						r.velocity += diff.normalized * (ratio*explosionForce) + Vector3.up * (ratio*explosionLift);
					}
				}
			}
		}
		Destroy(gameObject);
	}
	
	protected void Start () {
		trans = transform;
		// The starting hp becomes the maximum, replacing any inspector value.
		maxHp = hp;
		if (!targetPoint) {
			if (renderer) {
				// Aim point is a child placed at the renderer's bounds centre as of Start.
				GameObject g = new GameObject("aimPoint");
				Transform t = g.transform;
				t.position = renderer.bounds.center;
				t.parent = trans;
				targetPoint = t;
			}
			else {
				targetPoint = trans;
			}
		}
	}
	
	protected  void OnEnable () {
		hittables.Add(this);
	}
	
	protected  void OnDisable () {
		hittables.Remove(this);
	}
	
	public void HitFor (float damage) {
		
		// Hit goes out before hp changes, carrying this hittable.
		SendMessage ("Hit", this, SendMessageOptions.DontRequireReceiver);
		
		if (redFlash && targetable) {
			GameObject g = new GameObject();
			g.transform.parent = transform;
			ShieldFlash s = g.AddComponent<ShieldFlash>();
			s.mat = new Material(Shader.Find("FX/RedFlash"));
			s.duration = 0.04f;
		}
		
		hp -= damage;
		
		// dead keeps hits after death from calling Die again.
		if (hp <= 0 && !dead) {
			Die (damage / maxHp);
		}
	}
	
	public void Die(float dmgTakenRatio) {
		if (dead) return;
		dead = true;
		if (explosionDelay == 0) {
			Explode();
		}
		else {
			if (explosionWarningSpark) {
				GameObject g = Instantiate(explosionWarningSpark, trans.position, trans.rotation) as GameObject;
				g.transform.parent = transform;
			}
			// Invoked by name, so a subclass override of Explode is the one that runs.
			Invoke("Explode", explosionDelay);
		}
	}
}
