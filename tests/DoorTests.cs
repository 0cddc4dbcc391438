// J21: doors and camera attention.
using System.Linq;
using UnityEngine;
using Xunit;

public class DoorTests : GameTest
{
	[Fact]
	public void DoorsOpenOnASwitchAndWhenWalkedThroughWhileTheCameraLooks()
	{
		PlayerController player = LevelBits.LoadLevel();
		Animation shop = null;
		Transform watcher = null;
		Engine.Build(() =>
		{
			GameObject go = new GameObject("Shop Door");
			// On Unity's Ignore Raycast layer, with a 4 × 3 × 1 trigger box that spans z 3.5 to
			// 4.5.
			go.layer = LevelScene.IgnoreRaycastLayer;
			go.transform.position = new Vector3(0, 1, 4);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(4, 3, 1);
			box.isTrigger = true;
			shop = LevelScene.Anim(go, false, "ShopOpen:0.5");
			AnimateDoor door = go.AddComponent<AnimateDoor>();
			// Supermarket mode opens the door when the player walks into the trigger, and it plays
			// a chime.
			door.supermarketMode = true;
			door.soundEffect = LevelScene.Crumb("ShopChime", 1);
			watcher = new GameObject("Watcher").transform;
			watcher.position = new Vector3(6, 3, 10);
			watcher.gameObject.AddComponent<LookAtPlayer>();
		});
		Input.Press(KeyCode.W);
		// The door begins playing as the player reaches the trigger, somewhere between z 2.5 and
		// 4.5.
		for(int i = 0; i < 60 && !shop.isPlaying; i++)
			Step();
		Assert.InRange(player.transform.position.z, 2.5f, 4.5f);
		while(player.transform.position.z < 6)
			Step();
		Input.Release(KeyCode.W);
		Wait(1);
		// A second after walking out, the animation is back at 0 and two chimes have played, which
		// fits one opening and one shutting.
		Assert.Equal(0, shop["ShopOpen"].normalizedTime);
		Assert.Equal(2, AudioSource.started.Count(s => s.clip == "ShopChime"));
		// The LookAtPlayer object faces the player to within a degree.
		Assert.True(Vector3.Angle(watcher.forward, player.transform.position - watcher.position) < 1);

		LevelBits.ShootDown(GameObject.Find("Switch Target").GetComponent<HittableToActivate>());
		Wait(0.3f);
		Animation door = GameObject.Find("Door").animation;
		Assert.InRange(door["DoorOpen"].normalizedTime, 0.1f, 0.9f);
		// While the level's switch opens its door, input is blocked, the clock is paused and the
		// camera turns to face the door.
		Assert.True(InputManager.blocked && GameManager.i.clockPaused);
		Vector3 toDoor = door.transform.position - player.transform.position;
		// The yaw from +z towards +x, Unity's convention for turning about y, is compared with the
		// camera's yaw to within 3 degrees.
		float bearing = (float) System.Math.Atan2(toDoor.x, toDoor.z) * Mathf.Rad2Deg;
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, bearing, 0), Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0)) < 3);
		Wait(1.2f);
		Assert.Equal(1, door["DoorOpen"].normalizedTime);
		Assert.False(InputManager.blocked || GameManager.i.clockPaused);
		AssertNoErrors();
	}

	[Fact]
	public void ADoorTurnsBackFromWhereverItIs()
	{
		AnimationState open = null;
		HittableToActivate[] switches = null;
		Engine.Build(() =>
		{
			GameObject go = LevelScene.Box("Door", null, new Vector3(0, 1, 20), new Vector3(3, 3, 0.5f));
			open = LevelScene.Anim(go, false, "DoorOpen:1")["DoorOpen"];
			AnimateDoor door = go.AddComponent<AnimateDoor>();
			door.soundEffect = LevelScene.Crumb("DoorSlide", 1);
			switches = new[] { LevelScene.SwitchTarget("Open", new Vector3(0, 1, 10), door),
				LevelScene.SwitchTarget("Close", new Vector3(5, 1, 10), door), LevelScene.SwitchTarget("Open again", new Vector3(-5, 1, 10), door) };
			// Close inverts its toggle, so shooting it sends the door back.
			switches[1].toggleInvert = true;
		});
		Step();
		LevelBits.ShootDown(switches[0]);
		Wait(0.3f);
		LevelBits.ShootDown(switches[1]);
		float turned = open.normalizedTime;
		Assert.InRange(turned, 0.4f, 0.7f);
		Wait(0.2f);
		// 0.2 s after the reversal, normalizedTime has fallen by 0.15 to 0.25, so the 1 s clip
		// runs backwards at about full speed from where it stood.
		Assert.InRange(open.normalizedTime, turned - 0.25f, turned - 0.15f);
		Wait(0.6f);
		Assert.Equal(0, open.normalizedTime);
		LevelBits.ShootDown(switches[2]);
		Wait(1.2f);
		Assert.Equal(1, open.normalizedTime);
		// One slide sound for each switch shot.
		Assert.Equal(3, AudioSource.started.Count(s => s.clip == "DoorSlide"));
		AssertNoErrors();
	}
}
