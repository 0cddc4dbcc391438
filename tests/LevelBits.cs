// Level pieces built in code the way a level holds them, beside the example's builders: prefabs, shots.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public static class LevelBits
{
	/// A template that does not run: kept under an inactive holder, so only its copies live.
	public static GameObject Prefab(string name)
	{
		GameObject holder = GameObject.Find("Prefabs");
		if(holder == null)
		{
			holder = new GameObject("Prefabs");
			holder.SetActive(false);
		}
		GameObject go = new GameObject(name);
		go.transform.parent = holder.transform;
		return go;
	}

	/// One blaster shot from 'from' toward 'to', set up and coloured as Weapon's fire does.
	public static Bullet Shoot(Vector3 from, Vector3 to, Color color = default(Color), GameObject hitEffect = null)
	{
		GameObject blaster = GameObject.Find("Blaster");
		Weapon weapon = blaster != null ? blaster.GetComponent<Weapon>() : null;
		if(weapon == null)
		{
			weapon = new GameObject("Blaster").AddComponent<Weapon>();
			// Aiming follows the player; the shots here are aimed by hand.
			weapon.enabled = false;
		}
		GameObject shell = new GameObject("Bullet");
		shell.transform.position = from;
		shell.transform.rotation = Quaternion.LookRotation(to - from);
		shell.AddComponent<ParticleEmitter>();
		shell.AddComponent<ParticleEffectConcluder>();
		Bullet bullet = shell.AddComponent<Bullet>();
		bullet.hitEffect = hitEffect;
		bullet.Setup(weapon, 1, null);
		shell.AddComponent<EffectColorizer>().Colorize(color);
		return bullet;
	}

	/// Shoots the target and steps until the shot has struck it.
	public static void ShootDown(HittableToActivate target)
	{
		Vector3 at = target.transform.position;
		Shoot(at - new Vector3(0, 0, 8), at);
		for(int i = 0; i < 60 && target; i++)
			Engine.Step(1);
		Assert.True(target == null, target.name + " was not shot down");
	}

	/// The example's level as the game reaches it: the managers the title scene made have started,
	/// the level loads, and a key skips its fly-by.
	public static PlayerController LoadLevel()
	{
		Scenes.Register();
		Engine.Build(() => Scenes.Managers());
		Engine.Step();
		Engine.LoadLevelNow(2);
		Engine.StepSeconds(0.5f);
		Input.Press(KeyCode.Space);
		Engine.Step();
		Input.Release(KeyCode.Space);
		Engine.StepSeconds(1);
		return (PlayerController) Object.FindObjectOfType(typeof(PlayerController));
	}

	/// A flat square of two triangles, 1 x 1 in the XZ plane, uv 0..1.
	public static Mesh Quad()
	{
		Mesh m = new Mesh();
		m.vertices = new Vector3[] { new Vector3(-.5f, 0, -.5f), new Vector3(-.5f, 0, .5f), new Vector3(.5f, 0, .5f), new Vector3(.5f, 0, -.5f) };
		m.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		return m;
	}

	public static void Near(Vector3 expected, Vector3 actual, float within = 0.15f)
	{
		Assert.True((expected - actual).magnitude <= within, "expected " + expected + " but was " + actual);
	}
}

/// Writes each toggle it gets to log, so a test can see what a switch sent and in what order.
public class ToggleProbe : ToggleableScript
{
	public static List<string> log = new List<string>();

	public override void OnToggleOn(int tag)
	{
		log.Add(name + " on " + tag);
	}

	public override void OnToggleOff(int tag)
	{
		log.Add(name + " off " + tag);
	}
}
