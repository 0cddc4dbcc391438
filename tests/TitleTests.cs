// J1: the title screen, scene 0.
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	[Fact]
	public void KeyArtSpinsInAndPlayOpensTheMenu()
	{
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Step(2);
		// The art fetched from "LocalizedKeyArtURL" starts tiny and see-through at the title's centre.
		GUIDrawn art = Drawn("KeyArt");
		Assert.True(art != null, Screenshot());
		Assert.True(art.alpha < 0.1f && art.rect.width < 100, art.ToString());
		Assert.Equal(750, art.rect.center.x, 0);
		Wait(3);
		art = Drawn("KeyArt");
		Assert.Equal(1, art.alpha, 2);
		Assert.Equal(904 * 1.2f, art.rect.width, 0);
		Assert.Equal(301, art.rect.center.y, 0);

		Click("Play");
		Step();
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
		Assert.NotNull(Drawn("Choose a Level..."));
		AssertNoErrors();
	}

	[Fact]
	public void WithoutTheKeyArtTheTextlessTitleShows()
	{
		// A data folder that lacks the key art.
		DataWithOnly("Localize.txt", "Keys.txt");
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Wait(3);
		Assert.NotNull(Drawn("TitleTextless"));
		AssertNoErrors();
	}
}
