// J27: cutscenes: the level-start fly-by, and the comic and still-frame cutscenes between levels.
using System.Linq;
using UnityEngine;
using Xunit;

public class CutsceneTests : GameTest
{
	[Fact]
	public void TheFlybyHoldsTheLevelUntilAnyKeySkipsIt()
	{
		StoryLevel.Enter();
		// The fly-by camera is found by its name; the main camera is the CameraController's.
		Camera flyby = GameObject.Find("Flyby Camera").camera;
		Camera main = Find<CameraController>().camera;
		PlayerController player = Find<PlayerController>();
		Wait(1.5f);
		Assert.True(flyby.enabled);
		Assert.False(main.enabled);
		// During the fly-by the main camera is off, input is blocked and the clock shows 00:00.
		Assert.True(InputManager.blocked);
		Assert.NotNull(Drawn("00:00"));

		// Escape skips the fly-by and hands the view back to the main camera at once.
		Press(KeyCode.Escape);
		Assert.False(flyby.enabled);
		Assert.True(main.enabled);
		Input.Press(KeyCode.W);
		Wait(1.2f);
		Input.Release(KeyCode.W);
		// The clock reads 00:01 after 1.2 s of running, so it started at the skip.
		Assert.NotNull(Drawn("00:01"));
		Assert.True(player.transform.position.z > 5, "the player did not run: " + player.transform.position);
		// A cutscene started after the skip runs its own length, past the skipped one's end.
		CutsceneManager.i.StartAnimation(flyby.transform);
		Wait(1);
		Assert.True(CutsceneManager.i.isPlaying() && InputManager.blocked);
		// After 1 + 2.1 s the restarted animation has ended and input is free again.
		Wait(2.1f);
		Assert.False(InputManager.blocked);
		AssertNoErrors();
	}

	[Fact]
	public void ASkippedFlybyDoesNotRestartTheClockWhenItsClipWouldHaveEnded()
	{
		// The exit, reached before the 3 s fly-by would have ended, stops the clock for good.
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		StoryLevel.Put(new Vector3(0, 1.3f, 78));
		Input.Press(KeyCode.W);
		Wait(0.5f);
		Input.Release(KeyCode.W);
		string stopped = GUI.drawn.Last(d => d.style == "time").text;
		Wait(3);
		// Three seconds on, input is still blocked and the main camera is still off.
		Assert.True(InputManager.blocked);
		Assert.False(Find<CameraController>().camera.enabled);
		Wait(1);
		// The results screen and the saved record both show the clock as it stood when the exit
		// was reached.
		Assert.Equal(stopped, GUI.drawn.Last(d => d.style == "stat" && d.text.Contains(":")).text);
		Assert.Equal(stopped, Utility.toMinuteSeconds(PersistentData.GetForLevel(LevelScene.Name).time));
		AssertNoErrors();
	}

	[Fact]
	public void AComicRunsItsFramesAndSubtitlesThenLoadsTheLevel()
	{
		Scenes.Register();
		Engine.AddScene("Level1Cutscene", StoryLevel.Comic);
		Engine.LoadLevelNow(0);
		Step();
		Engine.LoadLevelNow(3);
		Wait(0.5f);
		Assert.NotNull(Drawn("Comic Page"));
		Assert.NotNull(Drawn("Cut1-Can10"));
		Assert.Contains(AudioSource.started, s => s.clip == "ComicWhoosh");
		Wait(1.7f);
		// By 2.2 s the first frame is gone, the second frame's clone sits at x 15 and the next
		// subtitle key is drawn.
		Assert.Null(GameObject.Find("Frame 1"));
		LevelBits.Near(new Vector3(15, 0, 0), GameObject.Find("Frame 2(Clone)").transform.position, 0.01f);
		Assert.NotNull(Drawn("Cut1-Phi10"));
		Wait(1.8f);
		// About 4 s in, the comic ends by loading the level.
		Assert.Equal(LevelScene.Name, Application.loadedLevelName);
		AssertNoErrors();
	}
}
