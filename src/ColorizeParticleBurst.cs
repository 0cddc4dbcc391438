/*
 * On start, emits one burst and colors its particles by cycling through colors in order, then
 * writes the changed array back to the emitter.
 */
using UnityEngine;

public class ColorizeParticleBurst : MonoBehaviour
{
	public Color[] colors;
	
	private void Start()
	{		
		ParticleEmitter emitter = particleEmitter;
		emitter.Emit();
		Particle[] particles = emitter.particles;
		int count = emitter.particleCount;
		int currentColor = 0;
		int colorsLength = colors.Length;
		
		for(int index = 0; index < count; index++)
		{
			particles[index].color = colors[currentColor];
			currentColor = (currentColor + 1) % colorsLength;	
		}
		
		emitter.particles = particles;
	}
}
