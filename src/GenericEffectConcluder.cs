/*
 * Conclude stops every particle emitter on this object and its children, including inactive ones.
 */
using UnityEngine;

public class GenericEffectConcluder : MonoBehaviour {
	void Conclude()
	{
		Component[] emitters = GetComponentsInChildren(typeof(ParticleEmitter), true);
		foreach (ParticleEmitter e in emitters) {
			e.emit = false;
		}
	}
}
