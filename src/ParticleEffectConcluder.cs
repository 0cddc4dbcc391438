/*
 * Conclude waits one frame, then time more seconds if positive, and then stops this object's
 * particle emitter.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Effect Concluders/Particle Effect")]
public class ParticleEffectConcluder : MonoBehaviour {
	public float time;
	public IEnumerator Conclude() {
		yield return 0;
		if (time > 0) {
			yield return new WaitForSeconds(time);
		}
		particleEmitter.emit = false;
	}
}
