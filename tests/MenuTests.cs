// J2 menu screens and corner pop-ups, J5 the options pop-up, J6 the reset confirmation, and the
// layout the menu screens are drawn by.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// The level, entered with the managers the title made; a key skips the fly-by.
	static void ToLevel()
	{
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Step();
		Engine.LoadLevelNow(2);
		Press(KeyCode.Space);
	}

	/// Clicks and lets the screen redraw.
	static void Tap(string textOrStyle)
	{
		Click(textOrStyle);
		Step();
	}

	static List<GUIDrawn> Toggles()
	{
		return GUI.drawn.Where(d => d.kind == "Toggle" && d.style == "toggleButton").ToList();
	}

	[Fact]
	public void CornerButtonOpensAPopUpThatHoldsTheLevelAndASecondClickClosesIt()
	{
		ToLevel();
		Wait(1);
		Transform player = Find<PlayerController>().transform;
		Vector3 at = player.position;
		Tap("music");
		Assert.NotNull(Drawn("Bonus Music Player"));
		string clock = Drawn("time").text;
		Input.Press(KeyCode.W);
		Wait(1.5f);
		Assert.Equal(clock, Drawn("time").text);
		Assert.Equal(Vector3.zero, InputManager.inputVectorBothAxis);
		Assert.Equal(at, player.position);
		// The other corner button swaps the pop-up; its own button closes it.
		Tap("options");
		Assert.Null(Drawn("Bonus Music Player"));
		Assert.NotNull(Drawn("Options"));
		Tap("options");
		Assert.Null(Drawn("Options"));
		Wait(1.5f);
		Input.Release(KeyCode.W);
		Assert.NotEqual(clock, Drawn("time").text);
		Assert.True(player.position.z > at.z + 1, "the player did not move after the pop-up closed: " + player.position);
		AssertNoErrors();
	}

	[Fact]
	public void OptionsTogglesAreSavedResetAsksFirstAndMenuLeavesTheLevel()
	{
		ToLevel();
		Tap("options");
		Assert.Equal(new[] { false, true, false }, Toggles().Select(t => t.on));
		foreach (GUIDrawn toggle in Toggles())
			Click(toggle.rect.center.x, toggle.rect.center.y);
		Step();
		// Fullscreen on, sound off, 3D on, and so they show when the pop-up opens again.
		Assert.True(Screen.fullScreen);
		Assert.Equal(1, PlayerPrefs.GetInt("PreferenceMute"));
		Assert.Equal(1, PlayerPrefs.GetInt("threeD"));
		Tap("Done");
		Tap("options");
		Assert.Equal(new[] { true, false, true }, Toggles().Select(t => t.on));
		// They stick after a restart on the same saved data.
		Engine.Reset();
		PlayerPrefs.path = prefsFile;
		ToLevel();
		Tap("options");
		Assert.Equal(new[] { true, false, true }, Toggles().Select(t => t.on));

		// The question holds the level: input blocked and the clock paused.
		Tap("Reset Data");
		Assert.NotNull(Drawn("ARE YOU SURE? THIS WILL DELETE ALL OF YOUR PROGRESS."));
		Assert.True(InputManager.blocked && GameManager.i.clockPaused);
		Tap("Cancel");

		Tap("options");
		Tap("Menu");
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
		Assert.NotNull(Drawn("Choose a Level..."));
		// Leaving through the pop-up leaves nothing held: the next level runs.
		Engine.LoadLevelNow(2);
		Press(KeyCode.Space);
		Transform player = Find<PlayerController>().transform;
		Input.Press(KeyCode.W);
		Wait(1);
		Assert.True(player.position.z > 1, "the level after Menu is held: " + player.position);
		AssertNoErrors();
	}

	[Fact]
	public void DeleteWipesTheProgressAndReloadsTheMenuCancelKeepsIt()
	{
		PersistentData.SetForLevel(LevelScene.Name, true, 20, 60, 30, 5, 5, 100);
		Scenes.Register();
		Engine.LoadLevelNow(1);
		Step();
		Assert.NotNull(Drawn("levelIconStarred"));
		MainMenu menu = Find<MainMenu>();

		Tap("options");
		Tap("Reset Data");
		Tap("Cancel");
		Assert.Null(Drawn("Reset"));
		Assert.NotNull(PersistentData.GetForLevel(LevelScene.Name));

		Tap("options");
		Tap("Reset Data");
		Tap("Delete");
		Assert.Null(PersistentData.GetForLevel(LevelScene.Name));
		Assert.NotSame(menu, Find<MainMenu>());
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
		Assert.Null(Drawn("levelIconStarred"));
		Assert.NotNull(Drawn("IconUnplayedFlash"));
		AssertNoErrors();
	}

	[Fact]
	public void CornerButtonsKeepToTheRightEdgeAndPopUpsStayCentred()
	{
		Scenes.Register();
		Engine.LoadLevelNow(1);
		Screen.width = 1920;
		Screen.height = 1080;
		Step();
		float scale = 1080 / 1000f;
		// 8 and 111 base units from the right edge, scaled with the height.
		Assert.Equal(1920 - 8 * scale, Drawn("options").rect.xMax, 1);
		Assert.Equal(1920 - 111 * scale, Drawn("music").rect.xMax, 1);
		Assert.Equal(97 * scale, Drawn("options").rect.width, 1);
		Tap("options");
		Assert.Equal(1920 / 2, Drawn("OptionsBackground").rect.center.x, 0);
	}
}
