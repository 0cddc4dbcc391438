/*
 * Emits one particle per emitInterval and gives each new particle a random color from colors.
 */
using UnityEngine;

public class ColorizeParticleEmitter : MonoBehaviour
{
	public Color[] colors;
	public float emitInterval = .01f;
	private float timer;
	private ParticleEmitter myParticleEmitter;
	
	private void Start()
	{
		myParticleEmitter = particleEmitter;
	}
	
	private void Update()
	{
		timer -= Time.deltaTime;
		
		// The timer counts down, so this is the number of whole intervals elapsed: -0.035 with an
		// interval of .01 gives 3, and the leftover fraction is dropped when the timer resets.
		int numToEmit = (int)(timer / -emitInterval);
		
		if(numToEmit > 0)
		{
			timer = 0;
		
			myParticleEmitter.Emit(numToEmit);
		
			Particle[] particles = myParticleEmitter.particles;	
		
			int maxIndex = particles.Length;
		
			for(int index = maxIndex - numToEmit; index < maxIndex; index++)
			{
				particles[index].color = colors[Random.Range(0, colors.Length)];
			}
		
			myParticleEmitter.particles = particles;
		}
	}
	
	private void Conclude()
	{
		enabled = false;
	}
}
