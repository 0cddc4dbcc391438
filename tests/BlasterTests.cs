// J17: the blaster and its targets.
using System.Linq;
using UnityEngine;
using Xunit;

public class BlasterTests : GameTest
{
	/// A target as a level places one: a box that flashes when hit and drops orbs (straight up, so
	/// that they land where it stood) when destroyed.
	static Hittable Target(string name, Vector3 position)
	{
		// Every target starts at three hit points, so a count still at 3 at the end shows that no
		// shot or blast reached it.
		Hittable target = LevelScene.Box(name, LevelScene.World().dynamicRoot, position, Vector3.one).AddComponent<Hittable>();
		target.hp = 3;
		target.redFlash = true;
		target.starPrefab = LevelScene.OrbPrefab();
		target.starCount = 2;
		target.outwardForce = 0;
		target.explosionPrefab = LevelScene.Effect("Target Explosion", 0.5f);
		target.deathSound = LevelScene.Crumb("TargetExplode", 1);
		target.cameraShakeAmount = 1;
		return target;
	}

	/// <summary>
	/// The wall at z 4 is 2 wide and 0.5 thick and stands between the player and the hidden target
	/// at z 8, so the blaster must pick the open target at x 3.
	/// </summary>
	[Fact]
	public void FireHitsTheBestVisibleTargetFlashingItUntilItExplodesIntoOrbs()
	{
		Hittable hidden = null, target = null;
		PlayerLevel.Small(() =>
		{
			// Straight ahead but behind a wall, and off to the right in the open.
			LevelScene.Box("Wall", null, new Vector3(0, 1.5f, 4), new Vector3(2, 3, 0.5f));
			hidden = Target("Hidden", new Vector3(0, 1.5f, 8));
			target = Target("Target", new Vector3(3, 1.5f, 5));
		});
		Transform cam = CameraController.i.transform;
		Renderer look = target.renderer;
		Wait(0.5f);
		// Rotation taken after the half-second settle; the shake below is measured as the largest
		// angle away from it.
		Quaternion still = cam.rotation;

		Input.Press(KeyCode.Z);
		// Up to 60 steps until the first hit lands; the exact 2 that follows shows that a single
		// hit was counted.
		for(int i = 0; i < 60 && target.hp == 3; i++)
			Step();
		Assert.Equal(2, target.hp);
		// The red-flash material is checked one step after the damage.
		Step();
		Assert.Contains(look.sharedMaterials, m => m.shader.name == "FX/RedFlash");

		// Firing goes on until the target object is destroyed (Unity's overloaded null test) or 60
		// more steps pass.
		for(int i = 0; i < 60 && target; i++)
			Step();
		Input.Release(KeyCode.Z);
		Assert.True(target == null, "the target is destroyed");
		float shake = 0;
		for(int i = 0; i < 15; i++)
		{
			Step();
			shake = Mathf.Max(shake, Quaternion.Angle(still, cam.rotation));
		}
		// Across 15 steps the camera must tilt between 0.5 and 10 degrees from its rest rotation.
		Assert.InRange(shake, 0.5f, 10);
		Assert.Equal(3, hidden.hp);
		Assert.Contains("TargetExplode", PlayerLevel.Sounds());
		GameObject boom = GameObject.Find("Target Explosion(Clone)");
		// The explosion clone appears within 0.01 of where the target stood.
		LevelBits.Near(new Vector3(3, 1.5f, 5), boom.transform.position, 0.01f);
		Assert.Equal(2, GameObject.FindObjectsOfType(typeof(StarPickup)).Length);
		PlayerLevel.WalkTo(new Vector3(0, 0, 3), 0.3f);
		Wait(1.5f);
		Assert.Equal("2 / 4", PlayerLevel.Tally());
		AssertNoErrors();
	}

	[Fact]
	public void TheBlasterTakesNoAimAtTargetsBehindAboveAsideOrUntargetable()
	{
		Hittable[] ignored = null;
		PlayerLevel.Small(() =>
		{
			Hittable off = Target("Untargetable", new Vector3(-3, 1.5f, 6));
			off.targetable = false;
			ignored = new[] { Target("Behind", new Vector3(0, 1.5f, -6)), Target("Above", new Vector3(0, 6.4f, 5.7f)),
				Target("Aside", new Vector3(8, 1.5f, 4)), off };
		});
		Wait(0.5f);
		Input.Press(KeyCode.Z);
		Wait(0.5f);
		// No aim: the shots fly straight ahead, each within its jitter.
		GameObject[] shots = GameObject.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == "bullet rig").Select(t => t.gameObject).ToArray();
		Assert.True(shots.Length > 5, shots.Length + " shots");
		Assert.All(shots, s => Assert.InRange(Vector3.Angle(Vector3.forward, s.transform.forward), 0, 6));

		Hittable fair = null;
		Engine.Build(() => fair = Target("Fair", new Vector3(3, 1.5f, 6)));
		for(int i = 0; i < 120 && fair; i++)
			Step();
		Input.Release(KeyCode.Z);
		Assert.True(fair == null, "the target in the open, ahead, is shot down");
		Assert.All(ignored, h => Assert.Equal(3, h.hp));
		AssertNoErrors();
	}

	[Fact]
	public void AnExplodingTargetHurtsTheNearerOfItsNeighboursMore()
	{
		Hittable bomb = null, near = null, far = null;
		PlayerLevel.Small(() =>
		{
			bomb = Target("Bomb", new Vector3(0, 1.5f, 6));
			bomb.explosionRange = 4;
			bomb.explosionDamage = 2;
			near = Target("Near", new Vector3(-1.6f, 1.5f, 6));
			far = Target("Far", new Vector3(3.6f, 1.5f, 6));
			near.targetable = far.targetable = false;
		});
		Wait(0.5f);
		Input.Press(KeyCode.Z);
		for(int i = 0; i < 120 && bomb; i++)
			Step();
		Input.Release(KeyCode.Z);
		Wait(1);
		Assert.True(bomb == null, "the target is destroyed");
		// The ranges fit a falloff with distance: 2 × (1 − 1.6 / 4) = 1.2 leaves 1.8, and 2 × (1 −
		// 3.6 / 4) = 0.2 leaves 2.8.
		Assert.InRange(near.hp, 1.5f, 2);
		Assert.InRange(far.hp, 2.7f, 2.9f);
		AssertNoErrors();
	}
}
