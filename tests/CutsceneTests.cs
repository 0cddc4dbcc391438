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
		Camera flyby = GameObject.Find("Flyby Camera").camera;
		Camera main = Find<CameraController>().camera;
		PlayerController player = Find<PlayerController>();
		Input.Press(KeyCode.W);
		Wait(1);
		Input.Release(KeyCode.W);
		Assert.True(flyby.enabled);
		Assert.False(main.enabled);
		Assert.NotNull(Drawn("00:00"));
		LevelBits.Near(new Vector3(0, 0.8f, 0), player.transform.position, 0.05f);

		Press(KeyCode.Escape);
		Assert.False(flyby.enabled);
		Assert.True(main.enabled);
		Input.Press(KeyCode.W);
		Wait(1.2f);
		Input.Release(KeyCode.W);
		Assert.NotNull(Drawn("00:01"));
		Assert.True(player.transform.position.z > 5, "the player did not run: " + player.transform.position);
		Assert.Empty(Engine.errors);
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
		Wait(1.5f);
		Assert.Null(GameObject.Find("Frame 1"));
		LevelBits.Near(new Vector3(15, 0, 0), GameObject.Find("Frame 2(Clone)").transform.position, 0.01f);
		Assert.NotNull(Drawn("Cut1-Phi10"));
		Wait(2);
		Assert.Equal(LevelScene.Name, Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}
}
