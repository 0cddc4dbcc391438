// Scene 2, "Baked 1": a short level built in code from the game's own components, as a baked level
// scene holds them (both dimensions, debug flags off, blank art and sound with names and lengths).
// Each public builder makes one part the way the level holds it, so a test can build a small level
// from the parts it needs, after the managers that the Title scene keeps across loads.
//
// The course runs along +z from the start at the origin: orbs, a checkpoint (lava on its right),
// a hologram trigger, the switch target (door and lift on the left, robot zones on the right), the
// portal switch and portal, the hover bot's pen far left, the music pickup, and the exit on a
// ledge 0.5 high from z 76. To play it: any key skips the fly-by; hold W to run (16 a second);
// jump (Space, held over a physics step) between z 66 and 75, or, stopped at the ledge, hold Space
// for two seconds to jump high and glide onto it.
using System.Collections.Generic;
using UnityEngine;

public static class LevelScene
{
	public const string Name = "Baked 1";

	// The project's named layers; triggers lie on Ignore Raycast so that no raycast stops on them.
	public const int IgnoreRaycastLayer = 2, PlayerLayer = 8, RobotLayer = 9, PickupLayer = 10,
		RobotBlockerLayer = 11, DimensionatorLayer = 12;

	// The scene's prefabs: children of an inactive root, so that they never run themselves and their
	// copies come out active.
	static GameObject prefabs;
	static Mesh cube;

	public static void Build()
	{
		ProjectSettings();
		global::World world = World();
		Transform statics = world.staticRoot, dynamics = world.dynamicRoot;
		Box("Floor", statics, new Vector3(0, -0.5f, 40), new Vector3(80, 1, 100));
		Box("Exit Ledge", statics, new Vector3(0, 0.25f, 82), new Vector3(12, 0.5f, 12));
		Box("Alt Floor", statics, new Vector3(-10, 999.5f, 52), new Vector3(24, 1, 24));
		Lava("Void", new Vector3(0, -30, 40), new Vector3(400, 2, 400));

		// The player first, so that the fly-by started by LevelManager blocks input after
		// PlayerController's Start unblocked it.
		Player(new Vector3(0, 1, 0));
		CameraRig();
		RespawnPoint start = Respawn("Start", new Vector3(0, 1, 0));
		LevelManager level = Managers(start);
		level.cutsceneAutoPlayCamera = Flyby();
		Menu();

		for (int n = 0; n < 5; n++)
			Orb("Orb " + (n + 1), dynamics, new Vector3(0, 1, 8 + 3 * n));
		Powerup<SuperOrbMagnetPickup>("Orb Magnet", new Vector3(-9, 1, 14));
		Powerup<TimeStopPickup>("Time Stop", new Vector3(9, 1, 14));
		Powerup<InvincPickup>("Invincibility", new Vector3(-9, 1, 24));
		Lava("Lava", new Vector3(9, 0.25f, 24), new Vector3(6, 0.5f, 6));
		Checkpoint(new Vector3(0, 1, 28));
		Conversation(new Vector3(0, 1, 32));

		AnimateDoor door = Door(new Vector3(-6, 0, 42));
		ABPlatform lift = Lift(new Vector3(-10, 0.25f, 36), new Vector3(-10, 4.25f, 36));
		SwitchTarget("Switch Target", new Vector3(5, 1.5f, 36), door, lift);
		RobotZone(new Vector3(10, 0, 40));
		SecurityZone(new Vector3(10, 0, 54));

		Dimensionator portal = PortalPair(new Vector3(-10, 1.5f, 52));
		SwitchTarget("Portal Switch", new Vector3(-5, 1.5f, 48), portal.trigger, portal);
		HoverBot(new Vector3(-25, 4, 66));
		MusicPickup(new Vector3(0, 1, 66));
		Exit(new Vector3(0, 0.5f, 82));
	}

	/// Layer names and the collision matrix: robot blockers stop robots, not the player; dropped
	/// orbs don't push the player.
	public static void ProjectSettings()
	{
		LayerMask.SetLayerName(PlayerLayer, "Player");
		LayerMask.SetLayerName(RobotLayer, "Robot");
		LayerMask.SetLayerName(PickupLayer, "Pickup");
		LayerMask.SetLayerName(RobotBlockerLayer, "RobotBlocker");
		LayerMask.SetLayerName(DimensionatorLayer, "Dimensionator");
		Physics.IgnoreLayerCollision(PlayerLayer, RobotBlockerLayer);
		Physics.IgnoreLayerCollision(PlayerLayer, PickupLayer);
	}

	// ---- the frame of a level ----

	/// "World" with its "Dynamic" and "Static" roots.
	public static global::World World()
	{
		GameObject go = new GameObject("World");
		global::World world = go.AddComponent<global::World>();
		world.dynamicRoot = new GameObject("Dynamic").transform;
		world.dynamicRoot.parent = go.transform;
		world.staticRoot = new GameObject("Static").transform;
		world.staticRoot.parent = go.transform;
		return world;
	}

	static Transform Root(bool dynamic)
	{
		global::World world = (global::World) Object.FindObjectOfType(typeof(global::World));
		if (world == null)
			world = World();
		return dynamic ? world.dynamicRoot : world.staticRoot;
	}

	/// A solid box of the level's geometry (top of the floor at y 0).
	public static GameObject Box(string name, Transform parent, Vector3 center, Vector3 size)
	{
		GameObject go = Visible(name, parent, center);
		go.transform.localScale = size;
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// "Player" at the root: PlayerController with its body and capsule (origin at the body's
	/// centre, 0.8 above the feet), the six characters it switches between, contrails, shadow and
	/// the weapon on its arm.
	public static PlayerController Player(Vector3 position)
	{
		GameObject go = new GameObject("Player");
		go.tag = "Player";
		go.layer = PlayerLayer;
		go.transform.position = position;
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.radius = 0.4f;
		capsule.height = 1.6f;
		PlayerController pc = go.AddComponent<PlayerController>();
		Rigidbody rb = go.GetComponent<Rigidbody>();
		rb.useGravity = false;
		rb.freezeRotation = true;
		// 0.6 a physics step of 0.02 s.
		pc.gravityAccel = 30;
		pc.knockbackAmount = 4;
		pc.playerType = PlayerController.PlayerType.Perry;
		pc.perryGO = Character("Perry", go.transform, PlayerController.PlayerType.Perry);
		pc.ferbGO = Character("Ferb", go.transform, PlayerController.PlayerType.Ferb);
		pc.candaceGO = Character("Candace", go.transform, PlayerController.PlayerType.candace);
		pc.phineasGO = Character("Phineas", go.transform, PlayerController.PlayerType.Phineas);
		pc.ferbResistGO = Character("Ferb Resist", go.transform, PlayerController.PlayerType.Ferb);
		pc.phineasResistGO = Character("Phineas Resist", go.transform, PlayerController.PlayerType.Phineas);
		pc.hitSound = Crumb("PlayerHit", 0.5f);
		pc.landSound = Crumb("Land", 0.3f);
		pc.jumpSound = Crumb("Jump", 0.4f);
		pc.gliderOpeningSound = Crumb("GliderOpen", 0.5f);
		pc.idleSound = Crumb("IdleWhistle", 1.5f);
		pc.playerStar = OrbPrefab();

		foreach (string side in new string[] { "ContrailL", "ContrailR" })
		{
			GameObject c = Child(side, go.transform, new Vector3(side == "ContrailL" ? -0.6f : 0.6f, 0, -0.2f));
			Contrail contrail = c.AddComponent<Contrail>();
			contrail.prefab = ContrailPrefab();
			contrail.enabled = false;
		}
		GameObject shadow = Visible("Shadow", go.transform, new Vector3(0, -0.8f, 0));
		pc.shadowTransform = shadow.transform;
		pc.shadowIntersectLayers = 1 << 0;

		GameObject arm = Child("Weapon Arm", go.transform, new Vector3(0.3f, 0.3f, 0));
		GameObject point = Child("Weapon Point", arm.transform, new Vector3(0, 0, 0.5f));
		Weapon weapon = point.AddComponent<Weapon>();
		weapon.weaponArm = arm.transform;
		weapon.bulletPrefab = BulletPrefab();
		weapon.bulletColor = new Color(0.2f, 0.8f, 1, 1);
		pc.weaponPoint = point.transform;
		return pc;
	}

	// The clips PlayerController.Start asks for, with their lengths.
	static readonly string[] playerClips = {
		"idle:2", "run:0.8", "walk:1", "back:1", "dodgeLeft:0.8", "dodgeRight:0.8", "pivotLeft:0.8",
		"pivotRight:0.8", "fall:1", "jump:0.6", "jumpFull:1.2", "knock:0.8", "openGlider:0.3",
		"closeGlider:0.3", "gliding:1", "shoot1:0.4", "shootRay:0.5", "idle2:3", "idle3:3" };

	/// A character model: an Animation with its type's clips ("Perry_run"; the Resist types use
	/// Ferb's and Phineas's) and the bicep_R bone the shooting clips mix on.
	static GameObject Character(string name, Transform player, PlayerController.PlayerType clipsOf)
	{
		GameObject go = Child(name, player, new Vector3(0, -0.8f, 0));
		List<string> clips = new List<string>();
		foreach (string clip in playerClips)
			clips.Add(clipsOf + "_" + clip);
		Anim(go, true, clips.ToArray());
		Visible("bicep_R", go.transform, new Vector3(0.3f, 1.1f, 0));
		return go;
	}

	/// "Main Camera" (tag MainCamera): CameraController with its alt and 3D cameras, the listener,
	/// glow, the camera shake and the dimension twist.
	public static CameraController CameraRig()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 3, -7);
		go.AddComponent<Camera>();
		go.AddComponent<AudioListener>();
		DimensionTwist twist = go.AddComponent<DimensionTwist>();
		twist.shader = Shader.Find("Hidden/DimensionTwist");
		twist.flash = Color.white;
		go.AddComponent<CameraShake>();
		CameraController cc = go.AddComponent<CameraController>();
		cc.glowEffect = go.AddComponent<GlowEffect>();
		cc.altCamera = Child("Alt Camera", go.transform, Vector3.zero).AddComponent<Camera>();
		cc.altCamera.enabled = false;
		cc.threeDCamera = Child("3D Camera", go.transform, Vector3.zero).AddComponent<Camera>();
		cc.threeDCamera.enabled = false;
		cc.threeDShader = Shader.Find("Hidden/Stereo3D");
		cc.dimensionatorMaterial = new Material(Shader.Find("Dimensionator"));
		cc.threeDAmount = 1;
		cc.threeDNeutralDepth = 10;
		return cc;
	}

	/// The level's own managers: LevelManager (respawn point, both dimensions' looks, targets),
	/// StarManager, CollectableManager, LevelCompleteManager, CutsceneManager, Messager, Hologram
	/// and the FiringSquadManager. The EndLevelDelegate comes with Menu().
	public static LevelManager Managers(RespawnPoint start)
	{
		GUISkin skin = Skin("InGameSkin", "time", "timeGold", "timeSilver", "collectibleInfo", "subtitle", "hologram");

		LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();
		level.VOLoadName = Name;
		level.currentRespawnPoint = start;
		level.skybox = new Material(Shader.Find("RenderFX/Skybox")) { name = "Sky Baked 1" };
		level.fogColor = new Color(0.6f, 0.7f, 0.8f, 1);
		level.fogDensity = 0.005f;
		level.ambientLight = new Color(0.4f, 0.4f, 0.4f, 1);
		level.altDimensionSkybox = new Material(Shader.Find("RenderFX/Skybox")) { name = "Sky Baked 1 Alt" };
		level.altFogColor = new Color(0.5f, 0.2f, 0.6f, 1);
		level.altFogDensity = 0.01f;
		level.altAmbientLight = new Color(0.3f, 0.2f, 0.4f, 1);
		level.glowTint = new Color(1, 1, 1, 0);
		level.defaultMusic = Clip("Level1Music", 90);
		level.bonusTimeGold = 30;
		level.bonusTimeSilver = 60;

		StarManager stars = new GameObject("StarManager").AddComponent<StarManager>();
		stars.gotAnOrb = Crumb("Orb", 0.3f);
		stars.gotAllOrbs = Crumb("AllOrbs", 1.5f);
		stars.gotAllEffect = Effect("All Orbs Effect", 2);
		stars.musicMaterial = new Material(Shader.Find("Diffuse")) { name = "Music" };
		stars.skin = skin;
		stars.orbUIIcon = Tex("OrbIcon", 81, 82);

		CollectableManager collectables = new GameObject("CollectableManager").AddComponent<CollectableManager>();
		collectables.gotMusic = Crumb("GotMusic", 2);
		collectables.collectedEffect = Effect("Music Effect", 2);

		LevelCompleteManager complete = new GameObject("LevelCompleteManager").AddComponent<LevelCompleteManager>();
		complete.winLevel = Crumb("WinLevel", 3);

		new GameObject("CutsceneManager").AddComponent<CutsceneManager>();
		new GameObject("Firing Squad").AddComponent<FiringSquadManager>();

		Messager messager = new GameObject("Messager").AddComponent<Messager>();
		messager.testMessage = false;
		messager.skin = skin;

		GameObject holo = new GameObject("Hologram");
		Hologram hologram = holo.AddComponent<Hologram>();
		hologram.source = holo.AddComponent<AudioSource>();
		hologram.source.playOnAwake = false;
		hologram.hologramMaterial = new Material(Shader.Find("FX/Hologram")) { name = "Hologram" };
		List<Texture> portraits = new List<Texture>();
		foreach (string who in System.Enum.GetNames(typeof(HologramCharacter)))
			portraits.Add(Tex("Hologram" + who, 256, 320));
		hologram.characters = portraits.ToArray();
		hologram.skin = skin;
		return level;
	}

	/// The level's "MainMenu": no screen until the level ends, then the EndLevelDelegate; its corner
	/// buttons open the options and music pop-ups.
	public static MainMenu Menu()
	{
		GameObject go = new GameObject("MainMenu");
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.debugRatioRender = false;
		menu.inGame = true;
		menu.skin = Skin("MainMenuSkin", "options", "music");

		EndLevelDelegate end = go.AddComponent<EndLevelDelegate>();
		end.skin = Skin("EndLevelSkin", "levelCompleteTitle", "silverGoal", "goldGoal", "musicGoal", "stat", "genericButton");
		end.mainBackground = Tex("EndLevelBackground", 874, 372);
		end.mainBackgroundRect2 = new Rect(0, 52, 874, 372);
		end.grayTrophyGear = Tex("TrophyGearGray", 190, 165);
		end.grayTrophyTime = Tex("TrophyTimeGray", 190, 165);
		end.grayTrophyMusic = Tex("TrophyMusicGray", 190, 165);
		end.silverTrophyGear = Tex("TrophyGearSilver", 190, 165);
		end.silverTrophyTime = Tex("TrophyTimeSilver", 190, 165);
		end.goldTrophyGear = Tex("TrophyGearGold", 190, 165);
		end.goldTrophyTime = Tex("TrophyTimeGold", 190, 165);
		end.goldTrophyMusic = Tex("TrophyMusicGold", 190, 165);
		end.clockIcon = Tex("ClockIcon", 64, 64);
		end.gearIcon = Tex("GearIcon", 64, 64);
		end.gearPos = new Vector2(570, 60);
		end.clockPos = new Vector2(570, 145);
		end.buttonClick = Crumb("ButtonClick", 0.2f);
		LevelCompleteManager complete = FindObject<LevelCompleteManager>();
		if (complete != null)
			complete.endLevelDelegate = end;
		Popups(menu);
		return menu;
	}

	/// The options, music-player and are-you-sure pop-ups that a MainMenu's corner buttons open.
	public static void Popups(MainMenu menu)
	{
		GameObject go = menu.gameObject;
		GUISkin skin = Skin("PopupSkin", "blackFade", "levelCompleteTitle", "statTitle", "toggleButton", "on", "off", "genericButton", "areYouSure");
		OptionsDelegate options = go.AddComponent<OptionsDelegate>();
		options.skin = skin;
		options.mainBackground = Tex("OptionsBackground", 540, 660);
		options.buttonClick = Crumb("ButtonClick", 0.2f);
		AreYouShureDelegate sure = go.AddComponent<AreYouShureDelegate>();
		sure.skin = skin;
		sure.mainBackground = Tex("AreYouSureBackground", 477, 250);
		sure.buttonClick = Crumb("ButtonClick", 0.2f);
		Mp3PlayerDelegate mp3 = go.AddComponent<Mp3PlayerDelegate>();
		mp3.mp3PlayerSkin = Skin("Mp3PlayerSkin", "blackfade", "mp3Background", "songSelect", "loading", "play", "next",
			"previous", "shuffle", "repeat", "mute", "autoPlate", "autoSliderThing", "invisible", "close");
		mp3.isPlaying = Tex("SongPlaying", 30, 30);
		mp3.isLoading = Tex("SongLoading", 35, 29);
		mp3.scrollBack = Tex("ScrollArrows", 28, 202);
		mp3.buttonClick = Crumb("ButtonClick", 0.2f);
		menu.optionsDelegate = options;
		menu.areYouSureDelegate = sure;
		menu.mp3Delegate = mp3;
	}

	/// "Flyby Camera": the level-start fly-by LevelManager plays; any key skips it.
	public static GameObject Flyby()
	{
		GameObject go = new GameObject("Flyby Camera");
		go.transform.position = new Vector3(0, 20, 90);
		go.AddComponent<Camera>().enabled = false;
		go.AddComponent<AudioListener>().enabled = false;
		Anim(go, false, "Flyby:3");
		return go;
	}

	// ---- what a player meets ----

	public static RespawnPoint Respawn(string name, Vector3 position)
	{
		return Child(name, Root(false), position).AddComponent<RespawnPoint>();
	}

	/// An orb, as placed: it waits, bobs, and flies to the player within 5.
	public static StarPickup Orb(string name, Transform parent, Vector3 position)
	{
		GameObject go = (GameObject) Object.Instantiate(OrbPrefab(), position, Quaternion.identity);
		go.name = name;
		go.transform.parent = parent;
		go.GetComponent<StarPickup>().disablePhysics = true;
		return go.GetComponent<StarPickup>();
	}

	/// The orb prefab (with physics, as robots and a knocked-back player drop it).
	public static GameObject OrbPrefab()
	{
		GameObject go = FindPrefab("Orb");
		if (go != null)
			return go;
		go = Prefab("Orb");
		go.tag = "Pickup";
		go.layer = PickupLayer;
		go.AddComponent<SphereCollider>().radius = 0.3f;
		go.AddComponent<Rigidbody>().isKinematic = true;
		StarPickup orb = go.AddComponent<StarPickup>();
		orb.pickupSound = Crumb("OrbPickup", 0.3f);
		Visible("Orb Model", go.transform, Vector3.zero).AddComponent<OrbWildRotation>();
		return go;
	}

	/// A powerup: worth no orbs, it flies to the player as an orb does.
	public static T Powerup<T>(string name, Vector3 position) where T : StarPickup
	{
		GameObject go = Visible(name, Root(true), position);
		go.tag = "Pickup";
		go.layer = PickupLayer;
		T pickup = go.AddComponent<T>();
		pickup.orbValue = 0;
		pickup.disablePhysics = true;
		return pickup;
	}

	/// "Checkpoint": a Waypoint across the course, its "Checkpoint Respawn" point and the flag it
	/// raises.
	public static Waypoint Checkpoint(Vector3 position)
	{
		GameObject go = Trigger("Checkpoint", Root(false), position, new Vector3(8, 3, 1));
		Waypoint waypoint = go.AddComponent<Waypoint>();
		waypoint.setRespawnPoint = Respawn("Checkpoint Respawn", position);
		waypoint.activateOnTrigger = Visible("Checkpoint Flag", go.transform, new Vector3(4, 1, 0));
		return waypoint;
	}

	/// A DeathTrigger volume ("Lava" beside the course, "Void" under everything).
	public static DeathTrigger Lava(string name, Vector3 center, Vector3 size)
	{
		return Trigger(name, Root(false), center, size).AddComponent<DeathTrigger>();
	}

	/// A target that, shot down, toggles on what it is linked to.
	public static HittableToActivate SwitchTarget(string name, Vector3 position, params ToggleableScript[] toggles)
	{
		GameObject go = Box(name, Root(true), position, Vector3.one);
		HittableToActivate target = go.AddComponent<HittableToActivate>();
		target.hp = 1;
		target.starCount = 0;
		target.targetPoint = go.transform;
		target.toggleables = toggles;
		target.explosionPrefab = Effect("Switch Explosion", 0.5f);
		target.deathSound = Crumb("SwitchHit", 0.5f);
		return target;
	}

	/// "Door": an AnimateDoor the camera turns to look at when it opens.
	public static AnimateDoor Door(Vector3 position)
	{
		GameObject go = Visible("Door", Root(false), position);
		Anim(go, false, "DoorOpen:1");
		AnimateDoor door = go.AddComponent<AnimateDoor>();
		door.soundEffect = Crumb("DoorSlide", 1);
		door.useLookAt = true;
		go.AddComponent<LookAtMe>().lookDuration = 1;
		return door;
	}

	/// "Lift": an A-to-B platform, still until switched on, then between its place and "Lift End".
	public static ABPlatform Lift(Vector3 a, Vector3 b)
	{
		GameObject go = Box("Lift", Root(true), a, new Vector3(3, 0.5f, 3));
		ABPlatform lift = go.AddComponent<ABPlatform>();
		lift.end = Child("Lift End", Root(false), b).transform;
		lift.duration = 3;
		lift.enabled = false;
		return lift;
	}

	/// "Robot Zone" (8 x 10 from its corner): a WanderBotArea with a wheeled robot.
	public static WanderBotArea RobotZone(Vector3 corner)
	{
		WanderBotArea zone = Child("Robot Zone", Root(true), corner).AddComponent<WanderBotArea>();
		Zone(zone, WheelBotPrefab());
		return zone;
	}

	/// "Security Zone": a SecurityBotArea whose robot chases a player it sees inside.
	public static SecurityBotArea SecurityZone(Vector3 corner)
	{
		GameObject go = Child("Security Zone", Root(true), corner);
		AudioSource alarm = go.AddComponent<AudioSource>();
		alarm.clip = Clip("Alarm", 2);
		alarm.loop = true;
		alarm.volume = 0;
		SecurityBotArea zone = go.AddComponent<SecurityBotArea>();
		zone.lightAngryColor = new Color(1, 0.6f, 0, 1);
		zone.lightReallyAngryColor = Color.red;
		Zone(zone, SecurityBotPrefab());
		return zone;
	}

	static void Zone(BotArea zone, GameObject bot)
	{
		zone.botPrefab = bot;
		zone.useGravity = true;
		zone.width = 8;
		zone.depth = 10;
		zone.height = 3;
		zone._speed = 2;
	}

	public static GameObject WheelBotPrefab()
	{
		if (FindPrefab("Wheel Bot") != null)
			return FindPrefab("Wheel Bot");
		GameObject go = Robot("Wheel Bot");
		WheelBotScript bot = go.AddComponent<WheelBotScript>();
		bot.wheel1 = Visible("Wheel 1", go.transform, new Vector3(-0.5f, 0.3f, 0)).transform;
		bot.wheel2 = Visible("Wheel 2", go.transform, new Vector3(0.5f, 0.3f, 0)).transform;
		bot.wheelRadius = 0.3f;
		RobotParts(bot);
		return go;
	}

	public static GameObject SecurityBotPrefab()
	{
		if (FindPrefab("Security Bot") != null)
			return FindPrefab("Security Bot");
		GameObject go = Robot("Security Bot");
		RobotParts(go.AddComponent<BotScript>());
		Visible("Light Spinner", go.transform, new Vector3(0, 1.1f, 0)).SetActive(false);
		return go;
	}

	static GameObject Robot(string name)
	{
		GameObject go = Prefab(name);
		go.layer = RobotLayer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.5f, 0);
		go.AddComponent<Rigidbody>();
		Visible("Model", go.transform, new Vector3(0, 0.5f, 0));
		return go;
	}

	static void RobotParts(BotScript bot)
	{
		bot.hitEffect = Effect("Robot Hit", 0.5f);
		bot.hitSound = Clip("RobotHit", 0.5f);
		Hittable h = bot.gameObject.AddComponent<Hittable>();
		h.hp = 3;
		h.targetPoint = Child("Aim", bot.transform, new Vector3(0, 0.5f, 0)).transform;
		h.starPrefab = OrbPrefab();
		h.starCount = 3;
		h.explosionPrefab = Effect("Robot Explosion", 0.5f);
		h.deathSound = Crumb("RobotExplode", 1);
		h.cameraShakeAmount = 0.5f;
	}

	/// "Hover Bot" in its "Hover Bot Pen" (walls on RobotBlocker: they keep it in and hide the
	/// player from it; the player walks through them). Its firing squad is "Firing Squad".
	public static NormBotScript HoverBot(Vector3 position)
	{
		GameObject pen = Child("Hover Bot Pen", Root(false), position);
		Vector3 c = new Vector3(0, 1, 0);
		foreach (Vector3[] wall in new Vector3[][] {
			new[] { new Vector3(-9, 0, 0), new Vector3(1, 10, 20) }, new[] { new Vector3(9, 0, 0), new Vector3(1, 10, 20) },
			new[] { new Vector3(0, 0, -10), new Vector3(18, 10, 1) }, new[] { new Vector3(0, 0, 10), new Vector3(18, 10, 1) },
			new[] { new Vector3(0, 5.5f, 0), new Vector3(18, 1, 20) } })
		{
			GameObject w = Child("Pen Wall", pen.transform, wall[0] + c);
			w.layer = RobotBlockerLayer;
			w.AddComponent<BoxCollider>().size = wall[1];
			w.AddComponent<RobotBlockerMarker>();
		}

		GameObject go = Child("Hover Bot", Root(true), position);
		go.layer = RobotLayer;
		go.AddComponent<SphereCollider>().radius = 0.6f;
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.freezeRotation = true;
		go.AddComponent<AudioSource>().playOnAwake = false;
		NormBotScript bot = go.AddComponent<NormBotScript>();
		GameObject model = Visible("Model", go.transform, Vector3.zero);
		Anim(model, true, "idleA:2", "tracking:1", "attack2:1", "helmet2head:0.5", "shootingL:0.3", "shootingR:0.3");
		bot.modelTrans = model.transform;
		bot.muzzleL = Child("Muzzle L", go.transform, new Vector3(-0.5f, 0, 0.9f)).transform;
		bot.muzzleR = Child("Muzzle R", go.transform, new Vector3(0.5f, 0, 0.9f)).transform;
		bot.bulletPrefab = NormBulletPrefab();
		bot.normSwipe = Crumb("NormSwipe", 0.5f);
		bot.normStrike = Crumb("NormStrike", 0.5f);
		bot.normalTalk = new AudioClip[] { Clip("NormTalk1", 2), Clip("NormTalk2", 2) };
		bot.evilTalk = new AudioClip[] { Clip("NormEvil1", 2), Clip("NormEvil2", 2) };
		bot.voiceRaycastLayers = 1 << 0;
		bot.losLayers = (1 << 0) | (1 << RobotBlockerLayer);
		Hittable h = go.AddComponent<Hittable>();
		h.hp = 5;
		h.targetPoint = go.transform;
		h.starPrefab = OrbPrefab();
		h.starCount = 3;
		h.redFlash = true;
		h.explosionPrefab = Effect("Norm Explosion", 0.5f);
		h.deathSound = Crumb("NormExplode", 1);
		h.cameraShakeAmount = 0.5f;
		return bot;
	}

	static GameObject NormBulletPrefab()
	{
		GameObject go = FindPrefab("Norm Bullet");
		if (go != null)
			return go;
		go = Prefab("Norm Bullet");
		go.AddComponent<SphereCollider>().radius = 0.2f;
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<NormBullet>();
		return go;
	}

	/// "Portal A" and, a dimension above, "Portal B": each a Dimensionator with its PortalTrigger,
	/// paired both ways. Returns Portal A; switching its trigger and it on opens both.
	public static Dimensionator PortalPair(Vector3 position)
	{
		Dimensionator a = Portal("Portal A", position);
		Dimensionator b = Portal("Portal B", position + Vector3.up * LevelManager.DIMENSION_OFFSET);
		a.pair = b;
		b.pair = a;
		a.trigger.pair = b.trigger;
		b.trigger.pair = a.trigger;
		return a;
	}

	static Dimensionator Portal(string name, Vector3 position)
	{
		GameObject go = Visible(name, Root(true), position);
		go.layer = DimensionatorLayer;
		go.transform.localScale = new Vector3(2, 2, 2);
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		Dimensionator portal = go.AddComponent<Dimensionator>();
		portal.trigger = go.AddComponent<PortalTrigger>();
		portal.coronaTrans = Child("Corona", go.transform, Vector3.zero).transform;
		portal.corona1Trans = Visible("Corona 1", portal.coronaTrans, Vector3.zero).transform;
		portal.corona2Trans = Visible("Corona 2", portal.coronaTrans, Vector3.zero).transform;
		GameObject status = Visible("Status", go.transform, new Vector3(0, -0.75f, 0));
		status.renderer.sharedMaterials = new Material[] {
			new Material(Shader.Find("Diffuse")) { name = "Portal Base" }, new Material(Shader.Find("Diffuse")) { name = "Portal Light" } };
		portal.statusRenderer = status.renderer;
		portal.sparks = Effect("Portal Sparks", 0.3f);
		portal.openSound = Crumb("PortalOpen", 1);
		portal.closeSound = Crumb("PortalClose", 1);
		portal.transSound = Crumb("PortalTravel", 1.5f);
		return portal;
	}

	/// "Hologram Trigger": the level's conversation (texts and voice-overs under the Lvl1 keys),
	/// with the special image of the HologramImageURL setting.
	public static HologramTrigger Conversation(Vector3 position)
	{
		GameObject go = Trigger("Hologram Trigger", Root(false), position, new Vector3(8, 3, 2));
		HologramTrigger trigger = go.AddComponent<HologramTrigger>();
		trigger.messages = new HologramMessage[] {
			Line("Lvl1-Isa10", HologramCharacter.Isa), Line("Lvl1-Bal10", HologramCharacter.Bal),
			Line("Lvl1-Bal20", HologramCharacter.Bal), Line("Lvl1-Dof10", HologramCharacter.Dof),
			Line("Lvl1-Dof20", HologramCharacter.Dof) };
		trigger.specialImageURL = "HologramImageURL";
		trigger.destinationRect = new Rect(1050, 150, 400, 300);
		return trigger;
	}

	static HologramMessage Line(string key, HologramCharacter who)
	{
		HologramMessage m = new HologramMessage();
		m.messageKey = key;
		m.character = who;
		m.padding = 0.5f;
		m.delay = 0.3f;
		return m;
	}

	/// "Music Pickup": the level's song.
	public static MusicCollectable MusicPickup(Vector3 position)
	{
		GameObject go = Trigger("Music Pickup", Root(true), position, new Vector3(1.5f, 1.5f, 1.5f));
		go.AddComponent<ParticleEmitter>();
		ParticleRenderer particles = go.AddComponent<ParticleRenderer>();
		particles.sharedMaterial = new Material(Shader.Find("Particles/Additive")) { name = "Music Note" };
		MusicCollectable music = go.AddComponent<MusicCollectable>();
		music.partRenderer = particles;
		music.ghostMat = new Material(Shader.Find("Particles/Additive")) { name = "Music Note Ghost" };
		return music;
	}

	/// "Exit": the level's end, standing on the ground at position, with its arrow, stars, watcher
	/// camera, seat, door and minecart. Its trigger is 8 wide, 6 deep and 10 high, so that a high
	/// jump over the ledge still ends the level.
	public static TriggerLevelComplete Exit(Vector3 position)
	{
		GameObject go = Trigger("Exit", Root(false), position + new Vector3(0, 5, 0), new Vector3(8, 10, 6));
		Transform t = go.transform;
		Vector3 ground = new Vector3(0, -5, 0);
		TriggerLevelComplete exit = go.AddComponent<TriggerLevelComplete>();
		exit.arrow = Visible("Exit Arrow", t, ground + new Vector3(0, 3, 0));
		GameObject stars = Child("Exit Stars", t, ground + new Vector3(0, 1, 0));
		stars.AddComponent<ParticleEmitter>();
		stars.AddComponent<ParticleRenderer>();
		exit.stars = stars;
		exit.watcherCamera = Child("Exit Camera", t, ground + new Vector3(4, 4, -6)).AddComponent<Camera>();
		exit.playerDestination = Child("Exit Seat", t, ground + new Vector3(0, 1.3f, 1)).transform;
		GameObject door = Visible("Exit Door", t, ground + new Vector3(0, 1.5f, 3));
		Anim(door, false, "ExitDoorOpen:1");
		exit.doorsClosinScript = door.AddComponent<AnimateDoor>();
		exit.doorsClosinScript.soundEffect = Crumb("ExitDoor", 1);
		GameObject cart = Visible("Minecart", t, ground + new Vector3(0, 0.5f, 1));
		exit.minecartMovingAnimation = Anim(cart, false, "MinecartRide:2");
		exit.minecartSoundEffect = Crumb("Minecart", 2);
		return exit;
	}

	// ---- prefabs and effects ----

	static GameObject Prefab(string name)
	{
		if (prefabs == null)
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
		}
		return Child(name, prefabs.transform, Vector3.zero);
	}

	static GameObject FindPrefab(string name)
	{
		if (prefabs == null)
			return null;
		Transform t = prefabs.transform.Find(name);
		return t == null ? null : t.gameObject;
	}

	/// A particle effect that stops emitting on "Conclude" (or by itself after concludeAfter
	/// seconds) and goes once its particles are gone.
	public static GameObject Effect(string name, float concludeAfter)
	{
		GameObject go = FindPrefab(name);
		if (go != null)
			return go;
		go = Prefab(name);
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		emitter.minEnergy = emitter.maxEnergy = 0.5f;
		emitter.minEmission = emitter.maxEmission = 30;
		go.AddComponent<ParticleAnimator>().autodestruct = true;
		go.AddComponent<ParticleRenderer>();
		go.AddComponent<ParticleEffectConcluder>();
		if (concludeAfter > 0)
			go.AddComponent<ConcludeAfterDelay>().delay = concludeAfter;
		return go;
	}

	static GameObject BulletPrefab()
	{
		GameObject go = FindPrefab("Blaster Bullet");
		if (go != null)
			return go;
		go = Prefab("Blaster Bullet");
		Bullet bullet = go.AddComponent<Bullet>();
		bullet.hitEffect = Effect("Blaster Hit", 0);
		bullet.disperseEffect = Effect("Blaster Disperse", 0);
		go.AddComponent<DumbConcluder>();
		return go;
	}

	/// Smoke a wing leaves behind while gliding: it stays where it was let out and spreads as it fades.
	static GameObject ContrailPrefab()
	{
		GameObject go = FindPrefab("Contrail");
		if (go != null)
			return go;
		go = Prefab("Contrail");
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		emitter.minEnergy = emitter.maxEnergy = 2;
		emitter.minEmission = emitter.maxEmission = 20;
		go.AddComponent<ParticleAnimator>().sizeGrow = 1;
		go.AddComponent<ParticleRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Alpha Blended")) { name = "Smoke" };
		return go;
	}

	// ---- blank art and sound, and small helpers ----

	public static Texture2D Tex(string name, int width, int height)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	public static AudioClip Clip(string name, float length)
	{
		return new AudioClip(name, length);
	}

	public static AudioCrumb Crumb(string clip, float length)
	{
		AudioCrumb crumb = new AudioCrumb();
		crumb.clip = Clip(clip, length);
		return crumb;
	}

	/// A skin with the custom styles the code asks it for by name.
	public static GUISkin Skin(string name, params string[] styles)
	{
		GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
		skin.name = name;
		List<GUIStyle> custom = new List<GUIStyle>();
		foreach (string style in styles)
			custom.Add(new GUIStyle() { name = style });
		skin.customStyles = custom.ToArray();
		return skin;
	}

	/// An Animation with blank clips given as "name:length"; the first is its default clip.
	public static Animation Anim(GameObject go, bool playAutomatically, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = playAutomatically;
		foreach (string clip in clips)
		{
			string[] parts = clip.Split(':');
			anim.AddClip(new AnimationClip(parts[0], float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)), parts[0]);
		}
		return anim;
	}

	/// An object at a place in its parent (the World's roots are at the origin).
	static GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// An object with a blank cube mesh and renderer.
	static GameObject Visible(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Child(name, parent, localPosition);
		if (cube == null)
		{
			cube = new Mesh() { name = "Cube" };
			List<Vector3> corners = new List<Vector3>();
			for (int i = 0; i < 8; i++)
				corners.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
			cube.vertices = corners.ToArray();
			cube.RecalculateBounds();
		}
		go.AddComponent<MeshFilter>().sharedMesh = cube;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
		return go;
	}

	static GameObject Trigger(string name, Transform parent, Vector3 center, Vector3 size)
	{
		GameObject go = Child(name, parent, center);
		go.layer = IgnoreRaycastLayer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return go;
	}

	static T FindObject<T>() where T : Object
	{
		return (T) Object.FindObjectOfType(typeof(T));
	}
}
