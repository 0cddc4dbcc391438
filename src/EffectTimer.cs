/*
 * Counts time from the first Update. Once that time passes a Timing's time, it switches on that
 * timing's emitter and renderer and marks the timing done by setting its time to -1. Conclude
 * destroys the objects of timings still pending.
 */
using UnityEngine;

public class EffectTimer : Script {
	float time = 0;
	public Timing[] timings;
	[System.Serializable]
	public class Timing {
		public float time;
		public ParticleEmitter emitter;
		public Renderer renderer;
	}
	void Update () {
		time += Time.deltaTime;
		foreach (Timing t in timings) {
			if (t.time != -1f && time > t.time) {
				t.time = -1;
				if (t.emitter) t.emitter.emit = true;
				if (t.renderer) t.renderer.enabled = true;
			}
		}
	}
	void Conclude () {
		foreach (Timing t in timings) 
			if (t.time != -1f && time <= t.time) {
				if (t.emitter) Destroy(t.emitter.gameObject);
				if (t.renderer && t.renderer.gameObject) Destroy(t.renderer.gameObject);
			}
	}
}
