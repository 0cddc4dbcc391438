// J13: orbs; J14: powerups.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads or builds a level through PlayerLevel, drives the player with held keys and
/// timed waits, and reads results from the drawn orb tally, the started sound clips and persistent
/// data; the waits follow the game's own timings, so changing a speed or duration in the game can
/// move these checks.
/// </summary>
public class OrbTests : GameTest
{
	[Fact]
	public void AnOrbNearThePlayerFliesToItAndTheTallyShows()
	{
		PlayerLevel.Load();
		Transform player = PlayerLevel.Player.transform, orb = GameObject.Find("Orb 1").transform;
		// Before any pickup the tally is hidden, so Tally returns null.
		Assert.Null(PlayerLevel.Tally());
		// Placed orbs wait a second before they heed the player.
		Wait(1);
		// W is held only until the player is within 4.8 units, so the orb is still apart from the
		// player and its z can be seen to drop by more than 0.5 over the next three steps.
		PlayerLevel.HoldUntil(KeyCode.W, () => Vector3.Distance(player.position, orb.position) < 4.8f);
		Vector3 at = orb.position;
		Step(3);
		Assert.True(orb.position.z < at.z - 0.5f, "the orb flies to the player: " + orb.position);
		Wait(0.5f);
		Assert.True(orb == null, "the orb is taken");
		Assert.InRange(player.position.z, 3, 5);
		// The total is read from StarManager, not written as a number, so orbs added to the level
		// do not break this check.
		Assert.Equal("1 / " + Find<StarManager>().totalOrbCount, PlayerLevel.Tally());
		// The order is checked as well: the pickup clip starts before "Orb", and no other clip
		// starting with "Orb" is heard.
		Assert.Equal(new[] { "OrbPickup", "Orb" }, PlayerLevel.Sounds().Where(s => s.StartsWith("Orb")));
		Wait(1.6f);
		Assert.Null(PlayerLevel.Tally());

		// The count of 5 after walking to z 20 depends on how many orbs the loaded level places
		// along that way.
		PlayerLevel.WalkTo(new Vector3(0, 0, 20));
		Wait(1);
		Assert.Equal("5 / " + Find<StarManager>().totalOrbCount, PlayerLevel.Tally());
		AssertNoErrors();
	}

	[Fact]
	public void EveryCountedOrbCanBeGatheredAndAllGiveTheOrbTrophy()
	{
		// Assigned inside the build action so the test can later wait for the crate to be
		// destroyed.
		Hittable crate = null;
		PlayerLevel.Small(() =>
		{
			Transform dynamics = LevelScene.World().dynamicRoot;
			LevelScene.Orb("Orb", dynamics, new Vector3(0, 1, 6));
			LevelScene.Orb("Big Orb", dynamics, new Vector3(0, 1, 14)).orbValue = 2;
			LevelScene.Powerup<InvincPickup>("Invincibility", new Vector3(20, 1, 20));
			crate = LevelScene.Box("Crate", dynamics, new Vector3(0, 1, 24), Vector3.one).AddComponent<Hittable>();
			crate.hp = 1;
			crate.starPrefab = LevelScene.OrbPrefab();
			// With the big orb worth 2 and two orbs dropped from the crate, the total is 1 + 2 + 2
			// = 5, which the assertion above checks.
			crate.starCount = 2;
			crate.outwardForce = 0;
			LevelScene.Exit(new Vector3(0, 1.5f, 30));
		});
		// Placed orbs by their value, and the orbs the crate drops; the powerup is worth none.
		Assert.Equal(5, Find<StarManager>().totalOrbCount);
		Wait(1);
		// With near set to 1 the player stops short of each orb; the plain orb gives 1 / 5, then
		// the big orb adds 2 for 3 / 5.
		PlayerLevel.WalkTo(new Vector3(0, 0, 5), 1);
		Wait(0.3f);
		Assert.Equal("1 / 5", PlayerLevel.Tally());
		PlayerLevel.WalkTo(new Vector3(0, 0, 13), 1);
		Wait(0.3f);
		Assert.Equal("3 / 5", PlayerLevel.Tally());

		// The crate has hp 1, and Z is held until Unity's null check reports the crate destroyed.
		PlayerLevel.HoldUntil(KeyCode.Z, () => crate == null);
		// The 1.5 seconds let the orbs dropped by the crate reach the player before the tally
		// reads 5 / 5.
		PlayerLevel.WalkTo(new Vector3(0, 0, 21), 1);
		Wait(1.5f);
		Assert.Equal("5 / 5", PlayerLevel.Tally());
		Assert.Single(PlayerLevel.Sounds(), "AllOrbs");
		Assert.Equal(3, PlayerLevel.Sounds().Count(s => s == "Orb"));
		Assert.NotNull(PlayerLevel.Player.transform.Find("All Orbs Effect(Clone)"));
		// Three seconds on, the full tally is still drawn at alpha 1, unlike the partial tally
		// that hides after a short time.
		Wait(3);
		Assert.Equal("5 / 5", PlayerLevel.Tally());
		Assert.Equal(1, GUI.drawn.Last(d => d.text == "5 / 5").alpha);

		// W is held toward the exit at z 30 until the player's scripted motion starts; the 4
		// seconds after it let the level record the gold orb trophy.
		PlayerLevel.HoldUntil(KeyCode.W, () => PlayerLevel.Player.scriptedMotion);
		Wait(4);
		Assert.Equal(PersistentData.Trophy.Gold, PersistentData.GetForLevel(LevelScene.Name).orbTrophy);
		AssertNoErrors();
	}

	[Fact]
	public void MagnetTimeStopAndInvincibilityEachWorkForTheirTime()
	{
		PlayerLevel.Small(() =>
		{
			LevelScene.Powerup<SuperOrbMagnetPickup>("Orb Magnet", new Vector3(0, 1, 3));
			LevelScene.Orb("Far Orb", LevelScene.World().dynamicRoot, new Vector3(10, 1, 3));
			LevelScene.Powerup<TimeStopPickup>("Time Stop", new Vector3(0, 1, 18));
			LevelScene.RobotZone(new Vector3(3, 0, 18));
			LevelScene.Powerup<InvincPickup>("Invincibility", new Vector3(0, 1, 30));
			// A robot standing in a small zone across the way.
			WanderBotArea pen = LevelScene.RobotZone(new Vector3(-1, 0, 36));
			pen.name = "Pen";
			pen.width = pen.depth = 2;
			pen._speed = 0;
		});
		GameManager game = GameManager.i;
		// All three powerup durations are set to 4 seconds, so the waits below are measured
		// against that one value.
		game.extraSuckTime = game.stopTimeTime = game.invincTime = 4;
		PlayerController player = PlayerLevel.Player;

		// The magnet comes to the player, and with it the orb twice as far away as orbs reach.
		Wait(1.2f);
		Assert.True(PlayerLevel.Shown("Orb Magnet! Orbs fly to you from farther away."), Screenshot());
		Assert.Contains("MagnetPowerup", PlayerLevel.Sounds());
		Wait(0.3f);
		Assert.Equal("1 / 7", PlayerLevel.Tally());
		Transform effect = player.transform.Find("Magnet Effect(Clone)");
		// The magnet effect emits while the magnet is active; after the 4-second wait below it has
		// stopped.
		Assert.True(effect.particleEmitter.emit);
		Wait(4);
		Assert.False(effect.particleEmitter.emit);

		// The robot is the zone's first child; its position is compared before and after the time
		// stop.
		Transform robot = GameObject.Find("Robot Zone").transform.GetChild(0);
		PlayerLevel.WalkTo(new Vector3(0, 0, 16), 1);
		Wait(0.5f);
		Vector3 frozen = robot.position;
		// Each hint waits its turn on the screen.
		Assert.True(PlayerLevel.ShownWithin("Time Stop! The robots are frozen.", 2), Screenshot());
		Wait(2);
		// While time is stopped the robot stays within 0.01 of where it froze; two seconds after
		// the stop has run out it has moved more than 1 unit on the ground plane.
		LevelBits.Near(frozen, robot.position, 0.01f);
		Wait(3);
		Assert.True(PlayerLevel.Flat(robot.position - frozen).magnitude > 1, "the robot moves again");

		PlayerLevel.WalkTo(new Vector3(0, 0, 28), 1);
		Assert.True(PlayerLevel.ShownWithin("Invincible! Nothing can hurt you.", 3), Screenshot());
		// Into the robot: unhurt while invincible, thrown back once that is over.
		PlayerLevel.Hold(KeyCode.W, 1);
		// Walking into the pen at z 36 leaves the player between z 36 and 40 with no "PlayerHit",
		// since invincibility is still on.
		Assert.InRange(player.transform.position.z, 36, 40);
		Assert.DoesNotContain("PlayerHit", PlayerLevel.Sounds());
		// Backing off and waiting 2.5 seconds lets invincibility run out before the player walks
		// back in and is stunned.
		PlayerLevel.Hold(KeyCode.S, 0.5f);
		Wait(2.5f);
		PlayerLevel.HoldUntil(KeyCode.W, () => player.fallingState == PlayerController.FallingState.Stunned, 3);
		Assert.Contains("PlayerHit", PlayerLevel.Sounds());
		AssertNoErrors();
	}

	[Fact]
	public void APowerupTakenAgainRunsItsFullTimeAgainWithoutItsHint()
	{
		PlayerLevel.Small(() =>
		{
			LevelScene.Powerup<SuperOrbMagnetPickup>("Orb Magnet", new Vector3(0, 1, 3));
			LevelScene.Powerup<SuperOrbMagnetPickup>("Second Magnet", new Vector3(0, 1, 24));
			LevelScene.Powerup<SuperOrbMagnetPickup>("Third Magnet", new Vector3(0, 1, 45));
		});
		GameManager.i.extraSuckTime = 4;
		string hint = "Orb Magnet! Orbs fly to you from farther away.";
		Assert.True(PlayerLevel.ShownWithin(hint, 1.5f));
		// The first hint also records "hasSeenMagnet" in PlayerPrefs.
		Assert.Equal(1, PlayerPrefs.GetInt("hasSeenMagnet"));
		Wait(1.5f);
		// Within the first magnet's reach, the second one comes to the player.
		PlayerLevel.WalkTo(new Vector3(0, 0, 10), 1);
		Wait(0.5f);
		Assert.True(GameObject.Find("Second Magnet") == null, "the second magnet is taken");
		Assert.Equal(2, PlayerLevel.Sounds().Count(s => s == "MagnetPowerup"));
		// Each pickup leaves its own emitter on the player; the first has stopped while the second
		// still emits.
		Transform[] effects = PlayerLevel.Player.GetComponentsInChildren<ParticleEmitter>().Select(e => e.transform).ToArray();
		Assert.Equal(new[] { false, true }, effects.Select(e => e.particleEmitter.emit));
		Wait(3);
		// Three seconds on, the second emitter still runs, so the time is counted from the second
		// pickup; by 4.2 seconds it has stopped.
		Assert.True(effects[1].particleEmitter.emit, "the magnet runs its time from the second pickup");
		Wait(1.2f);
		Assert.False(effects[1].particleEmitter.emit);

		// Once the hint has gone, a magnet brings no hint again.
		Assert.False(PlayerLevel.Shown(hint));
		PlayerLevel.WalkTo(new Vector3(0, 0, 41), 1);
		Wait(0.5f);
		Assert.Equal(3, PlayerLevel.Sounds().Count(s => s == "MagnetPowerup"));
		// The third magnet is taken, as its sound count shows, but no hint appears within a
		// second.
		Assert.False(PlayerLevel.ShownWithin(hint, 1));
		AssertNoErrors();
	}
}
