/*
 * Lets queued bots fire one at a time, round robin, every fireDelay seconds. Adding the first bot
 * starts a repeating Fire timer and removing the last stops it; each tick moves the front bot to
 * the back and fires it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FiringSquadManager : SingletonScript<FiringSquadManager> {
	protected static float fireDelay = 1.5f;
	protected static float lastFire = -Mathf.Infinity;
	public static List<NormBotScript> fireQueue = new List<NormBotScript>();
	
	public static void AddToQueue(NormBotScript bot) {
		fireQueue.Add(bot);
		if (fireQueue.Count == 1) {
			i.InvokeRepeating("Fire", fireDelay, fireDelay);
		}
	}

	public static void RemoveFromQueue(NormBotScript bot) {
		fireQueue.Remove(bot);
		if (fireQueue.Count == 0 && i != null) {
			i.CancelInvoke("Fire");
		}
	}
	
	protected void Fire() {
		// skip fire if time is stopped
		if (GameManager.i.timeStopped) {
			return;
		}
		while (true) {
			if (fireQueue.Count == 0) {
				CancelInvoke("Fire");
				return;
			}
			NormBotScript bot = fireQueue[0];
			fireQueue.Remove(bot);
			// Destroyed bots compare as false and leave the queue without firing.
			if (!bot) {
				continue;
			}
			fireQueue.Add(bot);
			lastFire = Time.time;
			bot.Fire();
			break;
		}
	}
}
