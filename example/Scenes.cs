// The example's scenes, in the game's build order: 0 "Title", 1 "MainMenu", 2 the level
// (LevelScene). Each is built in code from the game's own components, with the values a shipped
// scene holds (debug flags off) and blank, named art and sound.
using System.IO;
using UnityEngine;

/// <summary>
/// Each builder runs when Engine loads its scene, and every one of the three calls Managers first
/// (the level through its lambda), so the shared managers object exists whichever scene loads
/// first; the two menu scenes also share MenuCamera and MenuObject.
/// </summary>
public static class Scenes
{
	public const string Title = "Title", Menu = "MainMenu";

	public static void Register()
	{
		// Registered in the order the file header lists them, with Title first since Program loads
		// scene 0 at start-up.
		Engine.AddScene(Title, BuildTitle);
		Engine.AddScene(Menu, BuildMainMenu);
		// LevelScene.Build makes only the level's own objects, so Managers runs first here; when
		// MusicManager.i is already set from a menu scene, that call only returns the existing
		// object.
		Engine.AddScene(LevelScene.Name, () => { Managers(); LevelScene.Build(); });
	}

	/// "Title": the managers, a camera, and the title screen with the options, music-player and
	/// are-you-sure pop-ups.
	public static void BuildTitle()
	{
		Managers();
		MenuCamera();
		MainMenu menu = MenuObject();
		// testMessage is switched off, in line with the shipped values the header describes.
		new GameObject("Messager").AddComponent<Messager>().testMessage = false;
		TitleScreenDelegate title = menu.gameObject.AddComponent<TitleScreenDelegate>();
		title.skin = LevelScene.Skin("TitleSkin", "newPlay");
		title.background = LevelScene.Tex("TitleBackground", 1500, 1000);
		title.textlessTitle = LevelScene.Tex("TitleTextless", 453, 241);
		// titleRect is the 453 x 241 textless title doubled (904 x 482, to within 2 px), and both
		// rects are centred on x = 750 of the 1500-wide screen Program sets: 298 + 904/2 = 750,
		// 524 + 453/2 ≈ 750.
		title.titleRect = new Rect(298, 60, 904, 482);
		title.playRect = new Rect(524, 620, 453, 241);
		title.buttonClick = LevelScene.Crumb("ButtonClick", 0.2f);
		menu.startingDelegate = title;
	}

	/// "MainMenu": the level-select map (an icon for the level), character select, the pop-ups and
	/// the menu song.
	public static void BuildMainMenu()
	{
		Managers();
		MenuCamera();
		new GameObject("MenuSong").AddComponent<MenuSong>().menuSong = LevelScene.Clip("MenuSong", 72);
		MainMenu menu = MenuObject();
		GameObject go = menu.gameObject;

		MapDelegate map = go.AddComponent<MapDelegate>();
		// A debug flag, kept off so the map shows the real lock state.
		map.unlockAllLevels = false;
		map.skin = LevelScene.Skin("MapSkin", "levelSelectTitle", "rightLevelSelect", "rightLevelSelectDisabled",
			"leftLevelSelect", "namePlate", "levelIconLocked", "levelIconUnlocked", "levelIconStarred", "silverGoal",
			"goldGoal", "musicGoal", "stat", "statTitle", "statTitleLevelSelect", "statTitleLevelSelectBig");
		map.backgroundWave1 = LevelScene.Tex("MapWave1", 1500, 1000);
		map.backgroundWave2 = LevelScene.Tex("MapWave2", 1500, 1000);
		map.backgroundWave3 = LevelScene.Tex("MapWave3", 1500, 1000);
		map.infoBackground = LevelScene.Tex("MapInfo", 875, 257);
		map.mainBackgroundSelected = LevelScene.Tex("MapInfoSelected", 875, 257);
		map.grayTrophyBadge = Trophy("BadgeGray");
		map.silverTrophyBadge = Trophy("BadgeSilver");
		map.goldTrophyBadge = Trophy("BadgeGold");
		map.grayTrophyGear = Trophy("GearGray");
		map.silverTrophyGear = Trophy("GearSilver");
		map.goldTrophyGear = Trophy("GearGold");
		map.grayTrophyTime = Trophy("TimeGray");
		map.silverTrophyTime = Trophy("TimeSilver");
		map.goldTrophyTime = Trophy("TimeGold");
		map.grayTrophyMusic = Trophy("MusicGray");
		map.goldTrophyMusic = Trophy("MusicGold");
		// The arrows mirror each other: the right one ends at 1370 + 110 = 1480, 20 px from the
		// right edge as the left starts 20 px from the left, and both span y 420..580, centred on
		// 500 of the 1000-high screen.
		map.leftArrowRect = new Rect(20, 420, 110, 160);
		map.rightArrowRect = new Rect(1370, 420, 110, 160);
		map.buttonSlideSound = LevelScene.Crumb("MapSlide", 0.5f);
		map.guiRollOverSound = LevelScene.Crumb("RollOver", 0.1f);
		map.buttonClick = LevelScene.Crumb("ButtonClick", 0.2f);
		// mapDelegate must be set before CharSelect runs below, because CharSelect copies it into
		// backDelegate; moving these lines after that call would leave the back button with null.
		menu.mapDelegate = map;
		menu.startingDelegate = map;

		LevelIconFactory factory = go.AddComponent<LevelIconFactory>();
		factory.lockedFrame = LevelScene.Tex("IconFrameLocked", 270, 300);
		factory.unlockedFrame = LevelScene.Tex("IconFrameUnlocked", 270, 300);
		factory.starIcon = LevelScene.Tex("IconStar", 64, 64);
		factory.unplayed = LevelScene.Tex("IconUnplayedFlash", 270, 300);
		factory.highlighted = LevelScene.Tex("IconHighlight", 270, 300);
		factory.highlightedGold = LevelScene.Tex("IconHighlightGold", 270, 300);
		factory.padlock = LevelScene.Tex("Padlock", 75, 104);
		factory.checkmark = LevelScene.Tex("Checkmark", 64, 64);
		factory.mastered = LevelScene.Tex("Mastered", 75, 104);
		factory.mapClick = LevelScene.Crumb("MapClick", 0.2f);
		factory.mapDenyClick = LevelScene.Crumb("MapDeny", 0.3f);
		// The only icon; its 270 x 300 rect matches the frame textures above, and Icon names its
		// art after "Level 1".
		factory.icons.Add(Icon("Level 1", LevelScene.Name, 1, new Rect(180, 170, 270, 300)));

		CharSelect(menu);
	}

	/// A level's icon on the map. The example has no cutscene before its level, so the icon leads
	/// straight to it.
	public static LevelIcon Icon(string levelName, string scene, int sortKey, Rect rect)
	{
		LevelIcon icon = new LevelIcon();
		icon.levelName = levelName;
		icon.levelScene = scene;
		icon.cutscene = string.Empty;
		icon.sortKey = sortKey;
		icon.rect = rect;
		icon.iconLocked = LevelScene.Tex(levelName + " Locked", 270, 300);
		icon.iconUnlocked = LevelScene.Tex(levelName, 270, 300);
		return icon;
	}

	/// Character select on the menu, with its stage of character models and the camera that
	/// renders them into the portraits.
	public static CharSelectDelegate CharSelect(MainMenu menu)
	{
		CharSelectDelegate select = menu.gameObject.AddComponent<CharSelectDelegate>();
		select.skin = LevelScene.Skin("CharSelectSkin", "levelSelectTitle", "charSelectorButton", "leftLevelSelect");
		select.secondSkin = LevelScene.Skin("HologramSkin", "hologram", "headerText");
		select.background = LevelScene.Tex("CharSelectBackground", 1500, 1000);
		select.noonePortrait = Portrait("Nobody");
		select.candicePortrait = Portrait("Candace");
		select.ferbPortrait = Portrait("Ferb");
		select.perryPortrait = Portrait("Perry");
		select.phineasPortrait = Portrait("Phineas");
		select.ferbResistPortrait = Portrait("Ferb Resist");
		select.phineasResistPortrait = Portrait("Phineas Resist");
		select.mainBackground = LevelScene.Tex("CharSelectInfo", 875, 257);
		select.mainBackgroundSelected = LevelScene.Tex("CharSelectInfoSelected", 875, 257);
		// textRect spans x 243..1003 and the portrait starts 40 px later at 1043; the portrait
		// rect is 260 x 280, the size Portrait gives its textures.
		select.textRect = new Rect(243, 690, 760, 270);
		select.portraitRect = new Rect(1043, 690, 260, 280);
		select.backRect = new Rect(30, 860, 120, 110);
		select.buttonClick = LevelScene.Crumb("ButtonClick", 0.2f);
		select.backDelegate = menu.mapDelegate;

		Transform stage = new GameObject("CharSelect Stage").transform;
		// The models sit at local x 0..3 in 1-unit steps, so the camera's local x of 1.5 puts it
		// facing their middle; with the stage at y -100 the camera is at world (1.5, -99, -5),
		// well away from the menu camera at (0, 1, -10).
		stage.position = new Vector3(0, -100, 0);
		select.p = Model("Phineas", stage, 0);
		select.f = Model("Ferb", stage, 1);
		// Candace and Perry are only placed on the stage; the delegate keeps no reference to them.
		Model("Candace", stage, 2);
		Model("Perry", stage, 3);
		// The resist models take the same places as Phineas (0) and Ferb (1), overlapping them.
		select.pr = Model("Phineas Resist", stage, 0);
		select.fr = Model("Ferb Resist", stage, 1);
		GameObject cam = new GameObject("CharSelect Camera");
		cam.transform.parent = stage;
		cam.transform.localPosition = new Vector3(1.5f, 1, -5);
		select.cam = cam.AddComponent<Camera>();
		select.cam.enabled = false;
		menu.charSelectDelegate = select;
		return select;
	}

	static Texture Trophy(string name)
	{
		return LevelScene.Tex("Trophy" + name, 190, 165);
	}

	static Texture Portrait(string name)
	{
		return LevelScene.Tex("Portrait " + name, 260, 280);
	}

	static GameObject Model(string name, Transform stage, int place)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = stage;
		go.transform.localPosition = new Vector3(place, 0, 0);
		LevelScene.Anim(go, true, name + "_idle:2");
		go.AddComponent<CharSelectAnimator>();
		return go;
	}

	/// "Main Camera" of a menu scene, with the listener.
	public static Camera MenuCamera()
	{
		GameObject go = new GameObject("Main Camera");
		// The MainCamera tag is what Camera.main looks for.
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 1, -10);
		// The listener goes on the camera; AudioCrumb.Play() finds it with FindObjectOfType and
		// plays one-shots at its position.
		go.AddComponent<AudioListener>();
		return go.AddComponent<Camera>();
	}

	/// "MainMenu" of a menu scene, with its pop-ups.
	static MainMenu MenuObject()
	{
		GameObject go = new GameObject("MainMenu");
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.debugRatioRender = false;
		menu.inGame = false;
		menu.skin = LevelScene.Skin("MainMenuSkin", "options", "music");
		LevelScene.Popups(menu);
		return menu;
	}

	/// The managers that live across scene loads, on the object MusicManager keeps: MusicManager
	/// with its two sources, AudioManager with its speech source, LoadManager, GameManager,
	/// and InputManager with the default key file (CameraShake sits on the level's camera, where
	/// CameraController runs it). Made once; later calls return them.
	public static GameObject Managers()
	{
		// The once-only behaviour rests on MusicManager.i alone: while it is null, each call
		// builds a further Managers object.
		if (MusicManager.i != null)
			return MusicManager.i.gameObject;
		GameObject go = new GameObject("Managers");
		MusicManager music = go.AddComponent<MusicManager>();
		// The two music sources sit on child objects, unlike the speech source added next on the
		// managers object itself.
		music.current = Source("Music A", go.transform);
		music.waiting = Source("Music B", go.transform);

		go.AddComponent<AudioSource>().playOnAwake = false;
		AudioManager audio = go.AddComponent<AudioManager>();
		audio.footstepLoop = LevelScene.Clip("Footsteps", 0.6f);
		audio.gliderLoop = LevelScene.Clip("GliderWind", 2);

		LoadManager load = go.AddComponent<LoadManager>();
		load.debug = false;
		load.skin = LevelScene.Skin("LoadingSkin");
		load.scatterTexture = LevelScene.Tex("LoadingCircle", 128, 128);
		// LoadManager is added disabled.
		load.enabled = false;

		GameManager game = go.AddComponent<GameManager>();
		game.inGameSkin = LevelScene.Skin("ClockSkin", "time", "timeGold", "timeSilver");
		game.timeRect = new Rect(0, 10, 300, 80);
		// timeInfo starts at y 85, just under the clock rect, which ends at 10 + 80 = 90, so the
		// two overlap by 5 px.
		game.timeInfo = new Rect(0, 85, 300, 40);
		game.timeShift = 8;
		game.outOfTime = LevelScene.Crumb("OutOfTime", 1);
		game.deathSound = LevelScene.Crumb("Death", 1);
		game.waypointEntered = LevelScene.Crumb("Checkpoint", 1);
		game.buttonDownSound = LevelScene.Clip("ButtonDown", 0.2f);
		game.buttonUpSound = LevelScene.Clip("ButtonUp", 0.2f);
		// Under an inactive parent the effect objects are inactive in the hierarchy, so these
		// templates neither emit nor update while GameManager holds them.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.transform.parent = go.transform;
		prefabs.SetActive(false);
		game.magnetPowerupEffect = Effect("Magnet Effect", prefabs.transform);
		game.timeStopPowerupEffect = Effect("Time Stop Effect", prefabs.transform);
		game.invincPowerupEffect = Effect("Invincibility Effect", prefabs.transform);
		game.magnetPowerupSong = LevelScene.Clip("MagnetPowerup", 30);
		game.timeStopPowerupSong = LevelScene.Clip("TimeStopPowerup", 30);
		game.invinciblePowerupSong = LevelScene.Clip("InvinciblePowerup", 30);
		// All three powerups stop the music while their own song plays.
		game.magnetPowerupStopsMusic = game.timeStopPowerupStopsMusic = game.invinciblePowerupStopsMusic = true;

		// KeyFile reads from Application.dataPath, which Program sets before Register; if Keys.txt
		// is missing, File.ReadAllText throws here and the managers object is left without
		// InputManager.
		go.AddComponent<InputManager>().defaultKeyFile = KeyFile();
		return go;
	}

	static AudioSource Source(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}

	/// A powerup's effect around the player: particles that stop on "Conclude".
	static GameObject Effect(string name, Transform prefabs)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = prefabs;
		go.AddComponent<ParticleEmitter>();
		// autodestruct lets the effect object go once its particles have died out after
		// ParticleEffectConcluder stops the emitter.
		go.AddComponent<ParticleAnimator>().autodestruct = true;
		go.AddComponent<ParticleRenderer>();
		go.AddComponent<ParticleEffectConcluder>();
		return go;
	}

	/// The default key file, data/Keys.txt.
	public static TextAsset KeyFile()
	{
		// The whole file's text becomes the asset's text.
		TextAsset keys = new TextAsset(File.ReadAllText(Path.Combine(Application.dataPath, "Keys.txt")));
		keys.name = "Keys";
		return keys;
	}
}
