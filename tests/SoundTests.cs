// J30: speech, loops and sound emitters.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Loads the level, adds a fountain prefab with PlaySounds, and checks sound through the recorded
/// AudioSource.started list: queued speech lines play one after another, a footstep loop rides on
/// the player, emitters start one sound plus a loop, and mute silences new sources. isSoundOff is
/// static, so it is reset in finally even when an assertion fails.
/// </summary>
public class SoundTests : GameTest
{
	/// <summary>
	/// Every recorded start of the named clip, in order, so the checks can count them with Single,
	/// Empty or Last.
	/// </summary>
	static SoundStart[] Started(string clip)
	{
		return AudioSource.started.Where(s => s.clip == clip).ToArray();
	}

	[Fact]
	public void LinesPlayInTurnLoopsFollowThePlayerAndMuteSilencesAll()
	{
		PlayerController player = LevelBits.LoadLevel();
		AudioManager am = AudioManager.i;
		GameObject fountain = null;
		Engine.Build(() =>
		{
			fountain = LevelBits.Prefab("Fountain");
			PlaySounds sounds = fountain.AddComponent<PlaySounds>();
			sounds.sound = LevelScene.Crumb("Splash", 1);
			sounds.loopForever = LevelScene.Crumb("Water", 1);
		});
		try
		{
			float start = Time.time;
			// Both 1 s lines are queued at once. Line2 must not have started by 2 s, and it is
			// expected to start 2.9 to 3.1 s after queueing, well after Line1's length.
			am.PlayQueued(AudioClip.Create("Line1", 1));
			am.PlayQueued(AudioClip.Create("Line2", 1));
			Wait(2);
			Assert.Single(Started("Line1"));
			Assert.Empty(Started("Line2"));
			Wait(1.5f);
			Assert.InRange(Started("Line2").Single().time - start, 2.9f, 3.1f);

			AudioSource steps = GameObject.Find("AudioLoop: Footsteps").GetComponent<AudioSource>();
			Assert.Same(player.transform, steps.transform.parent);
			Assert.Equal(0, steps.volume);
			// The offset is taken at rest so that, after the walk, the loop can be shown to have
			// moved with the player.
			Vector3 offset = steps.transform.position - player.transform.position;
			Input.Press(KeyCode.W);
			Wait(0.5f);
			Assert.Equal(player.footstepVolume, steps.volume);
			Assert.True(player.transform.position.z > 3);
			LevelBits.Near(player.transform.position + offset, steps.transform.position, 0.001f);
			Input.Release(KeyCode.W);
			Wait(0.5f);
			Assert.Equal(0, steps.volume);
			Assert.True(Started("Footsteps").Single().loop);

			Object.Instantiate(fountain);
			Step();
			Assert.Single(Started("Splash"));
			Assert.True(Started("Water").Single().loop);

			// Once muted, a second fountain adds no Splash start, but its Water loop still starts,
			// muted. Setting the flag also stores PreferenceMute as 1.
			AudioManager.isSoundOff = true;
			Object.Instantiate(fountain);
			Step();
			Assert.Single(Started("Splash"));
			Assert.True(Started("Water").Last().muted);
			Assert.Equal(1, PlayerPrefs.GetInt("PreferenceMute"));
			AssertNoErrors();
		}
		finally
		{
			AudioManager.isSoundOff = false;
		}
	}
}
