/*
 * Draws a bolt with zigs particles emitted once in Start and repositioned on each shootLightning
 * call. The particles are spaced from origin toward target and offset by time-varying Perlin
 * noise, and optional lights follow the first and last.
 */
using UnityEngine;

public class LightningEmitter : MonoBehaviour {
	private static Perlin noise;

	float oneOverZigs;

	Particle[] particles;


	public int zigs = 100;
	public float speed = 1.0f;
	public float scale = 1.0f;
	public Light startLight;
	public Light endLight;
	protected ParticleRenderer particleRender;
	public void Start()
	{
		// Spacing step; the last particle sits at (zigs-1)/zigs, e.g. 0.99 of the way for 100.
		oneOverZigs = 1.0f / (float)zigs;
		// Emission stays off, so the set is just the zigs particles emitted here, cached for
		// reuse.
		particleEmitter.emit = false;
		particleEmitter.Emit(zigs);
		particles = particleEmitter.particles;
		particleRender = GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
	}
	public void SetEnabled(bool b) {
		particleRender.enabled = b;
	}

	public void shootLightning(Vector3 originPoint, Vector3 targetPosition, float fade, float fadeMax)
	{
		particleRender.enabled = true;

		if(noise == null)
			noise = new Perlin();

		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;

		for(int i=0; i < particles.Length; i++)
		{
			Vector3 position = Vector3.Lerp(originPoint, targetPosition, oneOverZigs * (float)i);
			Vector3 offset = new Vector3(Perlin.Noise(timex + position.x, timex + position.y, timex + position.z), 
				Perlin.Noise(timey + position.x, timey + position.y, timey + position.z), 
				Perlin.Noise(timez + position.x, timez + position.y, timez + position.z));
			// Offset grows from nothing at the origin and scales by fadeMax/fade, so fade 0.5 with
			// fadeMax 1 doubles it.
			position += offset*scale * (i * oneOverZigs) * (fadeMax/fade);

			particles[i].position = position;
			particles[i].color = Color.white;
			// Energy is refilled each call, keeping the particles alive while calls continue.
			particles[i].energy = 1.0f;
		}

		particleEmitter.particles = particles;
		if (particleEmitter.particleCount >= 2) {
			if (startLight)
				startLight.transform.position = particles[0].position;
			if (endLight)
				endLight.transform.position = particles[particles.Length - 1].position;
		}
	}
}
