// J3 the level-select map and J4 character select, with the unlocking rules the map rests on.
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	/// The menu with the example's level and the given ones, listed in that order: "Level n" plays
	/// "Baked n" and sorts as n; Level 4 sits on the second page.
	static void MenuWithLevels(params string[] order)
	{
		Engine.AddScene(Scenes.Title, Scenes.BuildTitle);
		Engine.AddScene(Scenes.Menu, () =>
		{
			Scenes.BuildMainMenu();
			LevelIconFactory factory = Find<LevelIconFactory>();
			foreach (string level in order)
			{
				int n = level[level.Length - 1] - '0';
				factory.icons.Add(Scenes.Icon(level, "Baked " + n, n, new Rect(n == 4 ? 1680 : 180 + 300 * (n - 1), 170, 270, 300)));
			}
		});
		Engine.LoadLevelNow(1);
		Step();
	}

	static GUIDrawn Icon(string level)
	{
		return GUI.drawn.Last(d => d.kind == "Button" && (d.texture == level || d.texture == level + " Locked"));
	}

	static void Hover(string level)
	{
		Input.SetMouse(Icon(level).rect.center.x, Icon(level).rect.center.y);
		Step(2);
	}

	static bool Shows(string texture, GUIDrawn over)
	{
		Rect r = over.rect;
		return GUI.drawn.Any(d => d.texture == texture && d.rect.xMin < r.xMax && d.rect.xMax > r.xMin && d.rect.yMin < r.yMax && d.rect.yMax > r.yMin);
	}

	[Fact]
	public void IconsFollowTheRecordsALockedOneDeniesAndAnOpenOneLeadsToCharacterSelect()
	{
		PersistentData.SetForLevel("Baked 1", true, 20, 60, 30, 5, 5, 100);
		PersistentData.SetForLevel("Baked 2", false, 100, 60, 30, 4, 5, 50);
		MenuWithLevels("Level 2", "Level 3", "Level 4");
		Assert.Equal("levelIconStarred", Icon("Level 1").style);
		Assert.True(Shows("Mastered", Icon("Level 1")));
		Assert.Equal("levelIconUnlocked", Icon("Level 2").style);
		Assert.False(Shows("IconUnplayedFlash", Icon("Level 2")));
		Assert.True(Shows("IconUnplayedFlash", Icon("Level 3")));

		Hover("Level 1");
		Assert.NotNull(Drawn("Your Best:"));
		Assert.NotNull(Drawn("IconHighlightGold"));
		foreach (string trophy in new[] { "TrophyGearGold", "TrophyMusicGold", "TrophyTimeGold" })
			Assert.NotNull(Drawn(trophy));
		Hover("Level 2");
		Assert.NotNull(Drawn("4/5"));
		Assert.NotNull(Drawn("01:40"));
		foreach (string trophy in new[] { "TrophyGearSilver", "TrophyMusicGray", "TrophyTimeGray" })
			Assert.NotNull(Drawn(trophy));
		Hover("Level 3");
		Assert.NotNull(Drawn("You have not yet completed this level."));

		// The second page slides in; its locked level only plays the deny sound.
		Click("rightLevelSelect");
		Wait(1.5f);
		Assert.InRange(Icon("Level 4").rect.x, 180, 190);
		Assert.Equal("levelIconLocked", Icon("Level 4").style);
		Assert.True(Shows("Padlock", Icon("Level 4")));
		Assert.NotNull(Drawn("leftLevelSelect"));
		AudioSource.started.Clear();
		Click("Level 4 Locked");
		Step();
		Assert.Contains(AudioSource.started, s => s.clip == "MapDeny");
		Assert.NotNull(Drawn("Choose a Level..."));

		Click("leftLevelSelect");
		Wait(1.5f);
		Click("Level 3");
		Step();
		Assert.Contains(AudioSource.started, s => s.clip == "MapClick");
		Assert.NotNull(Drawn("Choose a Character..."));
		Assert.Equal("Baked 3", Find<CharSelectDelegate>().loadScene);
		AssertNoErrors();
	}

	[Fact]
	public void AfterTheLastLevelThePickedResistCharacterIsTheOneInTheLevel()
	{
		PlayerPrefs.SetInt("CompletedLastLevel", 1);
		Scenes.Register();
		Engine.LoadLevelNow(1);
		Step();
		Click("levelIconUnlocked");
		Step();
		// The stage shows the resist models; the first portrait is Phineas's.
		Assert.True(GameObject.Find("Phineas Resist").activeInHierarchy);
		Assert.False(GameObject.Find("CharSelect Stage").transform.Find("Phineas").gameObject.activeSelf);
		Input.SetMouse(375, 400);
		Step();
		Assert.NotNull(Drawn("Portrait Phineas Resist"));
		Assert.NotNull(Drawn("Click to play as..."));
		Click(375, 400);
		Step();
		Assert.Equal(LevelScene.Name, Application.loadedLevelName);
		PlayerController player = Find<PlayerController>();
		Assert.True(player.phineasResistGO.activeSelf);
		Assert.False(player.perryGO.activeSelf || player.phineasGO.activeSelf || player.ferbResistGO.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void LevelsOpenOnlyAfterARecordAndTheCheatOpensThemAll()
	{
		PersistentData.SetForLevel("Baked 1", true, 20, 60, 30, 5, 5, 100);
		// A music pickup alone is no record.
		PersistentData.SetJustMusicForLevel("Baked 2", true);
		MenuWithLevels("Level 2", "Level 3", "Level 4");
		Assert.Equal("levelIconUnlocked", Icon("Level 2").style);
		Assert.Equal("levelIconLocked", Icon("Level 3").style);

		// Typed on the map, the cheat code opens every level; a wrong key midway does not start it over.
		AudioSource.started.Clear();
		foreach (KeyCode key in new[] { KeyCode.D, KeyCode.I, KeyCode.X, KeyCode.S, KeyCode.N, KeyCode.E, KeyCode.Y })
			Press(key);
		Assert.Contains(AudioSource.started, s => s.clip == "ButtonClick");
		Assert.Equal("levelIconUnlocked", Icon("Level 3").style);
		AssertNoErrors();
	}
}
