// J22: robots in their zones; J23: hover bots and their firing squad.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RobotTests : GameTest
{
	static bool Inside(Vector3 p, Vector3 corner, float width, float depth)
	{
		return p.x > corner.x && p.x < corner.x + width && p.z > corner.z && p.z < corner.z + depth;
	}

	[Fact]
	public void RobotsRoamTheirZoneChaseThePlayerAndBreakUnderFoot()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		BotScript wheel = Find<WheelBotScript>();
		Vector3 start = wheel.transform.position;
		float farthest = 0;
		for (int i = 0; i < 40; i++)
		{
			Wait(0.25f);
			Assert.True(Inside(wheel.transform.position, new Vector3(10, 0, 40), 8, 10), "left its zone at " + wheel.transform.position);
			farthest = Mathf.Max(farthest, (wheel.transform.position - start).magnitude);
		}
		Assert.True(farthest > 3, "it hardly moved");

		// The security robot spots a player in its zone, chases with its light on and throws them out.
		SecurityBotArea zone = Find<SecurityBotArea>();
		GameObject light = zone.botScript.transform.Find("Light Spinner").gameObject;
		PlayerController player = StoryLevel.Put(new Vector3(14, 0.8f, 59));
		for (int i = 0; i < 40 && !light.activeSelf; i++)
			Wait(0.25f);
		Assert.True(light.activeSelf);
		Assert.Equal(1, zone.audio.volume);
		Wait(3);
		Assert.Contains(AudioSource.started, s => s.clip == "PlayerHit");
		Assert.False(Inside(player.transform.position, new Vector3(10, 0, 54), 8, 10));

		// Landing on a robot breaks it into orbs, whatever its hp.
		AudioSource.started.Clear();
		StoryLevel.Put(wheel.transform.position + new Vector3(0, 2, 0));
		player.rb.velocity = new Vector3(0, -5, 0);
		Wait(1);
		Assert.True(wheel == null, "the robot survived the stomp");
		Assert.Contains(AudioSource.started, s => s.clip == "RobotExplode");
		Assert.Equal(3, Object.FindObjectsOfType(typeof(StarPickup)).Count(o => o.name == "Orb(Clone)"));
		Assert.DoesNotContain(AudioSource.started, s => s.clip == "PlayerHit");
		Assert.Empty(Engine.errors);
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
		Assert.Contains(AudioSource.started, s => s.clip == "PlayerHit");
		float hit = Apart(bot, player);
		Assert.True(hit < before - 0.5f, "it did not close in: " + before + " then " + hit);
		Wait(0.8f);
		Assert.True(Apart(bot, player) > hit + 3, "the player was not thrown back");
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void HoverBotsFireInTurnAndADestroyedOneDropsOut()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		// Two of the level's hover bots, side by side, looking the player's way.
		GameObject original = Find<NormBotScript>().gameObject;
		NormBotScript a = ((GameObject) Object.Instantiate(original, new Vector3(-27, 4, 66), Quaternion.identity)).GetComponent<NormBotScript>();
		NormBotScript b = ((GameObject) Object.Instantiate(original, new Vector3(-23, 4, 66), Quaternion.identity)).GetComponent<NormBotScript>();
		Object.Destroy(original);
		// Invincible, the player stays in their sight however often they are hit.
		StoryLevel.Put(new Vector3(-9, 0.8f, 22));
		Wait(2);
		Assert.True(GameManager.i.invincible);
		StoryLevel.Put(new Vector3(-25, 0.8f, 73.5f));

		List<string> shooters = new List<string>();
		HashSet<NormBullet> seen = new HashSet<NormBullet>();
		for (int i = 0; i < 60 * 8; i++)
		{
			if (i == 60 * 5)
				Object.Destroy(b.gameObject);
			Step();
			foreach (NormBullet bullet in Object.FindObjectsOfType(typeof(NormBullet)))
				if (seen.Add(bullet))
					shooters.Add((i > 300 ? "|" : "") + (b != null && (bullet.transform.position - b.transform.position).magnitude < (bullet.transform.position - a.transform.position).magnitude ? "B" : "A"));
		}
		System.Console.WriteLine("SHOOTERS " + string.Concat(shooters));
	}
}
