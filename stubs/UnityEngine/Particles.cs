// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
// Legacy particles as data: emitters make particles that move, age by deltaTime and die at zero
// energy; the animator colours them and destroys a spent effect; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		/// Seconds of life left; the particle dies at 0.
		public float energy;
		public float startEnergy;
		public float size;
		public Color color;
		public float rotation;
		public float angularVelocity;
	}

	/// <summary>
	/// Makes particles: continuously while emit is on, at a rate between minEmission and
	/// maxEmission per second, or on Emit. Positions are in world space when useWorldSpace,
	/// else in the object's local space.
	/// </summary>
	public class ParticleEmitter : Component
	{
		List<Particle> live = new List<Particle>();
		float owed;
		internal bool hasEmitted;
		bool isEnabled = true;

		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEnergy = 3;
		public float maxEnergy = 3;
		public float minEmission = 50;
		public float maxEmission = 50;
		public Vector3 worldVelocity;
		public Vector3 localVelocity;
		public Vector3 rndVelocity;
		public bool useWorldSpace = true;
		public bool rndRotation;
		public float angularVelocity;
		public float rndAngularVelocity;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		/// A copy of the live particles; setting replaces them (those at zero energy die on the next update).
		public Particle[] particles
		{
			get { return live.ToArray(); }
			set
			{
				live = value == null ? new List<Particle>() : new List<Particle>(value);
				if(live.Count > 0)
					hasEmitted = true;
			}
		}

		public int particleCount { get { return live.Count; } }

		/// Emits a random number of particles between minEmission and maxEmission.
		public void Emit()
		{
			Emit((int) Math.Round(Random.Range(minEmission, maxEmission)));
		}

		public void Emit(int count)
		{
			for(int i = 0; i < count; i++)
				EmitOne();
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			Emit(pos, velocity, size, energy, color, 0, 0);
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
			Particle p = new Particle();
			p.position = pos;
			p.velocity = velocity;
			p.size = size;
			p.energy = energy;
			p.startEnergy = energy;
			p.color = color;
			p.rotation = rotation;
			p.angularVelocity = angularVelocity;
			Add(p);
		}

		void Add(Particle p)
		{
			if(p.energy <= 0)
				return;
			live.Add(p);
			hasEmitted = true;
		}

		// A particle at the emitter with the emitter's velocities and a random size and energy.
		void EmitOne()
		{
			Transform t = transform;
			Vector3 rnd = new Vector3(Random.Range(-rndVelocity.x, rndVelocity.x), Random.Range(-rndVelocity.y, rndVelocity.y), Random.Range(-rndVelocity.z, rndVelocity.z));
			Particle p = new Particle();
			if(useWorldSpace)
			{
				p.position = t.position;
				p.velocity = worldVelocity + t.TransformDirection(localVelocity) + rnd;
			}
			else
			{
				p.position = Vector3.zero;
				p.velocity = t.InverseTransformDirection(worldVelocity) + localVelocity + rnd;
			}
			p.size = Random.Range(minSize, maxSize);
			p.energy = p.startEnergy = Random.Range(minEnergy, maxEnergy);
			p.color = Color.white;
			p.rotation = rndRotation ? Random.Range(0f, 360f) : 0;
			p.angularVelocity = angularVelocity + Random.Range(-rndAngularVelocity, rndAngularVelocity);
			Add(p);
		}

		/// Ages and moves the particles by dt and emits the new ones.
		internal void Simulate(float dt)
		{
			for(int i = live.Count - 1; i >= 0; i--)
			{
				Particle p = live[i];
				p.energy -= dt;
				if(p.energy <= 0)
				{
					live.RemoveAt(i);
					continue;
				}
				p.position += p.velocity * dt;
				p.rotation += p.angularVelocity * dt;
				live[i] = p;
			}
			if(!emit)
			{
				owed = 0;
				return;
			}
			owed += Random.Range(minEmission, maxEmission) * dt;
			int n = (int) owed;
			owed -= n;
			Emit(n);
		}

		// Lets the animator change the live particles in place.
		internal List<Particle> liveParticles { get { return live; } }

		internal override void EngineUpdate()
		{
			if(isEnabled)
				Simulate(Time.deltaTime);
		}

		protected internal override void AfterClone()
		{
			live = new List<Particle>();
			owed = 0;
			hasEmitted = false;
		}
	}

	/// <summary>
	/// Colours the emitter's particles over their life, pushes them with force and slows them by
	/// damping; with autodestruct its object is destroyed once particles were made and none is left.
	/// </summary>
	public class ParticleAnimator : Component
	{
		public bool doesAnimateColor = true;
		public Color[] colorAnimation = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };
		public float sizeGrow;
		public Vector3 rndForce;
		public Vector3 force;
		/// Velocity kept per second (1 keeps all).
		public float damping = 1;
		public bool autodestruct;

		internal override void EngineUpdate()
		{
			ParticleEmitter emitter = GetComponent<ParticleEmitter>();
			if(emitter == null)
				return;
			float dt = Time.deltaTime;
			List<Particle> list = emitter.liveParticles;
			for(int i = 0; i < list.Count; i++)
			{
				Particle p = list[i];
				if(doesAnimateColor && colorAnimation != null && colorAnimation.Length > 0)
					p.color = ColorAt(p.startEnergy > 0 ? 1 - p.energy / p.startEnergy : 1);
				Vector3 rnd = new Vector3(Random.Range(-rndForce.x, rndForce.x), Random.Range(-rndForce.y, rndForce.y), Random.Range(-rndForce.z, rndForce.z));
				p.velocity += (force + rnd) * dt;
				if(damping != 1)
					p.velocity *= (float) Math.Pow(Math.Max(0, damping), dt);
				p.size += sizeGrow * dt * p.size;
				list[i] = p;
			}
			if(autodestruct && emitter.hasEmitted && list.Count == 0)
				Destroy(gameObject);
		}

		// The colour at a fraction of the life, between the keys spread evenly over it.
		Color ColorAt(float f)
		{
			int n = colorAnimation.Length;
			if(n == 1)
				return colorAnimation[0];
			float x = Math.Max(0, Math.Min(1, f)) * (n - 1);
			int i = Math.Min(n - 2, (int) x);
			return Color.Lerp(colorAnimation[i], colorAnimation[i + 1], x - i);
		}

		protected internal override void AfterClone()
		{
			if(colorAnimation != null)
				colorAnimation = (Color[]) colorAnimation.Clone();
		}
	}

	/// <summary>
	/// Draws the particles: kept as data only.
	/// </summary>
	public class ParticleRenderer : Renderer
	{
	}
}
