/*
 * Ends the level once, whichever way it is toggled. It stops the player's trail, destroys every
 * NormBotScript object, puts the player under scripted motion with the clock paused and hands the
 * view to the watcher camera. After preWait it sets off seven explosions around a point and calls
 * LevelComplete after a further wait.
 */
using UnityEngine;
using System.Collections;

public class Level12Complete : ToggleableScript {
	public float preWait = 1.5f;
	public Transform explosionPoint1;
	public GameObject explosionPrefab;
	public Rangef waitBetweenExplosions = new Rangef(0.2f, 0.45f);
	public float radius = 10f;
	public float waitDuration = 5f;
	
	public Camera watcherCamera;
	
	private bool triggered = false;

	public override void OnToggleOn(int tag) {
		if (triggered) return;
		triggered = true;
		Debug.Log("End Trigger activated");
		StartCoroutine("Yay");
	}
	
	public override void OnToggleOff(int tag) {
		OnToggleOn(tag);
	}

	protected IEnumerator Yay() {
		// The point's position is read once, before the waits, so explosions center where it stood
		// when the ending was triggered.
		Vector3 location = explosionPoint1.position;
	
		SingletonScript<PlayerController>.i.TrailVeryOff();
	
		foreach(NormBotScript norm in (NormBotScript[]) Object.FindObjectsOfType(typeof(NormBotScript))) {
			Destroy(norm.gameObject);
		}
		
		SingletonScript<PlayerController>.i.scriptedMotion = true;
		SingletonScript<GameManager>.i.clockPaused = true;
		SingletonScript<CameraController>.i.YieldToWatcher(watcherCamera, 10f);
		
		yield return new WaitForSeconds(preWait);
		
		StartCoroutine("StartExplosionSet", location);
		
		// The explosion set runs alongside this coroutine. This wait plus waitDuration alone
		// decides when the level completes.
		yield return new WaitForSeconds(waitBetweenExplosions.random);
		
		yield return new WaitForSeconds(waitDuration);
		
		SingletonScript<LevelCompleteManager>.i.LevelComplete();
	}
	
	protected IEnumerator StartExplosionSet(Vector3 location) {
		for (int i=0; i<7; i++) {
			Vector3 pos = location + Random.insideUnitSphere * radius;
			Debug.Log("Explo at: " + pos);
			Instantiate(explosionPrefab, pos, Quaternion.identity);
	
			yield return new WaitForSeconds(waitBetweenExplosions.random / 2f);
		}
	}
	
	
	public void Start() {
		if (watcherCamera == null) {
			Debug.LogWarning("The level 12 completion camera has not been assigned in " + gameObject.name);
		} else {
			// The watcher camera is kept off until the ending uses it.
			watcherCamera.gameObject.active = false;
			watcherCamera.gameObject.camera.enabled = false;
		}
	}
}
