// J24: dimension portals.
using System.Linq;
using UnityEngine;
using Xunit;

public class PortalTests : GameTest
{
	[Fact]
	public void AShotSwitchOpensThePortalThatTakesThePlayerToTheOtherDimension()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		Dimensionator portal = Object.FindObjectsOfType(typeof(Dimensionator)).Cast<Dimensionator>().First(d => d.name == "Portal A");
		Assert.False(portal.renderer.enabled);

		PlayerController player = StoryLevel.Put(new Vector3(-5, 0.8f, 45));
		Input.Press(KeyCode.Z);
		Wait(0.2f);
		Input.Release(KeyCode.Z);
		Wait(1);
		Assert.Contains(AudioSource.started, s => s.clip == "PortalOpen");
		Assert.True(portal.renderer.enabled);
		LevelBits.Near(new Vector3(2, 2, 2), portal.transform.localScale, 0.01f);

		StoryLevel.Put(new Vector3(-10, 0.8f, 48));
		Input.Press(KeyCode.W);
		for (int i = 0; i < 120 && player.transform.position.y < 500; i++)
			Step();
		Assert.InRange(player.transform.position.y, 1000, 1002);
		Assert.Equal("Sky Baked 1 Alt", RenderSettings.skybox.name);
		Assert.Equal(new Color(0.5f, 0.2f, 0.6f, 1), RenderSettings.fogColor);
		Assert.Contains(AudioSource.started, s => s.clip == "PortalTravel");
		Assert.True(Find<DimensionTwist>().enabled);
		// On out of the way, before the portal opens again where the player came out.
		Wait(0.3f);
		Input.Release(KeyCode.W);
		Wait(0.7f);
		Assert.Contains(AudioSource.started, s => s.clip == "PortalClose");
		Assert.False(portal.renderer.enabled);
		AudioSource.started.Clear();
		Wait(2.5f);
		// The switch stays on, so the portal opens again and the twist has worn off.
		Assert.Contains(AudioSource.started, s => s.clip == "PortalOpen");
		Assert.False(Find<DimensionTwist>().enabled);
		Assert.InRange(player.transform.position.y, 1000, 1002);
		AssertNoErrors();
	}

	[Fact]
	public void ATwistStartedDuringAnotherStartsFromTheUntwistedView()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		Camera view = Find<DimensionTwist>().camera;
		Matrix4x4 normal = view.projectionMatrix;
		Press(KeyCode.R);
		Wait(1);
		Press(KeyCode.R);
		// The new twist starts a quarter the size and turned half a circle.
		Assert.Equal(-normal.m00 / 4, view.projectionMatrix.m00, 3);
		Wait(3.1f);
		Assert.False(Find<DimensionTwist>().enabled);
		AssertNoErrors();
	}
}
