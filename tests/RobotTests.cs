// J22: robots in their zones; J23: hover bots and their firing squad.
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
		StoryLevel.Put(wheel.transform.position + new Vector3(0, 2, 0));
		player.rb.velocity = new Vector3(0, -5, 0);
		Wait(1);
		Assert.True(wheel == null, "the robot survived the stomp");
		Assert.Contains(AudioSource.started, s => s.clip == "RobotExplode");
		Assert.Equal(3, Object.FindObjectsOfType(typeof(StarPickup)).Count(o => o.name == "Orb(Clone)"));
		Assert.NotEqual(PlayerController.FallingState.Stunned, player.fallingState);
		Assert.Empty(Engine.errors);
	}
}
