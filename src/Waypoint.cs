/*
 * When the player enters the trigger, reports the respawn point and priority to LevelManager and
 * shows an object that was hidden at start.
 */
using UnityEngine;

public class Waypoint : Script {
	public RespawnPoint setRespawnPoint;
	public GameObject activateOnTrigger;
	public int priority = 1;
	
	public void Start() {
		if (activateOnTrigger) {
			activateOnTrigger.SetActiveRecursively(false);
		}
	}
	
	
	private void OnTriggerEnter(Collider c) {
		if(PlayerController.IsPlayer(c.gameObject)) {
			Set();
		}
	}
	
	private void Set() {
		SingletonScript<LevelManager>.i.EnteredWaypoint(setRespawnPoint, priority);
		
		if (activateOnTrigger) {
			activateOnTrigger.SetActiveRecursively(true);
		}
	}
}
