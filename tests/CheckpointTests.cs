// J15: checkpoints, death and respawn; J16: knockback.
using System.Linq;
using UnityEngine;
using Xunit;

public class CheckpointTests : GameTest
{
	[Fact]
	public void ACheckpointSavesAndLavaRespawnsThePlayerThere()
	{
		PlayerLevel.Load();
		Transform player = PlayerLevel.Player.transform;
		// The flag is a child of the checkpoint and stays inactive until the checkpoint saves.
		GameObject flag = GameObject.Find("Checkpoint").transform.Find("Checkpoint Flag").gameObject;
		Assert.False(flag.activeSelf);
		// Walking forward past z 28.2 crosses the checkpoint, which must then show its message
		// within a second, play its sound and raise the flag.
		PlayerLevel.HoldUntil(KeyCode.W, () => player.position.z > 28.2f);
		Assert.True(PlayerLevel.ShownWithin("Saved at Checkpoint!", 1), Screenshot());
		Assert.Contains("Checkpoint", PlayerLevel.Sounds());
		Assert.True(flag.activeSelf);

		// Into the lava on the right of the course.
		PlayerLevel.TurnTo(120);
		// W is held for at most 3 seconds, until the death sound is heard.
		PlayerLevel.HoldUntil(KeyCode.W, () => PlayerLevel.Sounds().Contains("Death"), 3);
		Step();
		// One step after death the player is back within 1 unit of the checkpoint at (0, 1, 28).
		LevelBits.Near(new Vector3(0, 1, 28), player.position, 1);
		// It slides on a little there: the walk's speed outlives the respawn.
		Wait(1);
		LevelBits.Near(new Vector3(0, 0.8f, 28), player.position, 2.5f);
		Assert.Equal(PlayerController.FallingState.Grounded, PlayerLevel.Player.fallingState);
		// The camera follows and settles 6 to 7.5 units from the respawned player, measured on the
		// ground plane.
		Assert.InRange(PlayerLevel.Flat(CameraController.i.transform.position - player.position).magnitude, 6, 7.5f);
		AssertNoErrors();
	}

	/// <summary>
	/// Places a checkpoint at (0, 1, z) with the given rank; by the assertions below, a checkpoint
	/// crossed later takes over only when its priority is at least the held one's.
	/// </summary>
	static Waypoint Checkpoint(string name, float z, int priority)
	{
		Waypoint w = LevelScene.Checkpoint(new Vector3(0, 1, z));
		w.name = name;
		w.priority = priority;
		return w;
	}

	[Fact]
	public void ACheckpointRankingBelowTheHeldOneIsPassedByAndLavaTakesAll()
	{
		Hittable crate = null;
		PlayerLevel.Small(() =>
		{
			// The player is placed at the grabber when the level starts.
			LevelScene.Respawn("Grabber", new Vector3(0, 1, -4)).gameObject.AddComponent<PlayerGrabber>();
			LevelScene.Powerup<InvincPickup>("Invincibility", new Vector3(0, 1, -1));
			Checkpoint("A", 6, 1);
			Checkpoint("B", 10, 2);
			// A checkpoint with no respawn point; crossing it logs the single error asserted at
			// the end.
			Checkpoint("Broken", 12, 3).setRespawnPoint = null;
			Checkpoint("C", 14, 1);
			Checkpoint("D", 18, 2);
			LevelScene.Lava("Lava", new Vector3(0, 0.25f, 28), new Vector3(8, 0.5f, 2));
			// A crate with a Rigidbody, three units up over the lava, falls in and is destroyed,
			// playing its death sound.
			crate = LevelScene.Box("Crate", null, new Vector3(3, 3, 28), Vector3.one).AddComponent<Hittable>();
			crate.gameObject.AddComponent<Rigidbody>();
			crate.deathSound = LevelScene.Crumb("CrateBreak", 1);
		});
		Assert.InRange(PlayerLevel.Player.transform.position.z, -4.2f, -3.8f);
		Assert.True(GameObject.Find("Grabber") == null);
		Wait(1.2f);
		Assert.True(GameManager.i.invincible);
		Assert.True(crate == null, "the crate fell into the lava");
		Assert.Contains("CrateBreak", PlayerLevel.Sounds());

		// Walking on from the start crosses A, B, Broken, C and D, then reaches the lava at z 28;
		// the invincibility held at this point does not stop the death.
		PlayerLevel.HoldUntil(KeyCode.W, () => PlayerLevel.Sounds().Contains("Death"));
		Step();
		// The respawn is at D, z 18: D's priority 2 equals B's, while C's 1 is lower.
		LevelBits.Near(new Vector3(0, 1, 18), PlayerLevel.Player.transform.position, 1);
		Wait(1);
		// A, B and D (as high as B) are taken, C ranks below B, the broken one is reported; back in
		// D's gate, the same checkpoint again is no news. Death ends the powerup.
		Assert.Equal(3, PlayerLevel.Sounds().Count(s => s == "Checkpoint"));
		Assert.Equal(new[] { "There is a waypoint trying to hook up a null respawn point. Find it and elimidate it!" }, Engine.errors);
		Assert.False(GameManager.i.invincible);
	}

	[Fact]
	public void ABumperThrowsThePlayerBackStunnedAndTakesFiveOrbs()
	{
		// Seven orbs lie in the player's path from z 2 to 8, and the bumper wall stands at z 16.
		PlayerLevel.Small(() =>
		{
			for(int n = 0; n < 7; n++)
				LevelScene.Orb("Orb " + n, LevelScene.World().dynamicRoot, new Vector3(0, 1, 2 + n));
			GameObject bumper = LevelScene.Box("Bumper", null, new Vector3(0, 1, 16), new Vector3(6, 2, 1));
			bumper.AddComponent<KnockbackFromContactPoint>().sound = LevelScene.Clip("Boing", 0.5f);
		});
		PlayerController player = PlayerLevel.Player;
		Wait(1);
		PlayerLevel.HoldUntil(KeyCode.W, () => player.fallingState == PlayerController.FallingState.Stunned, 3);
		Vector3 hit = player.transform.position;
		// All seven orbs were collected and five were knocked out again, leaving 2 of 7.
		Assert.Equal("2 / 7", PlayerLevel.Tally());
		Assert.Contains("Boing", PlayerLevel.Sounds());
		Assert.Contains("PlayerHit", PlayerLevel.Sounds());
		GameObject[] dropped = GameObject.FindObjectsOfType(typeof(StarPickup)).Cast<StarPickup>().Select(s => s.gameObject).ToArray();
		Assert.Equal(5, dropped.Length);
		// Each dropped orb lies 1 to 3 units from where the player was when stunned.
		Assert.All(dropped, o => Assert.InRange(Vector3.Distance(o.transform.position, hit), 1, 3));

		// Thrown back and up; the keys do nothing until the player is down again.
		Input.Press(KeyCode.W);
		// The highest point is tracked over 18 steps while W is held; the player must still be
		// thrown back more than a unit, rise 0.8 to 2, and stay stunned.
		float top = hit.y;
		for(int i = 0; i < 18; i++)
		{
			Step();
			top = Mathf.Max(top, player.transform.position.y);
		}
		Assert.True(player.transform.position.z < hit.z - 1, "thrown back: " + player.transform.position);
		Assert.InRange(top, hit.y + 0.8f, hit.y + 2);
		Assert.Equal(PlayerController.FallingState.Stunned, player.fallingState);
		Input.Release(KeyCode.W);
		// Within two seconds of letting go of W the player is grounded again.
		Wait(2);
		Assert.Equal(PlayerController.FallingState.Grounded, player.fallingState);
		AssertNoErrors();
	}

	[Fact]
	public void AStunTrapOnlyStunsAndAKnockbackTakesNoMoreOrbsThanHeld()
	{
		PlayerLevel.Small(() =>
		{
			for(int n = 0; n < 3; n++)
				LevelScene.Orb("Orb " + n, LevelScene.World().dynamicRoot, new Vector3(0, 1, 2 + n));
			// The stun trap is driven by the switch target at (3, 1.5, 14), which the player
			// shoots by holding Z.
			ToggleStunPlayer trap = new GameObject("Stun Trap").AddComponent<ToggleStunPlayer>();
			LevelScene.SwitchTarget("Trap Switch", new Vector3(3, 1.5f, 14), trap);
			LevelScene.Box("Bumper", null, new Vector3(0, 1, 20), new Vector3(6, 2, 1)).AddComponent<KnockbackFromContactPoint>();
		});
		PlayerController player = PlayerLevel.Player;
		Wait(1);
		PlayerLevel.WalkTo(new Vector3(0, 0, 6), 1);
		Wait(0.5f);
		Assert.Equal("3 / 3", PlayerLevel.Tally());

		PlayerLevel.HoldUntil(KeyCode.Z, () => GameObject.Find("Trap Switch") == null, 3);
		Step(2);
		Assert.Equal(PlayerController.FallingState.Stunned, player.fallingState);
		Assert.Contains("PlayerHit", PlayerLevel.Sounds());
		// The stun alone leaves all three orbs held.
		Assert.Equal("3 / 3", PlayerLevel.Tally());

		Wait(1);
		PlayerLevel.HoldUntil(KeyCode.W, () => player.fallingState == PlayerController.FallingState.Stunned, 3);
		// The bumper then takes only the three orbs held, not five, and three orbs are dropped.
		Assert.Equal("0 / 3", PlayerLevel.Tally());
		Assert.Equal(3, GameObject.FindObjectsOfType(typeof(StarPickup)).Length);
		AssertNoErrors();
	}
}
