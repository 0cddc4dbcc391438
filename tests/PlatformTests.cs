// J19: platforms a switch drives; J20: platforms and surfaces that always move.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its objects with Engine.Build, steps simulated time, and checks positions with
/// LevelBits.Near or ranges; platform durations are set to whole or half seconds, so the waits line
/// up with the ends of trips.
/// </summary>
public class PlatformTests : GameTest
{
	/// <summary>
	/// Builds a 3 by 0.5 by 3 box at 'at' and a separate empty object named name + " end" at 'top';
	/// callers find that object by name to set a platform's end or waypoint, so each lift name must
	/// be unique in the scene.
	/// </summary>
	static GameObject Lift(string name, Vector3 at, Vector3 top)
	{
		GameObject go = LevelScene.Box(name, null, at, new Vector3(3, 0.5f, 3));
		new GameObject(name + " end").transform.position = top;
		return go;
	}

	[Fact]
	public void SwitchedPlatformTravelsCarriesReturnsAndStops()
	{
		GameObject lift = null, crate = null;
		HittableToActivate go = null, stop = null;
		Engine.Build(() =>
		{
			lift = Lift("Lift", Vector3.zero, new Vector3(0, 4, 0));
			ABPlatform platform = lift.AddComponent<ABPlatform>();
			platform.end = GameObject.Find("Lift end").transform;
			platform.duration = 1;
			platform.enabled = false;
			crate = LevelScene.Box("Crate", null, new Vector3(0, 0.75f, 0), Vector3.one);
			crate.AddComponent<Rigidbody>();
			go = LevelScene.SwitchTarget("Go switch", new Vector3(0, 1, 10), platform);
			stop = LevelScene.SwitchTarget("Stop switch", new Vector3(5, 1, 10), platform);
			// With toggleInvert set, hitting this switch halts the lift where it is instead of
			// starting it.
			stop.toggleInvert = true;
		});
		Wait(0.5f);
		LevelBits.Near(Vector3.zero, lift.transform.position, 0.01f);

		// With duration 1 the lift reaches y 4 after one second, carrying the crate, and is back
		// at the origin after another, so it goes there and back on its own.
		LevelBits.ShootDown(go);
		Wait(1);
		LevelBits.Near(new Vector3(0, 4, 0), lift.transform.position, 0.3f);
		Assert.True(crate.transform.position.y > 4.3f, "the crate rides up: " + crate.transform.position);
		Wait(1);
		LevelBits.Near(Vector3.zero, lift.transform.position, 0.3f);
		// 0.4 seconds into the next trip, the stop switch catches the lift mid-way, between y 0.5
		// and 3.5.
		Wait(0.4f);

		LevelBits.ShootDown(stop);
		Vector3 stopped = lift.transform.position;
		Assert.InRange(stopped.y, 0.5f, 3.5f);
		Wait(1);
		LevelBits.Near(stopped, lift.transform.position, 0.01f);
		AssertNoErrors();
	}

	[Fact]
	public void EachSwitchedPlatformKindRunsItsCourse()
	{
		GameObject stopper = null, returner = null, slowBack = null, fan = null, block = null, slider = null;
		WaypointFanPlatform fanPlatform = null;
		Engine.Build(() =>
		{
			stopper = Lift("Stopper", Vector3.zero, new Vector3(0, 2, 0));
			returner = Lift("Returner", new Vector3(5, 0, 0), new Vector3(5, 2, 0));
			slowBack = Lift("Slow back", new Vector3(10, 0, 0), new Vector3(10, 2, 0));
			// The tests show how the three kinds differ: the stopper waits at the top until
			// toggled again, the returner comes back after its 0.5-second delay, and the
			// adjustable one takes secondDuration seconds on the way back.
			ABPlatform[] abs = { stopper.AddComponent<ABStopPlatform>(), returner.AddComponent<ABAPlatform>(), slowBack.AddComponent<ABPlatformAdjustable>() };
			returner.GetComponent<ABAPlatform>().delay = 0.5f;
			slowBack.GetComponent<ABPlatformAdjustable>().secondDuration = 2;
			foreach(ABPlatform p in abs)
			{
				// p.name is the object's name, so this finds "Stopper end", "Returner end" and
				// "Slow back end".
				p.end = GameObject.Find(p.name + " end").transform;
				p.duration = 1;
				p.enabled = false;
			}
			fan = LevelScene.Box("Fan", null, new Vector3(15, 0, 0), Vector3.one);
			fanPlatform = fan.AddComponent<WaypointFanPlatform>();
			fanPlatform.duration = 1;
			fanPlatform.waypoints = new[] { new GameObject("Fan 1").transform, new GameObject("Fan 2").transform };
			fanPlatform.waypoints[0].position = new Vector3(15, 2, 0);
			fanPlatform.waypoints[1].position = new Vector3(17, 2, 0);
			block = LevelScene.Box("Collapsing", null, new Vector3(20, 3, 0), Vector3.one);
			CollapsingBlock collapsing = block.AddComponent<CollapsingBlock>();
			// Each phase takes 0.5 seconds: it shakes, falls, then recovers.
			collapsing.shakeTime = collapsing.fallTime = collapsing.recoverTime = 0.5f;
			collapsing.enabled = false;
			// The floor's top is at 1.5 + 0.5 = 2, under the block, which is what the block lands
			// on.
			LevelScene.Box("Floor", null, new Vector3(20, 1.5f, 0), new Vector3(2, 1, 2));
			slider = LevelScene.Box("Slider", null, new Vector3(25, 0, 0), Vector3.one);
			MoveWhenActivated move = slider.AddComponent<MoveWhenActivated>();
			move.endPosition = new Vector3(0, 0, 3);
			move.timeToLerp = 1;
		});
		Step();
		ToggleableScript[] all = { stopper.GetComponent<ABPlatform>(), returner.GetComponent<ABPlatform>(), slowBack.GetComponent<ABPlatform>(), block.GetComponent<CollapsingBlock>() };
		// The fan is toggled twice with different second arguments; the checks show it ends at its
		// first waypoint, and a later toggle with 2 takes it to the second.
		ToggleableScript.ToggleOn(all, 0, false);
		ToggleableScript.ToggleOn(new ToggleableScript[] { fanPlatform }, 2, false);
		ToggleableScript.ToggleOn(new ToggleableScript[] { fanPlatform }, 1, false);
		slider.SendMessage("Activate");

		Wait(0.4f);
		// At 0.4 seconds the block is still shaking in place, within 0.01 of its start.
		LevelBits.Near(new Vector3(20, 3, 0), block.transform.position, 0.01f);
		Wait(0.5f);
		// It falls onto the floor (top at 2) and rests there, tilted by the shake.
		Assert.InRange(block.transform.position.y, 2.5f, 2.75f);
		// At 1.2 seconds each lift is at its top; the slow one is given 0.3 of slack.
		Wait(0.3f);
		LevelBits.Near(new Vector3(0, 2, 0), stopper.transform.position);
		LevelBits.Near(new Vector3(5, 2, 0), returner.transform.position);
		LevelBits.Near(new Vector3(10, 2, 0), slowBack.transform.position, 0.3f);
		LevelBits.Near(new Vector3(15, 2, 0), fan.transform.position);
		LevelBits.Near(new Vector3(25, 0, 3), slider.transform.position);
		// At 2.0 seconds the block is back up, and the slow lift is halfway down: it topped out
		// after 1 second and is 1 second into its 2-second return, so y is 1.
		Wait(0.8f);
		LevelBits.Near(new Vector3(20, 3, 0), block.transform.position);
		LevelBits.Near(new Vector3(0, 2, 0), stopper.transform.position);
		LevelBits.Near(new Vector3(10, 1, 0), slowBack.transform.position, 0.3f);
		LevelBits.Near(new Vector3(15, 2, 0), fan.transform.position);

		// Toggling the stopper again brings it down, and after 1.2 seconds it is at the origin, as
		// the returner is.
		ToggleableScript.ToggleOn(new ToggleableScript[] { stopper.GetComponent<ABPlatform>() }, 0, false);
		ToggleableScript.ToggleOn(new ToggleableScript[] { fanPlatform }, 2, false);
		Wait(1.2f);
		LevelBits.Near(new Vector3(0, 0, 0), stopper.transform.position);
		LevelBits.Near(new Vector3(5, 0, 0), returner.transform.position);
		LevelBits.Near(new Vector3(17, 2, 0), fan.transform.position);
		// Half a second later neither has moved, so both stop at their start instead of cycling.
		Wait(0.5f);
		LevelBits.Near(new Vector3(0, 0, 0), stopper.transform.position);
		LevelBits.Near(new Vector3(5, 0, 0), returner.transform.position);
		AssertNoErrors();
	}

	[Fact]
	public void AlwaysMovingPlatformsFollowTheirPathBobSpinAndScroll()
	{
		GameObject path = null, crate = null, bob = null, belt = null;
		Engine.Build(() =>
		{
			path = Lift("Path", Vector3.zero, new Vector3(0, 3, 0));
			WaypointPlatform p = path.AddComponent<WaypointPlatform>();
			p.duration = 1;
			p.waypoints = new[] { GameObject.Find("Path end").transform, new GameObject("Path 2").transform };
			// With duration 1 per leg the path visits (0,3,0) at 1 second and (4,3,0) at 2
			// seconds, and returns to its start at 3 seconds.
			p.waypoints[1].position = new Vector3(4, 3, 0);
			crate = LevelScene.Box("Crate", null, new Vector3(0, 0.75f, 0), Vector3.one);
			crate.AddComponent<Rigidbody>();
			bob = LevelScene.Box("Bobber", null, new Vector3(10, 0, 0), Vector3.one);
			BobbingSpinningPlatform b = bob.AddComponent<BobbingSpinningPlatform>();
			b.bobVector = new Vector3(0, 1, 0);
			b.rotation = new Vector3(0, 100, 0);
			belt = LevelScene.Box("Belt", null, new Vector3(20, 0, 0), new Vector3(1, 0.2f, 1));
			belt.AddComponent<MeshRenderer>();
			ConveyorController c = belt.AddComponent<ConveyorController>();
			c.scrollMesh = belt.GetComponent<MeshRenderer>();
			// At 2 units a second the belt is near x 20.6 after 0.3 seconds; the later range
			// allows it to have turned back on reaching distance 1.
			c.velocities = new[] { 2f };
			c.distance = 1;
		});
		Wait(0.3f);
		Assert.InRange(belt.transform.position.x, 20.5f, 20.7f);
		Wait(0.5f);
		Assert.InRange(belt.transform.position.x, 20.4f, 20.8f);
		// A texture offset below -0.4 shows that the belt's material scrolls as well as moves.
		Assert.True(belt.GetComponent<MeshRenderer>().material.mainTextureOffset.y < -0.4f, "the belt scrolls");
		// At 0.8 seconds the bobber is above its start; at 2.4 seconds it is below, so it bobs
		// both ways.
		Assert.InRange(bob.transform.position.y, 1.4f, 1.55f);
		Wait(0.2f);
		LevelBits.Near(new Vector3(0, 3, 0), path.transform.position, 0.2f);
		Assert.True(crate.transform.position.y > 3.4f, "the crate rides up: " + crate.transform.position);
		Quaternion turn = bob.transform.rotation;
		Wait(1);
		LevelBits.Near(new Vector3(4, 3, 0), path.transform.position, 0.2f);
		// At 100 degrees a second about y, one second adds between 100 and 130 degrees of turn.
		Assert.InRange(Quaternion.Angle(turn, bob.transform.rotation), 100, 130);
		Wait(0.4f);
		Assert.InRange(bob.transform.position.y, -0.55f, -0.4f);
		Wait(0.6f);
		LevelBits.Near(Vector3.zero, path.transform.position, 0.2f);
		AssertNoErrors();
	}

	[Fact]
	public void BeltsRunAtTheSwitchedSpeedAndPathsWithoutLoopStopAtTheEnd()
	{
		GameObject belt = null, roller = null, path = null, sync = null;
		ConveyorController conveyor = null;
		Engine.Build(() =>
		{
			belt = LevelScene.Box("Belt", null, Vector3.zero, new Vector3(1, 0.2f, 1));
			conveyor = belt.AddComponent<ConveyorController>();
			// The toggle below passes 1, and half a second later the belt is near x 1.5 = 3 × 0.5,
			// so it runs at the second of these speeds.
			conveyor.velocities = new[] { 1f, 3f };
			conveyor.distance = 100;
			conveyor.enabled = false;
			roller = LevelScene.Box("Roller", null, new Vector3(0, 0, 5), new Vector3(1, 0.2f, 1));
			// The roller is linked to the conveyor and moves by the same amount in x.
			roller.AddComponent<ConveyorChild>().controller = conveyor;
			path = Lift("Path", new Vector3(10, 0, 0), new Vector3(10, 2, 0));
			WaypointPlatform p = path.AddComponent<WaypointPlatform>();
			p.duration = 0.5f;
			// Without loop, the path stops at its only waypoint, reached within 0.5 seconds, and
			// is still there 1.5 seconds in.
			p.loop = false;
			p.waypoints = new[] { GameObject.Find("Path end").transform };
			sync = LevelScene.Box("Sync", null, new Vector3(20, 0, 0), Vector3.one);
			BobbingSpinningPlatformSync b = sync.AddComponent<BobbingSpinningPlatformSync>();
			// With duration 2, at 0.5 seconds, a quarter of the cycle, it is near y 1 and a yaw of
			// 90 degrees.
			b.duration = 2;
			b.bobVector = Vector3.up;
		});
		Step();
		ToggleableScript.ToggleOn(new ToggleableScript[] { conveyor, roller.GetComponent<ConveyorChild>() }, 1, false);
		Wait(0.5f);
		Assert.InRange(belt.transform.position.x, 1.4f, 1.6f);
		Assert.InRange(roller.transform.position.x, 1.4f, 1.6f);
		Assert.InRange(sync.transform.position.y, 0.95f, 1.05f);
		Assert.InRange(sync.transform.eulerAngles.y, 85, 95);
		// After ToggleOff the belt and roller must not move at all; the checks below use exact
		// equality.
		ToggleableScript.ToggleOff(new ToggleableScript[] { conveyor, roller.GetComponent<ConveyorChild>() }, 1, false);
		float stopped = belt.transform.position.x;
		Wait(1);
		Assert.Equal(stopped, belt.transform.position.x);
		Assert.Equal(stopped, roller.transform.position.x);
		LevelBits.Near(new Vector3(10, 2, 0), path.transform.position, 0.01f);
		AssertNoErrors();
	}

	[Fact]
	public void LavaBlockSinksAndTipsUnderThePlayerAndRisesWhenLeft()
	{
		PlayerController player = LevelBits.LoadLevel();
		GameObject block = null;
		Engine.Build(() =>
		{
			block = LevelScene.Box("Lava Block", null, new Vector3(10, 2, 5), new Vector3(3, 1, 3));
			LavaBlock lava = block.AddComponent<LavaBlock>();
			// Bobbing and rotation are zeroed, so only the sinking and the tilt move the block.
			lava.bobAmount = lava.rotationAmount = 0;
			lava.tiltAmount = 5;
		});
		Wait(0.5f);
		LevelBits.Near(new Vector3(10, 2, 5), block.transform.position, 0.01f);
		// The player is set on the block's top, 0.5 to the +x side; the block then sinks by 1 and
		// tips toward +x.
		player.transform.position = new Vector3(10.5f, 3.4f, 5);
		Wait(1.5f);
		LevelBits.Near(new Vector3(10, 1, 5), block.transform.position, 0.05f);
		Assert.InRange(player.transform.position.y, 2.2f, 2.4f);
		Assert.True(block.transform.up.x > 0.02f, "tips toward the player: " + block.transform.up);
		// With the player moved off, the block rises back to y 2 within 1.5 seconds.
		player.transform.position = new Vector3(0, 0.8f, 5);
		Wait(1.5f);
		LevelBits.Near(new Vector3(10, 2, 5), block.transform.position, 0.05f);
		AssertNoErrors();
	}
}
