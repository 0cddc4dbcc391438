/*
 * Plays the level ending once, when toggled while on the player's side of the height cutoff. It
 * clears bots, puts the player under scripted motion, pauses the clock, switches to the watcher
 * camera and runs an optional camera animation. After preWait it fires the hologram trigger and
 * starts three staggered explosion sets, destroying the dimensionator before the third. It then
 * shows a hologram message and completes the level once the message's duration plus padding has
 * passed.
 */
using UnityEngine;
using System.Collections;

public class Level8Complete : ToggleableScript {
	public float preWait = 1.5f;
	public Transform playerDestination;
	public Transform explosionPoint1;
	public Transform explosionPoint2;
	public Transform explosionPoint3;
	public GameObject explosionPrefab;
	public Rangef waitBetweenExplosions = new Rangef(0.2f, 0.45f);
	public float radius = 10f;
	
	public Animation cameraMotionAnimation;
	
	public HologramTriggeredFromButton hologramTrigger;
	public Camera watcherCamera;
	public HologramMessage message;
	public float messagePadding;
	public GameObject dimensionator;
	
	private bool triggered = false;

	public override void OnToggleOn(int tag) {
		if (triggered) return;
		// The trigger only fires when this object and the player are on the same side of y = 500;
		// otherwise it returns unmarked, so a later toggle can still fire it.
		float cutoff = 500f;
		if ((transform.position.y < cutoff) != (SingletonScript<PlayerController>.i.transform.position.y < cutoff)) {
			return;
		}
		triggered = true;
		Debug.Log("End Trigger activated");
		StartCoroutine("Yay");
	}
	
	/// <summary>
	/// Either toggle direction runs the same one-shot check.
	/// </summary>
	public override void OnToggleOff(int tag) {
		OnToggleOn(tag);
	}

	protected IEnumerator Yay() {
		SingletonScript<PlayerController>.i.TrailVeryOff();
		
		foreach(NormBotScript norm in (NormBotScript[]) Object.FindObjectsOfType(typeof(NormBotScript))) {
			Destroy(norm.gameObject);
		}
		
		SingletonScript<PlayerController>.i.scriptedMotion = true;
		SingletonScript<GameManager>.i.clockPaused = true;
		SingletonScript<CameraController>.i.YieldToWatcher(watcherCamera, 10f);
		
		if (cameraMotionAnimation) {
			// Forcing speed 1 and a non-negative time makes each state play forward from where it
			// stands.
			foreach(AnimationState state in cameraMotionAnimation) {
				state.speed = 1f;
				state.normalizedTime = Mathf.Max(0, state.normalizedTime);
			}
			cameraMotionAnimation.Play();
		}
		
		yield return new WaitForSeconds(preWait);
		
		if (hologramTrigger != null)
			hologramTrigger.OnToggleOn(0);
		
		StartCoroutine("StartExplosionSet", explosionPoint1);
		
		yield return new WaitForSeconds(waitBetweenExplosions.random);
		StartCoroutine("StartExplosionSet", explosionPoint2);
		
		yield return new WaitForSeconds(waitBetweenExplosions.random);
		Destroy(dimensionator);
		StartCoroutine("StartExplosionSet", explosionPoint3);
		
		
		yield return new WaitForSeconds(waitBetweenExplosions.random);
		Hologram.Interrupt();
		Hologram.Message(message);
		
		// Completion waits for the message to finish, plus messagePadding.
		yield return new WaitForSeconds(message.duration + messagePadding);
		SingletonScript<LevelCompleteManager>.i.LevelComplete();
	}
	
	
	protected IEnumerator StartExplosionSet(Transform t) {
		// The bound is drawn again on each check from 3 or 4, since integer Range excludes its
		// max. The loop always reaches i = 3 and stops there or at 4, so each set has 3 or 4
		// explosions.
		for (int i=0; i<Random.Range(3, 5); i++) {
			// t.position is read for each spawn, so explosions follow the point if it moves; they
			// also take its rotation.
			Vector3 pos = t.position + Random.insideUnitSphere * radius;
			Debug.Log("Explo at: " + pos);
			Instantiate(explosionPrefab, pos, t.rotation);
	
			yield return new WaitForSeconds(waitBetweenExplosions.random / 2f);
		}
	}
	
	
	public void Start() {
		if (watcherCamera == null) {
			Debug.LogWarning("The level 8 completion camera has not been assigned in " + gameObject.name);
		} else {
			watcherCamera.gameObject.active = false;
			watcherCamera.gameObject.camera.enabled = false;
		}
	}
}
