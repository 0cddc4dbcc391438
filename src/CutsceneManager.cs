/*
 * Plays a cutscene object's animation and, for its length, hands the camera and audio listener to
 * that object, blocks input and pauses the game clock. EndCutscene runs from the timed invoke or
 * from a key press in Update. It restores the camera controller's camera and listener, unblocks
 * input and resumes the clock.
 */
using UnityEngine;

public class CutsceneManager : SingletonScript<CutsceneManager> {
	
	private Transform target;
	private bool playing = false;
	public bool blockClickToSkip = false;
	
	public CutsceneManager () {}
	
	public bool isPlaying () {
		return playing;
	}
	
	
	public void StartAnimation(Transform trans) {
		target = trans;
		// The object's default clip length decides when EndCutscene fires.
		Animation anim = target.gameObject.animation;
		
		if(anim == null) {
			Debug.LogError("You were missing an animation on one of the cutscene items you put in there.");
			// Returning here leaves playing false, so input stays unblocked and the clock keeps
			// running.
			return;
		}
		
		anim.Play();
		
		Invoke("EndCutscene", anim.clip.length);
		
		if (target.gameObject.camera != null) {
			SingletonScript<CameraController>.i.camera.enabled = false;
			target.gameObject.camera.enabled = true;
		}
		
		AudioListener targetListener = target.gameObject.GetComponent<AudioListener>();
		if (targetListener != null) {
			targetListener.enabled = true;
		}
		
		AudioListener cameraListener = SingletonScript<CameraController>.i.gameObject.GetComponent<AudioListener>();
		if (cameraListener != null) {
			cameraListener.enabled = false;
		}
		
		playing = true;
		InputManager.blocked = true;
		SingletonScript<GameManager>.i.clockPaused = true;
	}

	// Update is called once per frame
	public void Update () {
		// Any key skips unless blocked; EndCutscene cancels the pending Invoke.
		if (Input.anyKeyDown && playing && !blockClickToSkip) EndCutscene();
	}
	
	/// <summary>
	/// Assumes StartAnimation set target; cancels the timed end, so a skipped cutscene's end
	/// cannot cut a later one short.
	/// </summary>
	public void EndCutscene() {
		// Returns early when no cutscene is playing, so a stray call changes no cameras, listeners
		// or input state.
		if (!playing) return;
		CancelInvoke("EndCutscene");
		playing = false;
		if (target.gameObject.camera != null) {
			target.gameObject.camera.enabled = false;
			// Reactivates the camera controller's object as well as its camera.
			SingletonScript<CameraController>.i.gameObject.active = true;
			SingletonScript<CameraController>.i.camera.enabled = true;
		}
		AudioListener targetListener = target.gameObject.GetComponent<AudioListener>();
		if (targetListener != null) {
			targetListener.enabled = false;
		}
		AudioListener cameraListener = SingletonScript<CameraController>.i.gameObject.GetComponent<AudioListener>();
		if (cameraListener != null) {
			cameraListener.enabled = true;
		}
		InputManager.blocked = false;
		SingletonScript<GameManager>.i.clockPaused = false;
	}
}
