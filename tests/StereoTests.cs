// J33: stereo 3D and the second cameras.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Enters the story level and checks CameraController's extra cameras. Turning on the 3D toggle in
/// the options menu swaps the glow effect for a second-eye camera that renders to a texture, and a
/// scene reload restores it from the "threeD" pref. The alt camera follows the rig 1000 units up,
/// and once a portal opens, its near clip plane is pulled out to the portal's depth.
/// </summary>
public class StereoTests : GameTest
{
	[Fact]
	public void The3DToggleRendersTheSecondEyeAndSticksAcrossLoads()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		CameraController rig = Find<CameraController>();
		Assert.False(rig.threeDCamera.enabled);
		Assert.True(rig.glowEffect.enabled);
		// The alt camera sees the other dimension from the same place.
		Wait(0.5f);
		LevelBits.Near(rig.transform.position + new Vector3(0, 1000, 0), rig.altCamera.transform.position, 0.01f);
		Assert.Equal(rig.transform.rotation, rig.altCamera.transform.rotation);

		Click("options");
		Step();
		// The toggles have no label to click by name, so the third drawn toggleButton, the 3D one,
		// is clicked at its centre.
		Rect toggle = GUI.drawn.Where(d => d.style == "toggleButton").ElementAt(2).rect;
		Click(toggle.center.x, toggle.center.y);
		Step();
		Click("Done");
		Step();
		Assert.Null(Drawn("Options"));
		Assert.Equal(1, PlayerPrefs.GetInt("threeD"));
		Assert.True(rig.threeDCamera.enabled);
		Assert.False(rig.glowEffect.enabled);
		Assert.NotNull(rig.threeDCamera.targetTexture);
		Assert.NotEqual(rig.camera.projectionMatrix, rig.threeDCamera.projectionMatrix);

		// The reload makes a new rig, so it is found again; its 3D state can only come from the
		// saved pref.
		LoadManager.i.Load(LevelScene.Name);
		Step(2);
		Press(KeyCode.Escape);
		rig = Find<CameraController>();
		Assert.True(rig.threeDCamera.enabled);
		Assert.False(rig.glowEffect.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void TheAltCameraShowsTheOtherDimensionFromAnOpenPortalOn()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		CameraController rig = Find<CameraController>();
		StoryLevel.Put(new Vector3(-5, 0.8f, 45));
		Wait(0.5f);
		Assert.Equal(rig.camera.nearClipPlane, rig.altCamera.nearClipPlane);

		// The portal switch, shot: the portal opens in view.
		Input.Press(KeyCode.Z);
		Wait(0.2f);
		Input.Release(KeyCode.Z);
		Wait(1);
		Transform portal = GameObject.Find("Portal A").transform;
		// The portal's distance along the view direction. The alt camera's near plane is expected
		// to match it to 2 places, so the other dimension is drawn only from the portal plane
		// onward.
		float depth = Vector3.Dot(rig.transform.forward, portal.position - rig.transform.position);
		Assert.True(depth > 1);
		Assert.Equal(depth, rig.altCamera.nearClipPlane, 2);
		AssertNoErrors();
	}
}
