// J11: player movement and camera.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	[Fact]
	public void RunsTurnsJumpsGlidesAndLandsWithTheCameraFollowing()
	{
		PlayerLevel.Load();
		PlayerController p = PlayerLevel.Player;
		Transform cam = CameraController.i.transform;
		// A wall just behind the start: the camera comes in front of it, then eases back out.
		Engine.Build(() => LevelScene.Box("Wall", null, new Vector3(0, 3, -3), new Vector3(10, 6, 0.5f)));
		Step(2);
		Assert.InRange(cam.position.z, -2.8f, 0);

		PlayerLevel.Hold(KeyCode.W, 0.5f);
		Assert.InRange(p.transform.position.z, 4, 9);
		Assert.InRange(p.transform.position.x, -0.1f, 0.1f);
		Wait(1);
		Assert.InRange(Vector3.Distance(cam.position, p.transform.position), 7, 8);
		Assert.InRange(p.transform.position.z - cam.position.z, 6, 7.5f);

		PlayerLevel.TurnTo(90);
		Assert.True(p.transform.forward.x > 0.99f, "the player faces the way the camera turned: " + p.transform.forward);
		Assert.InRange(p.transform.position.x - cam.position.x, 6, 7.5f);
		float x = p.transform.position.x;
		PlayerLevel.Hold(KeyCode.W, 0.5f);
		Assert.InRange(p.transform.position.x - x, 4, 9);
		Wait(0.5f);

		float ground = p.transform.position.y;
		Assert.InRange(JumpTop(0.04f), ground + 1, ground + 4);
		Assert.InRange(JumpTop(0.2f), ground + 6, ground + 12);
		Assert.Equal(2, PlayerLevel.Sounds().Count(s => s == "Jump"));
		Assert.Equal(2, PlayerLevel.Sounds().Count(s => s == "Land"));

		// Held on from the jump, the glider opens at the top and slows the fall; the camera has
		// zoomed out.
		Input.Press(KeyCode.Space);
		Wait(0.6f);
		Assert.Equal(PlayerController.FallingState.Freefall, p.fallingState);
		Assert.InRange(Vector3.Distance(cam.position, p.transform.position), 10, 12);
		Wait(0.6f);
		Assert.Equal(PlayerController.FallingState.Gliding, p.fallingState);
		Assert.Contains("GliderOpen", PlayerLevel.Sounds());
		float y = p.transform.position.y;
		Wait(0.5f);
		Assert.InRange(y - p.transform.position.y, 0.1f, 1.5f);
		// The wings trail contrails and the wind loop follows the glider.
		Transform contrail = p.transform.Find("ContrailL/Contrail(Clone)");
		Assert.True(contrail.GetComponent<ParticleEmitter>().particleCount > 0, "the contrail lets out no smoke");
		AudioSource wind = GameObject.Find("AudioLoop: GliderWind").audio;
		Assert.Equal(1, wind.volume);
		Input.Release(KeyCode.Space);
		Wait(2);
		Assert.Equal(PlayerController.FallingState.Grounded, p.fallingState);
		Assert.Null(contrail.parent);
		Assert.Equal(0, wind.volume);
		Assert.InRange(p.transform.position.y, ground - 0.05f, ground + 0.05f);
		Assert.Equal(3, PlayerLevel.Sounds().Count(s => s == "Land"));
		AssertNoErrors();
	}

	/// Jumps with space held for the time given; returns the highest point reached.
	static float JumpTop(float held)
	{
		PlayerController p = PlayerLevel.Player;
		float top = p.transform.position.y;
		Input.Press(KeyCode.Space);
		Wait(held);
		Input.Release(KeyCode.Space);
		for(int i = 0; i < 180 && (i < 10 || p.fallingState != PlayerController.FallingState.Grounded); i++)
		{
			Step();
			top = Mathf.Max(top, p.transform.position.y);
		}
		Wait(0.2f);
		return top;
	}

	[Fact]
	public void WithTheDefaultGravityAJumpRisesAndAFallSpeedsUpStepByStep()
	{
		PlayerLevel.Small();
		PlayerController p = PlayerLevel.Player;
		// The controller's own default, 20 units a second squared.
		p.gravityAccel = 20;
		Wait(0.5f);
		float ground = p.transform.position.y;
		Assert.InRange(JumpTop(0.04f), ground + 1, ground + 8);
		// Dropped from high up, it gathers speed over a second instead of at once.
		p.transform.position = new Vector3(0, 40, 0);
		Step(10);
		Assert.InRange(p.rb.velocity.y, -5, -1);
		AssertNoErrors();
	}

	static int Heard(string clip)
	{
		return PlayerLevel.Sounds().Count(s => s == clip);
	}

	[Fact]
	public void AJumpNeedsTheGroundAndAFreshPress()
	{
		PlayerLevel.Small();
		PlayerController p = PlayerLevel.Player;
		Wait(0.5f);
		PlayerLevel.Hold(KeyCode.Space, 0.05f);
		Wait(0.1f);
		PlayerLevel.Hold(KeyCode.Space, 0.05f);
		Assert.Equal(1, Heard("Jump"));
		while(p.rb.velocity.y > 0)
			Step();

		// Held from the fall, the glider opens; held on through the landing, no new jump.
		Input.Press(KeyCode.Space);
		Wait(0.2f);
		Assert.Equal(PlayerController.FallingState.Gliding, p.fallingState);
		for(int i = 0; i < 300 && p.fallingState != PlayerController.FallingState.Grounded; i++)
			Step();
		Wait(0.5f);
		Assert.Equal(PlayerController.FallingState.Grounded, p.fallingState);
		Assert.Equal(1, Heard("Jump"));
		Assert.Equal(1, Heard("GliderOpen"));
		Assert.Equal(1, Heard("Land"));
		Input.Release(KeyCode.Space);
		Wait(0.1f);
		PlayerLevel.Hold(KeyCode.Space, 0.05f);
		Assert.Equal(2, Heard("Jump"));
		AssertNoErrors();
	}
}
