// J31: effects take the shot's colour and wind down on "Conclude".
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
	[Fact]
	public void HitEffectTakesTheShotsColourAndWindsDown()
	{
		GameObject spark = null;
		Engine.Build(() =>
		{
			LevelScene.Box("Wall", null, new Vector3(0, 1, 10), new Vector3(4, 2, 0.5f));
			// Spark is the hit effect that the shot spawns; each of its children winds down in a
			// different way.
			spark = LevelBits.Prefab("Spark");
			spark.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
			spark.AddComponent<ParentConcluder>();
			Motion.Animotion pop = new Motion.Animotion();
			pop.name = "Pop";
			// Keyframe 1's position is set to Vector3.up and is checked unchanged on the clone.
			pop.keyframes[1] = new Motion.Keyframe(Vector3.up, Vector3.one, 1, Motion.Interpolation.Linear, 1);
			spark.AddComponent<Motion>().animotions = new[] { pop };
			EffectColorizer colorizer = spark.AddComponent<EffectColorizer>();
			MaterialReference tint = new MaterialReference();
			tint.renderer = spark.renderer;
			tint.propertyName = "_TintColor";
			tint.change = new ColorChange();
			// A lerp of 1 makes the tint take the shot's colour outright.
			tint.change.lerp = 1;
			colorizer.materials = new[] { tint };
			GameObject flash = new GameObject("Flash");
			flash.transform.parent = spark.transform;
			flash.AddComponent<MeshConcluder>();
			GameObject ring = new GameObject("Ring");
			ring.transform.parent = spark.transform;
			ring.AddComponent<MeshRenderer>();
			ring.AddComponent<Shockwave>().duration = 0.2f;
			GameObject smoke = new GameObject("Smoke");
			smoke.transform.parent = spark.transform;
			smoke.AddComponent<DumbConcluder>();
		});
		// A red shot from the origin towards the wall, with Spark as its hit effect.
		Bullet shot = LevelBits.Shoot(new Vector3(0, 1, 0), new Vector3(0, 1, 10), Color.red, spark);
		Step(3);
		// Three steps in, the shot is in flight and emitting; after the hit it stops.
		Assert.True(shot.particleEmitter.emit);
		Step(10);
		GameObject hit = GameObject.Find("Spark(Clone)");
		Assert.NotNull(hit);
		// The hit lands on the wall's near face: centre z 10 minus half of 0.5 gives 9.75.
		LevelBits.Near(new Vector3(0, 1, 9.75f), hit.transform.position, 0.01f);
		Assert.Equal(Color.red, hit.renderer.material.GetColor("_TintColor"));
		Assert.Equal(Vector3.up, hit.GetComponent<Motion>().animotions[0].keyframes[1].position);
		Assert.False(shot.particleEmitter.emit);
		Transform flashed = hit.transform.Find("Flash");
		Wait(0.1f);
		// A tenth of a second in, the MeshConcluder child has shrunk below 0.5 and the 0.2 s
		// Shockwave ring has grown past 1.5.
		Assert.InRange(flashed.localScale.x, 0.01f, 0.5f);
		Assert.True(GameObject.Find("Ring").transform.localScale.x > 1.5f);
		Wait(0.3f);
		// 0.4 s after the hit, the whole effect and its ring are destroyed.
		Assert.True(hit == null, "the effect is gone once its parts are");
		Assert.Null(GameObject.Find("Ring"));
		AssertNoErrors();
	}

	[Fact]
	public void TimedPartsConcludeOnTimeAndDecalsLand()
	{
		ParticleEmitter early = null, hidden = null;
		GameObject late = null, glow = null, orb = null, scorch = null;
		Engine.Build(() =>
		{
			GameObject burst = new GameObject("Burst");
			// Burst concludes after 0.5 s, and its EffectTimer switches parts on at set times.
			burst.AddComponent<GenericEffectConcluder>();
			burst.AddComponent<ConcludeAfterDelay>().delay = 0.5f;
			EffectTimer timer = burst.AddComponent<EffectTimer>();
			early = new GameObject("Early").AddComponent<ParticleEmitter>();
			early.emit = false;
			late = new GameObject("Late");
			late.AddComponent<MeshRenderer>().enabled = false;
			hidden = new GameObject("Hidden").AddComponent<ParticleEmitter>();
			hidden.gameObject.SetActive(false);
			foreach(GameObject part in new[] { early.gameObject, late, hidden.gameObject })
				part.transform.parent = burst.transform;
			timer.timings = new EffectTimer.Timing[2];
			// Early starts emitting at 0.2 s; Late's renderer is due only at 1 s, after the
			// conclusion.
			timer.timings[0] = new EffectTimer.Timing { time = 0.2f, emitter = early };
			timer.timings[1] = new EffectTimer.Timing { time = 1, renderer = late.renderer };

			orb = new GameObject("Orb");
			orb.AddComponent<OrbWildRotation>();
			orb.AddComponent<ConcludeAfterDelay>().delay = 0.5f;
			glow = new GameObject("Glow");
			glow.transform.parent = orb.transform;

			LevelScene.Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
			scorch = new GameObject("Scorch");
			scorch.transform.position = new Vector3(1, 2, 1);
			DecalExplosion decal = scorch.AddComponent<DecalExplosion>();
			// Mask 1 selects only layer 0, the Default layer.
			decal.collideLayers = 1;
			// A size range of 2 to 2 fixes the scale at 2.
			decal.size = new Rangef(2, 2);
		});
		Wait(0.3f);
		Assert.True(early.emit);
		Assert.False(late.renderer.enabled);
		// The decal has moved down from y 2 and sits 0.1 above the ground's top at y 0, the box's
		// centre at −0.5 plus half its height of 1.
		LevelBits.Near(new Vector3(1, 0.1f, 1), scorch.transform.position, 0.001f);
		Assert.Equal(Vector3.one * 2, scorch.transform.localScale);
		// At 0.6 s, past the 0.5 s conclusion, both emitters are off, Late is destroyed without
		// ever being shown, and Orb is destroyed while its Glow child is detached and kept.
		Wait(0.3f);
		Assert.False(early.emit);
		Assert.False(hidden.emit);
		Assert.True(late == null, "a part not yet shown is dropped");
		Assert.True(orb == null);
		Assert.True(glow != null && glow.transform.parent == null);
		AssertNoErrors();
	}

	[Fact]
	public void MotionRunsItsKeyframesInTurnAndLoops()
	{
		GameObject arrow = null;
		Engine.Build(() =>
		{
			arrow = new GameObject("Arrow");
			arrow.AddComponent<MeshRenderer>();
			Motion motion = arrow.AddComponent<Motion>();
			Motion.Animotion pulse = new Motion.Animotion();
			pulse.name = "Pulse";
			pulse.wrapMode = Motion.WrapMode.Loop;
			// Positions run (0,0,0) → (2,0,0) → (2,2,0) and then loop back to the start; a reading
			// 0.5 s into each stretch is its midpoint.
			pulse.keyframes = new[] {
				new Motion.Keyframe(Vector3.zero, Vector3.one, 1, Motion.Interpolation.Linear, 1),
				new Motion.Keyframe(new Vector3(2, 0, 0), Vector3.one, 1, Motion.Interpolation.Linear, 1),
				new Motion.Keyframe(new Vector3(2, 2, 0), Vector3.one, 0, Motion.Interpolation.Linear, 1) };
			pulse.keyframes[1].audio = LevelScene.Crumb("Whoosh", 1);
			motion.animotions = new[] { pulse };
			motion.nameToPlayOnStart = "Pulse";
		});
		Step(3);
		Wait(0.5f);
		// Half a second in, halfway to (2, 0, 0).
		LevelBits.Near(new Vector3(1, 0, 0), arrow.transform.position);
		Wait(1);
		LevelBits.Near(new Vector3(2, 1, 0), arrow.transform.position);
		Wait(1);
		LevelBits.Near(new Vector3(1, 1, 0), arrow.transform.position);
		// Halfway from the third keyframe, whose third argument is 0, back to the first, whose
		// third argument is 1, the alpha reads about 0.5.
		Assert.InRange(arrow.renderer.material.color.a, 0.4f, 0.6f);
		Wait(1);
		LevelBits.Near(new Vector3(1, 0, 0), arrow.transform.position);
		// Keyframe 1 is reached at 1 s and not again until 4 s, so Whoosh has played only once by
		// 3.5 s.
		Assert.Single(AudioSource.started, s => s.clip == "Whoosh");
		AssertNoErrors();
	}

	[Fact]
	public void MotionCrossfadesFromWhereALocalAspectScaledObjectIs()
	{
		Motion motion = null;
		Engine.Build(() =>
		{
			GameObject panel = new GameObject("Panel");
			panel.transform.position = new Vector3(5, 0, 0);
			GameObject badge = new GameObject("Badge");
			badge.transform.parent = panel.transform;
			motion = badge.AddComponent<Motion>();
			// Local space with aspect scaling, under a parent placed at x 5.
			motion.worldSpace = false;
			motion.autoAspectRatio = true;
			Motion.Animotion rise = new Motion.Animotion(), back = new Motion.Animotion();
			rise.name = "Rise";
			rise.keyframes[0] = new Motion.Keyframe(Vector3.zero, Vector3.one, 1, Motion.Interpolation.Linear, 1);
			rise.keyframes[1] = new Motion.Keyframe(new Vector3(0, 2, 0), Vector3.one, 1, Motion.Interpolation.Linear, 1);
			back.name = "Back";
			back.keyframes[0] = rise.keyframes[0];
			back.keyframes[1] = rise.keyframes[0];
			motion.animotions = new[] { rise, back };
			motion.nameToPlayOnStart = "Rise";
		});
		Step(3);
		Wait(0.5f);
		Vector3 at = motion.transform.localPosition;
		// A 1 s crossfade to Back starts from the current pose and not from Back's first keyframe:
		// one step later localPosition is within 0.05 of where Rise left it.
		motion.Play("Back", 1);
		Step();
		LevelBits.Near(at, motion.transform.localPosition, 0.05f);
		// Aspect scaling leaves the x scale at about two thirds.
		Assert.InRange(motion.transform.localScale.x, 0.66f, 0.67f);
		AssertNoErrors();
	}

	[Fact]
	public void ShiftedTintHoldsRingsTurnAndBoltsReachTheirEnds()
	{
		GameObject spark = null, bolt = null;
		Engine.Build(() =>
		{
			LevelScene.Box("Wall", null, new Vector3(0, 1, 10), new Vector3(4, 2, 0.5f));
			spark = LevelBits.Prefab("Spark");
			spark.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
			EffectColorizer colorizer = spark.AddComponent<EffectColorizer>();
			colorizer.goOnStart = true;
			MaterialReference tint = new MaterialReference();
			tint.renderer = spark.renderer;
			tint.propertyName = "_TintColor";
			tint.change = new ColorChange();
			tint.change.lerp = 1;
			// After the lerp to the shot's colour, the delta shifts the hue by 30.
			tint.change.delta = new HSBColor(30, 1, 1, 1);
			colorizer.materials = new[] { tint };
			GameObject ring = new GameObject("Ring");
			ring.transform.parent = spark.transform;
			ring.AddComponent<MeshRenderer>();
			Shockwave wave = ring.AddComponent<Shockwave>();
			wave.duration = 1;
			wave.rotation.on = true;
			// Spin is fixed at 90 degrees a second with no acceleration, so 0.3 s gives at most 27
			// degrees, inside the range of 5 to 30.
			wave.rotation.rotationRange = new Rangef(90, 90);
			wave.rotation.accelerationRange = new Rangef(0, 0);

			bolt = new GameObject("Bolt");
			bolt.AddComponent<LineRenderer>();
			bolt.AddComponent<Lightning>().endPoint = new GameObject("Bolt End").transform;
			bolt.GetComponent<Lightning>().endPoint.position = new Vector3(10, 0, 0);
		});
		// A yellow-green shot, in a band where the hue shift runs backwards, tints the effect and
		// its Start tints it again: it stays yellow.
		LevelBits.Shoot(new Vector3(0, 1, 0), new Vector3(0, 1, 10), new Color(0.5f, 1, 0), spark);
		Wait(0.3f);
		Color tinted = GameObject.Find("Spark(Clone)").renderer.material.GetColor("_TintColor");
		// The tint ends as pure yellow, (1, 1, 0).
		LevelBits.Near(new Vector3(1, 1, 0), new Vector3(tinted.r, tinted.g, tinted.b), 0.01f);
		Assert.InRange(GameObject.Find("Ring").transform.eulerAngles.z, 5, 30);
		Bounds drawn = bolt.renderer.bounds;
		// The line runs from the bolt at x 0 to its end object at x 10.
		Assert.Equal(0, drawn.min.x, 3);
		Assert.Equal(10, drawn.max.x, 3);
		AssertNoErrors();
	}

	[Fact]
	public void SplatsShowAfterTheirWaitAndGoWhole()
	{
		GameObject splat = null;
		Engine.Build(() =>
		{
			LevelScene.Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
			splat = new GameObject("Splat");
			splat.transform.position = new Vector3(0, 1, 0);
			DecalSplat decal = splat.AddComponent<DecalSplat>();
			decal.collideLayers = 1;
			// The splat waits 0.5 s before it shows, and its energy is fixed at 2.
			decal.waitFor = 0.5f;
			decal.energy = new Rangef(2, 2);
			decal.materialProperty = "_TintColor";
			splat.renderer.material = new Material(Shader.Find("Particles/Additive"));
			splat.renderer.material.SetColor("_TintColor", Color.white);
		});
		Wait(0.9f);
		// At 0.9 s, after the wait, the tint's alpha is full.
		Assert.Equal(1, splat.renderer.material.GetColor("_TintColor").a, 2);
		Mesh mesh = splat.GetComponent<MeshFilter>().sharedMesh;
		Material material = splat.renderer.material;
		Wait(2);
		Assert.True(splat == null);
		// After 2 s more the splat is destroyed together with its generated mesh and its material
		// instance.
		Assert.True(mesh == null && material == null, "the splat's mesh and material go with it");
		AssertNoErrors();
	}
}
