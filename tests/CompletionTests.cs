// J28: level completion and the saved records; J29: the music pickup.
using System.Linq;
using UnityEngine;
using Xunit;

public class CompletionTests : GameTest
{
	public CompletionTests()
	{
		// The pickup hands the songs to the player's choice (autoMode off) for the rest of the run.
		Mp3PlayerDelegate.autoMode = true;
	}

	static string Clock()
	{
		return GUI.drawn.Last(d => d.style == "time").text;
	}

	[Fact]
	public void TheExitStopsTheClockShowsTheResultsSavesTheRecordAndRetryReplays()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		// A few seconds into the run the player is on the exit's ledge and runs in.
		Wait(3);
		StoryLevel.Put(new Vector3(0, 1.3f, 78));
		Input.Press(KeyCode.W);
		Wait(0.5f);
		Input.Release(KeyCode.W);
		string stopped = Clock();
		TriggerLevelComplete exit = Find<TriggerLevelComplete>();
		Assert.False(exit.arrow.activeSelf);
		Assert.True(exit.watcherCamera.enabled);
		Wait(1);
		Assert.Equal(stopped, Clock());
		Assert.Null(Drawn("Great Job!"));

		Wait(3);
		Assert.NotNull(Drawn("Great Job!"));
		Assert.Equal(stopped, GUI.drawn.Last(d => d.style == "stat" && d.text.Contains(":")).text);
		Assert.NotNull(Drawn("0 / 14"));
		foreach (string trophy in new[] { "TrophyGearGray", "TrophyMusicGray", "TrophyTimeGold" })
			Assert.NotNull(Drawn(trophy));
		Assert.Contains(AudioSource.started, s => s.clip == "WinLevel");
		PersistentData record = PersistentData.GetForLevel(LevelScene.Name);
		Assert.Equal(stopped, Utility.toMinuteSeconds(record.time));
		Assert.Equal(PersistentData.Trophy.Gold, record.timeTrophy);
		Assert.Equal(14, record.totalOrbs);
		int fastScore = int.Parse(LevelCompleteManager.i.score);

		Click("Retry");
		Wait(0.5f);
		Assert.Equal(LevelScene.Name, Application.loadedLevelName);
		Assert.Null(Drawn("Great Job!"));
		Assert.Equal("00:00", Clock());
		Assert.Equal(1, Time.timeScale);
		AssertNoErrors();

		// Done after a wave's last level plays the wave's cutscene, whose menu holds no map and so
		// leaves the way back to the map to the menu after it.
		Engine.AddScene("Baked 8", () => { Scenes.Managers(); LevelScene.Build(); });
		Engine.AddScene("Wave2Cutscene", StoryLevel.Comic);
		Engine.LoadLevelNow(3);
		Press(KeyCode.Escape);
		// The same run, only slower, scores less.
		Wait(5);
		WalkInto(new Vector3(0, 1.3f, 78));
		Wait(4);
		Assert.True(int.Parse(LevelCompleteManager.i.score) < fastScore, LevelCompleteManager.i.score + " vs " + fastScore);
		Click("Done");
		Wait(0.5f);
		Assert.Equal("Wave2Cutscene", Application.loadedLevelName);
		Assert.NotNull(Drawn("Comic Page"));
		Assert.True(GameManager.i.nextMainMenuLoadsMap);
		Assert.DoesNotContain(Engine.errors, e => e.Contains("Exception"));
	}

	[Fact]
	public void TheLastLevelsEndIgnoresAToggleFromTheOtherDimensionButNotTheNext()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		Level8Complete end = null;
		Engine.Build(() =>
		{
			end = new GameObject("Level 8 End").AddComponent<Level8Complete>();
			end.explosionPoint1 = end.explosionPoint2 = end.explosionPoint3 = end.transform;
			end.explosionPrefab = LevelScene.Effect("Explosion", 0.5f);
			end.message = new HologramMessage();
			end.message.messageKey = "Lvl1-Isa10";
		});
		// The player is above the cutoff, in the other dimension, when the first toggle comes.
		PlayerController player = StoryLevel.Put(new Vector3(0, 600, 0));
		end.OnToggleOn(0);
		StoryLevel.Put(new Vector3(0, 0.8f, 10));
		Step();
		Assert.False(player.scriptedMotion);
		end.OnToggleOn(0);
		Wait(10);
		Assert.NotNull(Drawn("Great Job!"));
		AssertNoErrors();
	}

	static void WalkInto(Vector3 from)
	{
		StoryLevel.Put(from);
		Input.Press(KeyCode.W);
		Wait(0.4f);
		Input.Release(KeyCode.W);
	}

	[Fact]
	public void TheMusicPickupUnlocksAndPlaysTheSongAndIsAGhostNextVisit()
	{
		const string got = "You got the song from this level! Press enter to open the Bonus Music Player!";
		const string had = "You already had this song, but press enter to open the Bonus Music Player!";
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		Assert.Equal("Music Note", Find<MusicCollectable>().partRenderer.sharedMaterial.name);
		WalkInto(new Vector3(0, 0.8f, 63));
		Wait(0.3f);
		Assert.Null(Find<MusicCollectable>());
		Assert.NotNull(Drawn(got));
		Assert.Contains(AudioSource.started, s => s.clip == "GotMusic");
		Assert.Contains(AudioSource.started, s => s.clip.EndsWith("/Music/2.ogg") && s.source == Find<MusicManager>().current.name);
		Assert.True(PersistentData.MusicForLevel(LevelScene.Name));
		// Enter in the message's window opens the Bonus Music Player; its corner button closes it.
		Press(KeyCode.Return);
		Assert.NotNull(Drawn("Bonus Music Player"));
		Click("music");

		// Back another time, without having finished the level.
		LoadManager.i.Load(LevelScene.Name);
		Step(2);
		Press(KeyCode.Escape);
		AudioSource.started.Clear();
		Assert.Equal("Music Note Ghost", Find<MusicCollectable>().partRenderer.sharedMaterial.name);
		WalkInto(new Vector3(0, 0.8f, 63));
		Wait(0.3f);
		Assert.NotNull(Drawn(had));
		Assert.DoesNotContain(AudioSource.started, s => s.clip == "GotMusic");
		Mp3PlayerDelegate.autoMode = true;
		AssertNoErrors();
	}

	[Fact]
	public void RecordsKeepTheBestAndGiveTrophiesWithGrace()
	{
		Assert.Null(PersistentData.GetForLevel("Baked 2"));
		PersistentData.SetForLevel("Baked 2", false, 50, 120, 30, 8, 10, 3000);
		PersistentData.SetForLevel("Baked 2", true, 70, 100, 25, 5, 10, 2000);
		PersistentData best = PersistentData.GetForLevel("Baked 2");
		Assert.Equal(50, best.time);
		Assert.Equal(8, best.orbs);
		Assert.Equal(3000, best.score);
		Assert.True(best.gotMusic);
		// The targets are the latest ones; 50 s misses gold (25 + 1) but makes silver (100 + 1).
		Assert.Equal(100, best.silverTime);
		Assert.Equal(PersistentData.Trophy.Silver, best.timeTrophy);
		Assert.Equal(PersistentData.Trophy.Silver, best.orbTrophy);
		Assert.False(best.allTrophies);

		PersistentData.SetForLevel("Baked 2", false, 26, 100, 25, 10, 10, 2500);
		best = PersistentData.GetForLevel("Baked 2");
		Assert.Equal(PersistentData.Trophy.Gold, best.timeTrophy);
		Assert.Equal(PersistentData.Trophy.Gold, best.orbTrophy);
		Assert.True(best.allTrophies);
		Assert.Equal(3000, best.score);

		PersistentData.SetForLevel("Baked 3", false, 102, 100, 25, 7, 10, 100);
		Assert.Equal(PersistentData.Trophy.None, PersistentData.GetForLevel("Baked 3").timeTrophy);
		Assert.Equal(PersistentData.Trophy.None, PersistentData.GetForLevel("Baked 3").orbTrophy);
	}

	[Fact]
	public void MusicPickedUpBeforeTheFirstFinishIsKept()
	{
		// The pickup saves the song at once; finishing later without it must not take it back.
		PersistentData.SetJustMusicForLevel("Baked 4", true);
		Assert.True(PersistentData.MusicForLevel("Baked 4"));
		PersistentData.SetForLevel("Baked 4", false, 60, 120, 30, 3, 10, 1000);
		Assert.True(PersistentData.MusicForLevel("Baked 4"));
		Assert.True(PersistentData.GetForLevel("Baked 4").gotMusic);
		PersistentData.SetJustMusicForLevel("Baked 4", false);
		Assert.True(PersistentData.MusicForLevel("Baked 4"));
	}
}
