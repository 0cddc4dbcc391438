// J30: speech, loops and sound emitters.
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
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
			sounds.sound = LevelBits.Crumb("Splash");
			sounds.loopForever = LevelBits.Crumb("Water");
		});
		try
		{
			float start = Time.time;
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

	[Fact]
	public void TimedClipsCutInOverridesOutliveTheCutAndMuteIsSaved()
	{
		PlayerPrefs.SetInt("PreferenceMute", 1);
		Engine.Build(() => Scenes.Managers());
		AudioManager am = AudioManager.i;
		try
		{
			Step();
			Assert.True(AudioManager.isSoundOff);
			Assert.True(AudioListener.pause);
			AudioManager.isSoundOff = false;
			Assert.Equal(0, PlayerPrefs.GetInt("PreferenceMute"));

			AudioSource speech = am.GetSource();
			am.PlayQueued(AudioClip.Create("Line", 2));
			Wait(0.2f);
			am.PlayFor(AudioClip.Create("Jingle", 5), 0.5f, true);
			Assert.Equal("Jingle", speech.clip.name);
			Wait(0.6f);
			Assert.False(speech.isPlaying);

			am.PlayFor(AudioClip.Create("Jingle", 5), 0.5f, false);
			Wait(0.2f);
			am.PlayQueuedOverride(AudioClip.Create("Hint", 1));
			Assert.Equal("Hint", AudioSource.started.Last().clip);
			Wait(0.6f);
			Assert.True(speech.isPlaying);
			Wait(0.6f);
			Assert.False(speech.isPlaying);
			AssertNoErrors();
		}
		finally
		{
			AudioManager.isSoundOff = false;
		}
	}
}
