// The README's walk through the example's scenes: title, Play, the map, the level, a character,
// the run to the exit, the results screen with the record saved, and Done back to the map.
using UnityEngine;
using Xunit;

public class WalkTest : GameTest
{
	[Fact]
	public void TitleToResultsSavesTheRecord()
	{
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Wait(3);
		Assert.NotNull(Drawn("KeyArt"));
		Click("Play");
		Wait(0.5f);
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
		Assert.Contains(AudioSource.started, s => s.clip == "MenuSong");

		Click("levelIconUnlocked");
		Wait(0.5f);
		Assert.NotNull(Drawn("Choose a Character..."));
		// The fourth portrait is Perry.
		Click(1170, 400);
		Wait(1);
		Assert.Equal(LevelScene.Name, Application.loadedLevelName);
		Assert.Equal(PlayerController.PlayerType.Perry, Find<PlayerController>().playerType);

		// Any key skips the fly-by; then run ahead and jump onto the exit's ledge.
		Press(KeyCode.Space);
		Input.Press(KeyCode.W);
		Wait(4.5f);
		Press(KeyCode.Space);
		Wait(2);
		Input.Release(KeyCode.W);
		Wait(3);
		Assert.NotNull(Drawn("Great Job!"));
		PersistentData record = PersistentData.GetForLevel(LevelScene.Name);
		Assert.NotNull(record);
		Assert.True(record.gotMusic);

		Click("Done");
		Wait(0.5f);
		Input.SetMouse(315, 315);
		Step(2);
		Assert.NotNull(Drawn("Your Best:"));
		AssertNoErrors();
	}
}
