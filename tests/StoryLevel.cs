// Helpers of the story tests (robots, portals, holograms, cutscenes, completion, stereo): the
// example's level entered as the game enters it, a comic cutscene scene, the big hover bot.
using UnityEngine;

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

	/// The big hover bot: the level's hover bot with the big one's script in place of its own.
	public static NormBotScriptBig BigHoverBot(Vector3 position, Quaternion rotation)
	{
		NormBotScript small = (NormBotScript) Object.FindObjectOfType(typeof(NormBotScript));
		GameObject go = (GameObject) Object.Instantiate(small.gameObject, position, rotation);
		Object.Destroy(small.gameObject);
		small = go.GetComponent<NormBotScript>();
		NormBotScriptBig big = go.AddComponent<NormBotScriptBig>();
		big.bulletPrefab = small.bulletPrefab;
		big.muzzleL = small.muzzleL;
		big.muzzleR = small.muzzleR;
		big.modelTrans = small.modelTrans;
		big.normSwipe = small.normSwipe;
		big.normStrike = small.normStrike;
		big.normalTalk = small.normalTalk;
		big.evilTalk = small.evilTalk;
		big.voiceRaycastLayers = small.voiceRaycastLayers;
		big.losLayers = small.losLayers;
		Object.DestroyImmediate(small);
		return big;
	}

	/// Puts the player at a place, at rest.
	public static PlayerController Put(Vector3 position)
	{
		PlayerController player = PlayerController.i;
		player.transform.position = position;
		player.rb.velocity = Vector3.zero;
		return player;
	}
}
