// Shared helpers of the story tests: the example's level joined as the game joins it.
using System.Linq;
using UnityEngine;
using Xunit;

public static class StoryLevel
{
	/// The title scene with the managers, then the level loaded through LoadManager as the map does.
	public static void Enter()
	{
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Engine.Step();
		LoadManager.i.Load(LevelScene.Name);
		Engine.Step(2);
	}
	/// A comic cutscene as the game's cutscene scenes hold one: a still page behind, frames whose
	/// clips set the subtitles, play sounds and bring on the next frame, the last loading the level.
	public static void Comic()
	{
		Scenes.Managers();
		Camera camera = Scenes.MenuCamera();
		camera.gameObject.AddComponent<Subtitle>().skin = LevelScene.Skin("CutsceneSkin", "subtitle");
		GameObject page = new GameObject("MainMenu");
		MainMenu menu = page.AddComponent<MainMenu>();
		menu.debugRatioRender = false;
		menu.skin = LevelScene.Skin("MainMenuSkin", "options", "music");
		LevelScene.Popups(menu);
		StillFrameCutsceneDelegate still = page.AddComponent<StillFrameCutsceneDelegate>();
		still.skin = LevelScene.Skin("StillSkin");
		still.background = LevelScene.Tex("Comic Background", 1500, 1000);
		still.image = LevelScene.Tex("Comic Page", 1200, 800);
		still.titleScaleFactor = 0.8f;

		GameObject prefabs = new GameObject("Frames");
		prefabs.SetActive(false);
		GameObject second = Frame("Frame 2", prefabs.transform, Event(0.2f, "Subtitle", "Cut1-Phi10"), Event(1.8f, "ToScene", LevelScene.Name));
		GameObject first = Frame("Frame 1", null, Event(0.2f, "Subtitle", "Cut1-Can10"), Event(0.4f, "PlaySound", null),
			Event(1.9f, "NextFrame", null), Event(2, "DestroyFrame", null));
		first.GetComponent<Franimation>().sounds = new AudioCrumb[] { LevelScene.Crumb("ComicWhoosh", 1) };
		first.animation.clip.events[2].objectReferenceParameter = second;
	}

	static AnimationEvent Event(float time, string function, string text)
	{
		AnimationEvent e = new AnimationEvent(time, function);
		e.stringParameter = text;
		return e;
	}

	static GameObject Frame(string name, Transform parent, params AnimationEvent[] events)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<Franimation>();
		Animation anim = LevelScene.Anim(go, true, name + ":2");
		foreach (AnimationEvent e in events)
			anim.clip.AddEvent(e);
		return go;
	}

	/// Puts the player at a place, at rest.
	public static PlayerController Put(Vector3 position)
	{
		PlayerController player = PlayerController.i;
		player.transform.position = position;
		player.rb.velocity = Vector3.zero;
		return player;
	}

	public static string Sounds() { return string.Join(", ", AudioSource.started.Select(s => s.clip)); }
}

public class StoryScratch : GameTest
{
	[Fact]
	public void Look()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		HologramMessage m = new HologramMessage(); m.messageKey = "Lvl1-Isa10"; m.padding = 0.5f;
		Hologram.Message(m);
		Step(3);
		Hologram.Interrupt();
		Wait(1);
		System.Console.WriteLine(Screenshot());
		HologramMessage m2 = new HologramMessage(); m2.messageKey = "Lvl1-Bal10"; m2.padding = 0.5f;
		Hologram.Message(m2);
		Wait(0.5f);
		System.Console.WriteLine(Screenshot());
		System.Console.WriteLine("errors: " + string.Join("\n", Engine.errors));
	}
}
