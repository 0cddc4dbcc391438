// J7 music (MusicManager, MenuSong, the Bonus Music Player) and J8 the loading screen.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MusicTests : GameTest
{
	/// The menu, with the songs of the example's level (Song 2) and of level 3 (Song 4) unlocked.
	static MusicManager MenuWithTwoSongs()
	{
		Mp3PlayerDelegate.autoMode = true;
		PersistentData.SetJustMusicForLevel(LevelScene.Name, true);
		PersistentData.SetJustMusicForLevel("Baked 3", true);
		Scenes.Register();
		Engine.LoadLevelNow(1);
		Step();
		return MusicManager.i;
	}

	static void Tap(string textOrStyle)
	{
		Click(textOrStyle);
		Step();
	}

	static int Starts(string song)
	{
		return AudioSource.started.Count(s => s.clip.EndsWith("/Music/" + song + ".ogg"));
	}

	[Fact]
	public void MenuSongFadesIntoAPickedSongThatPausesSkipsAndMutes()
	{
		MusicManager music = MenuWithTwoSongs();
		Assert.Contains(AudioSource.started, s => s.clip == "MenuSong");
		Wait(2);
		Tap("music");
		Assert.Equal(new[] { "Song 2", "Song 4" }, GUI.drawn.Where(d => d.kind == "SelectionGrid").Select(d => d.text));

		Tap("Song 4");
		Step();
		Assert.Equal(1, Starts("4"));
		Assert.True(music.waiting.volume > 0.3f, "the menu song stopped at once");
		Wait(1.5f);
		Assert.Equal(0.5f, music.current.volume, 2);
		Assert.Equal(0, music.waiting.volume, 2);
		Assert.Equal(Drawn("Song 4").rect.y, Drawn("SongPlaying").rect.y, 0);

		Tap("play");
		Assert.False(music.current.isPlaying);
		Tap("play");
		Assert.True(music.current.isPlaying);
		Tap("next");
		Step();
		Assert.Equal(1, Starts("2"));
		Tap("mute");
		Assert.Equal(1, PlayerPrefs.GetInt("PreferenceMute"));
		Assert.True(AudioListener.pause);
		Tap("close");
		Assert.Null(Drawn("Bonus Music Player"));
		AssertNoErrors();
	}

	[Fact]
	public void AFinishedSongIsFollowedOrRepeatedAndAutoGivesBackTheLevelSong()
	{
		MusicManager music = MenuWithTwoSongs();
		Tap("music");
		Tap("Song 2");
		Tap("close");
		Wait(10);
		Assert.Equal(1, Starts("4"));

		// The picked song plays on into the level; the player's auto switch brings the level's own song.
		Engine.LoadLevelNow(2);
		Press(KeyCode.Space);
		Assert.DoesNotContain(AudioSource.started, s => s.clip == "Level1Music");
		Tap("music");
		Tap("Bonus Music Player");
		Assert.Contains(AudioSource.started, s => s.clip == "Level1Music");

		Tap("Song 2");
		Tap("repeat");
		Wait(10.5f);
		Assert.Equal(3, Starts("2"));
		Assert.Equal(1, Starts("4"));
		Assert.True(music.current.isPlaying);
		AssertNoErrors();
	}

	[Fact]
	public void ASongWhoseFileIsMissingIsPassedOver()
	{
		// A data folder whose music lacks Song 4's file; Song 6 is unlocked too.
		DataWithOnly("Localize.txt", "Keys.txt", "Music/2.ogg", "Music/6.ogg");
		PersistentData.SetJustMusicForLevel("Baked 5", true);
		MenuWithTwoSongs();
		Tap("music");
		Tap("Song 4");
		Step();
		Assert.Null(Drawn("Loading..."));
		Tap("Song 2");
		Wait(10);
		Assert.Equal(1, Starts("6"));
		AssertNoErrors();
	}

	[Fact]
	public void LoadingScreenStaysUntilTheLevelCanLoadThenLoadsItWithItsVoiceOvers()
	{
		// The level is still streaming: only the menus can load.
		Engine.AddScene(Scenes.Title, Scenes.BuildTitle);
		Engine.AddScene(Scenes.Menu, Scenes.BuildMainMenu);
		Engine.LoadLevelNow(1);
		Step();
		Click("levelIconUnlocked");
		Step();
		Click(1170, 400);
		Wait(1.5f);
		// 80% the level's stream (none yet), 20% its voice-overs (all in).
		GUIDrawn loading = GUI.drawn.Last(d => d.window >= 0 && d.kind == "Label");
		Assert.Equal("Loading...\n" + string.Format("{0:p0}", 0.2f), loading.text);
		Assert.Equal(1, loading.alpha, 1);
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);

		Engine.AddScene(LevelScene.Name, () => { Scenes.Managers(); LevelScene.Build(); });
		Step(3);
		Assert.Equal(LevelScene.Name, Application.loadedLevelName);
		Assert.DoesNotContain(GUI.drawn, d => d.window >= 0);
		Assert.NotNull(AudioManager.i.GetVoiceOver("Lvl1-Dof20"));
		AssertNoErrors();
	}
}
