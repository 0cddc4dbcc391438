/*
 * Runs the level ending the first time the player enters this trigger. It hides the arrow and
 * stars, clears bots and holograms, pauses the clock, puts the player in place under scripted
 * motion and switches to the watcher camera. After waitBeforeClose it closes the doors and, if
 * set, plays the minecart animation and sound with the player parented here. It completes the
 * level after waitBeforeAfterClose.
 */
using UnityEngine;
using System.Collections;

public class TriggerLevelComplete : Script {
	public Transform playerDestination;
	public AnimateDoor doorsClosinScript;
	public Animation minecartMovingAnimation;
	public AudioCrumb minecartSoundEffect;
	public float waitBeforeClose = 1.5f;
	public float waitBeforeAfterClose = 1.9f;
	
	public Camera watcherCamera;
	public GameObject arrow;
	public GameObject stars;
	
	private bool triggeredAlready = false;
	
	public void OnTriggerEnter(Collider c) {
		if (SingletonScript<PlayerController>.i.gameObject == c.gameObject && !triggeredAlready) {
			triggeredAlready = true;
			Debug.Log("Trigger activated");
			arrow.active = false;
			stars.active = false;
			StartCoroutine("Yay");
		}
	}
	
	
	protected IEnumerator Yay() {
		Debug.Log("transformin");
		SingletonScript<PlayerController>.i.TrailVeryOff();
		Hologram.Interrupt();
		
		foreach(NormBotScript norm in (NormBotScript[]) Object.FindObjectsOfType(typeof(NormBotScript))) {
			Destroy(norm.gameObject);
		}
		
		SingletonScript<PlayerController>.i.scriptedMotion = true;
		SingletonScript<GameManager>.i.clockPaused = true;

		Transform t = SingletonScript<PlayerController>.i.transform;
		if (playerDestination) {
			t.position = playerDestination.position;
			t.rotation = playerDestination.rotation;
		}
		
		// Zeroing velocity keeps the player from drifting on after being moved into place.
		SingletonScript<PlayerController>.i.rigidbody.velocity = Vector3.zero;
		SingletonScript<CameraController>.i.YieldToWatcher(watcherCamera, 10f);
		
		yield return new WaitForSeconds(waitBeforeClose);
		
		if (doorsClosinScript) {
			// The doors close through their toggle-off path.
			doorsClosinScript.OnToggleOff(0);
		}
		
		if (minecartMovingAnimation) {
			foreach(AnimationState state in minecartMovingAnimation) {
				state.speed = 1f;
				state.normalizedTime = Mathf.Max(0, state.normalizedTime);
			}
			// Parenting makes the player move with this object's transform for the rest of the
			// ending.
			SingletonScript<PlayerController>.i.transform.parent = transform;
			minecartMovingAnimation.Play();
			minecartSoundEffect.Play();
		}
		
		
		yield return new WaitForSeconds(waitBeforeAfterClose);
		
		
		
		SingletonScript<LevelCompleteManager>.i.LevelComplete();
	}
	
	public void Start() {
		if (watcherCamera == null) {
			Debug.LogWarning("The level complete camera has not been assigned in " + gameObject.name);
			// Returning here also skips the minecart setup below.
			return;
		} else {
			watcherCamera.gameObject.active = false;
			watcherCamera.gameObject.camera.enabled = false;
		}
		
		// Set up 
		if (minecartMovingAnimation) {
			// ClampForever holds the last frame once the animation ends, and time 0 starts each
			// state from the beginning.
			minecartMovingAnimation.wrapMode = WrapMode.ClampForever;
			foreach(AnimationState state in minecartMovingAnimation) {
				state.speed = 1f;
				state.normalizedTime = 0f;
			}
		}
	}
}
