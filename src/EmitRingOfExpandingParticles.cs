using UnityEngine;
using System.Collections;


public class EmitRingOfExpandingParticles : MonoBehaviour {
	public float initialDelay;
	public Vector3 worldVelocity;
	public Rangef amount = new Rangef(100f, 125f); // total number of ring particles to emit each ring update
	public Rangef magnitudeOfExpansion = new Rangef(1f, 1.1f); //The speed at which the particles travel along their direction
	public bool uniformMagnitude = true; //If each particle is emitted at the same magnitude
	public Rangef size = new Rangef(.4f, .7f); //Particle sizes
	public Rangef energy = new Rangef(.15f, .65f); //Particle lives
	public Color color = Color.white;
	public float ringSize = .01f;
	public bool oneShot =  true; //Whether or not to just emit a single ring
	public Rangef delayBetweenBursts = new Rangef(.4f, .5f);
	IEnumerator Start() {
		if (initialDelay != 0f)
			yield return new WaitForSeconds(initialDelay);
		do {
			int amountInt = (int)amount.random;
			float magnitude = magnitudeOfExpansion.random;
			
			// World-space emitters need positions and velocities turned into world coordinates;
			// local ones use them as they are.
			if (particleEmitter.useWorldSpace) {
				Transform myTransform = transform;
				for (int i = 0; i < amountInt; i++) {
					// Evenly spaced ring in the local XY plane; e.g. 100 particles are 3.6 degrees
					// apart.
					Vector3 direction = new Vector3(
						Mathf.Cos((float)i / (float)amountInt * 6.283f),
						Mathf.Sin((float)i / (float)amountInt * 6.283f),
						0);
					if (!uniformMagnitude)
				magnitude = magnitudeOfExpansion.random;
					particleEmitter.Emit(myTransform.position + direction * ringSize, myTransform.TransformDirection(direction * magnitude) + worldVelocity, size.random, energy.random, color);
				}
			} else {
				for (int i = 0; i < amountInt; i++) {
					Vector3 direction = new Vector3(
						Mathf.Cos((float)i / (float)amountInt * 6.283f),
						Mathf.Sin((float)i / (float)amountInt * 6.283f),
						0);
					if (!uniformMagnitude)
						magnitude = magnitudeOfExpansion.random;
					particleEmitter.Emit(direction * ringSize, direction * magnitude + worldVelocity, size.random, energy.random, color);
				}
			}
			if (!oneShot)
				yield return new WaitForSeconds(delayBetweenBursts.random);
		} while (!oneShot);
	}
	

}
