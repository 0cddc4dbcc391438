// The level as the game joins it (from the title to "Baked 1"), a small level built after the title
// from the level's builders, and the player's hands: keys held for a time, turning, the orb tally.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public static class PlayerLevel
{
	/// Starts the game at the title, loads the level and skips its fly-by with a key.
	public static void Load(bool skipFlyby = true)
	{
		Scenes.Register();
		Join(2);
		if(!skipFlyby)
			return;
		Press(KeyCode.Escape);
		Assert.False(InputManager.blocked, "the fly-by still blocks input");
	}

	/// After the title, a level holding only the player on a floor, its camera, the level's managers
	/// and menu, and what 'build' adds; the player starts at the origin facing +z.
	public static void Small(Action build = null)
	{
		Scenes.Register();
		Engine.AddScene(LevelScene.Name, () =>
		{
			Scenes.Managers();
			LevelScene.ProjectSettings();
			LevelScene.Box("Floor", LevelScene.World().staticRoot, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
			LevelScene.Player(new Vector3(0, 1, 0));
			LevelScene.CameraRig();
			LevelScene.Managers(LevelScene.Respawn("Start", new Vector3(0, 1, 0)));
			LevelScene.Menu();
			if(build != null)
				build();
		});
		Join(3);
	}

	static void Join(int level)
	{
		Engine.LoadLevelNow(0);
		Engine.Step();
		Engine.LoadLevelNow(level);
		Engine.Step(5);
	}

	public static PlayerController Player { get { return PlayerController.i; } }

	static void Press(KeyCode key)
	{
		Input.Press(key);
		Engine.Step();
		Input.Release(key);
		Engine.Step();
	}

	/// Holds the key for the time given (unscaled), then lets it go.
	public static void Hold(KeyCode key, float seconds)
	{
		Input.Press(key);
		Engine.StepSeconds(seconds);
		Input.Release(key);
	}

	/// Holds the key until the condition holds (at most 'seconds'), then lets it go.
	public static void HoldUntil(KeyCode key, Func<bool> done, float seconds = 10)
	{
		Input.Press(key);
		for(float t = 0; t < seconds && !done(); t += Engine.frameTime)
			Engine.Step();
		Input.Release(key);
		Assert.True(done(), "held " + key + " for " + seconds + " s in vain; the player is at " + Player.transform.position);
	}

	/// Turns the camera (and the player with it) with D or A to the heading in degrees.
	public static void TurnTo(float heading)
	{
		float now = CameraController.i.inputRotation.eulerAngles.y;
		float delta = Delta(now, heading);
		HoldUntil(delta > 0 ? KeyCode.D : KeyCode.A, () => Mathf.Abs(Delta(CameraController.i.inputRotation.eulerAngles.y, heading)) < 5, 5);
		Engine.StepSeconds(0.3f);
	}

	static float Delta(float from, float to)
	{
		return ((to - from) % 360 + 540) % 360 - 180;
	}

	/// The orb tally as drawn ("n / total"), or null while it is hidden.
	public static string Tally()
	{
		GUIDrawn d = GUI.drawn.LastOrDefault(g => g.style == "collectibleInfo" && g.text.Contains(" / "));
		return d == null ? null : d.text;
	}

	/// Walks forward until the player is this near the point.
	public static void WalkTo(Vector3 point, float near = 0.5f)
	{
		HoldUntil(KeyCode.W, () => Flat(Player.transform.position - point).magnitude < near);
	}

	public static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0, v.z);
	}

	public static string[] Sounds()
	{
		return AudioSource.started.Select(s => s.clip).ToArray();
	}

	public static bool Shown(string text)
	{
		return GUI.drawn.Any(d => d.text == text);
	}

	/// Steps until the text is drawn, at most for the time given.
	public static bool ShownWithin(string text, float seconds)
	{
		for(float t = 0; t < seconds && !Shown(text); t += Engine.frameTime)
			Engine.Step();
		return Shown(text);
	}
}
