// J22: robots in their zones; J23: hover bots and their firing squad.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RobotTests : GameTest
{
	// The corners of the level's two robot zones, each 8 wide and 10 deep.
	static readonly Vector3 wanderZone = new Vector3(10, 0, 40), securityZone = new Vector3(10, 0, 54);

	static bool Inside(Vector3 p, Vector3 corner, float margin = 0)
	{
		return p.x > corner.x + margin && p.x < corner.x + 8 - margin && p.z > corner.z + margin && p.z < corner.z + 10 - margin;
	}

	[Fact]
	public void RobotsRoamTheirZoneChaseThePlayerAndBreakUnderFoot()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		BotScript wheel = Find<WheelBotScript>();
		Vector3 start = wheel.transform.position;
		float farthest = 0;
		for (int i = 0; i < 30; i++)
		{
			Wait(0.25f);
			Assert.True(Inside(wheel.transform.position, wanderZone), "left its zone at " + wheel.transform.position);
			farthest = Mathf.Max(farthest, (wheel.transform.position - start).magnitude);
		}
		Assert.True(farthest > 3, "it hardly moved");

		// The security robot spots a player in its zone, chases with its light on and throws them out.
		SecurityBotArea zone = Find<SecurityBotArea>();
		Transform bot = zone.botScript.transform;
		GameObject light = bot.Find("Light Spinner").gameObject;
		PlayerController player = null;
		for (int i = 0; i < 20 && !light.activeSelf; i++)
		{
			// The player steps into the zone ahead of the robot (if that is in the zone).
			Vector3 ahead = bot.position + bot.forward * 3;
			if (Inside(ahead, securityZone, 0.5f))
				player = StoryLevel.Put(new Vector3(ahead.x, 0.8f, ahead.z));
			Wait(0.25f);
		}
		Assert.True(light.activeSelf, "the security robot never saw the player");
		// The alarm sounds while the light spins.
		Assert.Equal(1, zone.audio.volume);
		Wait(3);
		Assert.Contains(AudioSource.started, s => s.clip == "PlayerHit");
		Assert.False(Inside(player.transform.position, securityZone));

		// Landing on a robot breaks it into orbs, whatever its hp.
		AudioSource.started.Clear();
		StoryLevel.Put(wheel.transform.position + new Vector3(0, 2, 0));
		player.rb.velocity = new Vector3(0, -5, 0);
		Wait(1);
		Assert.True(wheel == null, "the robot survived the stomp");
		Assert.Contains(AudioSource.started, s => s.clip == "RobotExplode");
		Assert.Equal(3, Object.FindObjectsOfType(typeof(StarPickup)).Count(o => o.name == "Orb(Clone)"));
		Assert.DoesNotContain(AudioSource.started, s => s.clip == "PlayerHit");
		AssertNoErrors();
	}

	static float Apart(Component a, Component b)
	{
		Vector3 d = a.transform.position - b.transform.position;
		d.y = 0;
		return d.magnitude;
	}

	[Fact]
	public void AHoverBotClosesInFiresAndItsShotThrowsThePlayerBack()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		NormBotScript bot = Find<NormBotScript>();
		PlayerController player = StoryLevel.Put(new Vector3(-17.5f, 0.8f, 74));
		float before = Apart(bot, player);
		bool fired = false;
		for (int i = 0; i < 240 && !AudioSource.started.Any(s => s.clip == "PlayerHit"); i++)
		{
			Step();
			fired |= Object.FindObjectsOfType(typeof(NormBullet)).Length > 0;
		}
		Assert.True(fired);
		// Long after its helmet clip first ran to the end, tracking runs it back.
		Animation anim = bot.GetComponentInChildren<Animation>();
		Assert.True(anim.IsPlaying("helmet2head"), "the helmet stopped for good");
		Assert.InRange(anim["helmet2head"].normalizedTime, 0, 0.5f);
		Assert.Contains(AudioSource.started, s => s.clip == "PlayerHit");
		float hit = Apart(bot, player);
		Assert.True(hit < before - 0.5f, "it did not close in: " + before + " then " + hit);
		Wait(0.8f);
		Assert.True(Apart(bot, player) > hit + 3, "the player was not thrown back");
		AssertNoErrors();
	}

	[Fact]
	public void HoverBotsFireInTurnAndADestroyedOneDropsOut()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		// Invincible, the player stays in their sight however often they are hit.
		StoryLevel.Put(new Vector3(-9, 0.8f, 22));
		Wait(2);
		Assert.True(GameManager.i.invincible);
		// Two of the level's hover bots, side by side, looking the player's way.
		GameObject original = Find<NormBotScript>().gameObject;
		NormBotScript a = ((GameObject) Object.Instantiate(original, new Vector3(-27, 4, 66), Quaternion.identity)).GetComponent<NormBotScript>();
		NormBotScript b = ((GameObject) Object.Instantiate(original, new Vector3(-23, 4, 66), Quaternion.identity)).GetComponent<NormBotScript>();
		Object.Destroy(original);
		StoryLevel.Put(new Vector3(-25, 0.8f, 73.5f));

		// Which bot each new shot leaves from; B is destroyed after 5 s.
		string shooters = "";
		HashSet<NormBullet> seen = new HashSet<NormBullet>();
		for (int i = 0; i < 60 * 8; i++)
		{
			if (i == 60 * 5)
			{
				Object.Destroy(b.gameObject);
				shooters += "|";
			}
			Step();
			foreach (NormBullet bullet in Object.FindObjectsOfType(typeof(NormBullet)))
				if (seen.Add(bullet))
					shooters += b != null && (bullet.transform.position - b.transform.position).magnitude < (bullet.transform.position - a.transform.position).magnitude ? "B" : "A";
		}
		// A burst of three every 1.5 s, the bots taking turns; once B is gone A fires every time.
		Assert.Equal("AAABBBAAA|AAAAAA", shooters);
		AssertNoErrors();
	}

	[Fact]
	public void ABigHoverBotShotRacesAboutAndHoldsItsFire()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		NormBotScriptBig big = StoryLevel.BigHoverBot(new Vector3(-25, 4, 70), Quaternion.Euler(0, 180, 0));
		StoryLevel.Put(new Vector3(-25, 0.8f, 62));
		// One blaster shot, 1 s before its 3 s firing timer comes round.
		Wait(2);
		Input.Press(KeyCode.Z);
		Step(3);
		Input.Release(KeyCode.Z);
		Wait(0.2f);
		Assert.Equal(4, big.GetComponent<Hittable>().hp);
		float fastest = 0;
		for (int i = 0; i < 100; i++)
		{
			Step();
			fastest = Mathf.Max(fastest, big.rigidbody.velocity.magnitude);
			Assert.Empty(Object.FindObjectsOfType(typeof(NormBullet)));
		}
		Assert.True(fastest > 30, "it did not race about: " + fastest);
		AssertNoErrors();
	}

	[Fact]
	public void AShotBigHoverBotInTheOpenTurnsEverySecondOfItsPanic()
	{
		PlayerLevel.Small(() => LevelScene.HoverBot(new Vector3(0, 4, 12)));
		Object.Destroy(GameObject.Find("Hover Bot Pen"));
		NormBotScriptBig big = StoryLevel.BigHoverBot(new Vector3(0, 4, 12), Quaternion.Euler(0, 180, 0));
		Hittable body = big.GetComponent<Hittable>();
		Wait(1);
		// One blaster shot.
		Input.Press(KeyCode.Z);
		Step(3);
		Input.Release(KeyCode.Z);
		for (int i = 0; i < 60 && body.hp == 5; i++)
			Step();
		Assert.Equal(4, body.hp);
		// No wall to bounce off: the heading it races along just before and after its first second.
		Wait(0.9f);
		Vector3 first = PlayerLevel.Flat(big.rigidbody.velocity);
		Wait(1);
		Vector3 second = PlayerLevel.Flat(big.rigidbody.velocity);
		Assert.True(Vector3.Angle(first, second) > 5, "it kept its heading: " + first + " then " + second);
		AssertNoErrors();
	}
}
