using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MusicTests : GameTest
{
	readonly ITestOutputHelper output;
	public MusicTests(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Explore()
	{
		Mp3PlayerDelegate.autoMode = true;
		PersistentData.SetJustMusicForLevel("Baked 1", true);
		PersistentData.SetJustMusicForLevel("Baked 3", true);
		Scenes.Register();
		Engine.LoadLevelNow(1); Step();
		Click("music"); Step();
		Click("Song 4"); Step();
		Click("repeat"); Step();
		Wait(12);
		foreach (var s in AudioSource.started) output.WriteLine(s.ToString());
		output.WriteLine(MusicManager.i.current.isPlaying + " " + MusicManager.i.current.time);
		Mp3PlayerDelegate.autoMode = true;
	}

	[Fact]
	public void Explore2()
	{
		Mp3PlayerDelegate.autoMode = true;
		Engine.AddScene(Scenes.Title, Scenes.BuildTitle);
		Engine.AddScene(Scenes.Menu, Scenes.BuildMainMenu);
		Engine.LoadLevelNow(1); Step();
		Click("levelIconUnlocked"); Step();
		Click(1170, 400); Step();
		output.WriteLine(Screenshot());
		Wait(1);
		output.WriteLine(Screenshot());
		Engine.AddScene(LevelScene.Name, () => { Scenes.Managers(); LevelScene.Build(); });
		Step(); output.WriteLine(Application.loadedLevelName);
		Step(); output.WriteLine(Application.loadedLevelName);
		output.WriteLine(Screenshot());
		output.WriteLine(string.Join("\n", Engine.errors));
		output.WriteLine(AudioManager.i.GetVoiceOver("Lvl1-Isa10")?.name);
	}
}
