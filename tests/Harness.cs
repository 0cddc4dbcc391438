// Test helpers: a fresh engine for each test, and the player's means of acting on it (keys, clicks, time).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
	string dataOfOwn;

	public static string RepoRoot
	{
		get
		{
			string dir = AppContext.BaseDirectory;
			while(!File.Exists(Path.Combine(dir, "Program.sln")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}
	}

	protected GameTest()
	{
		Engine.Reset();
		Debug.quiet = true;
		PlayerPrefs.path = prefsFile;
		Screen.width = 1500;
		Screen.height = 1000;
		Application.dataPath = Path.Combine(RepoRoot, "data");
		AudioSource.started.Clear();
		InputManager.blocked = false;
		PlayerController.loadType = PlayerController.PlayerType.None;
		Mp3PlayerDelegate.autoMode = true;
		AudioManager.isSoundOff = false;
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefsFile);
		if (dataOfOwn != null)
			Directory.Delete(dataOfOwn, true);
	}

	/// Points the game at a data folder of the test's own that holds only these files of data/.
	protected void DataWithOnly(params string[] files)
	{
		dataOfOwn = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid());
		foreach (string file in files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dataOfOwn, file)));
			File.Copy(Path.Combine(Application.dataPath, file), Path.Combine(dataOfOwn, file));
		}
		Application.dataPath = dataOfOwn;
	}

	protected static void Step(int frames = 1)
	{
		Engine.Step(frames);
	}

	protected static void Wait(float seconds)
	{
		Engine.StepSeconds(seconds);
	}

	/// Presses a key for one frame.
	protected static void Press(KeyCode key)
	{
		Input.Press(key);
		Engine.Step();
		Input.Release(key);
		Engine.Step();
	}

	/// Clicks at screen pixels, origin top left.
	protected static void Click(float x, float y)
	{
		Input.SetMouse(x, y);
		Input.Press(KeyCode.Mouse0);
		Engine.Step();
		Input.Release(KeyCode.Mouse0);
		Engine.Step();
	}

	/// Clicks the centre of the first element drawn with this text or style.
	protected static void Click(string textOrStyle)
	{
		GUIDrawn d = Drawn(textOrStyle);
		Assert.True(d != null, "nothing drawn as " + textOrStyle + ":\n" + GUI.DrawnToString());
		Click(d.rect.center.x, d.rect.center.y);
	}

	protected static GUIDrawn Drawn(string textOrStyle)
	{
		return GUI.drawn.LastOrDefault(d => d.text == textOrStyle || d.style == textOrStyle || d.texture == textOrStyle);
	}

	protected static string Screenshot()
	{
		return GUI.DrawnToString();
	}

	/// Nothing logged an error, but the game's own note that MainMenu, loaded through LoadManager,
	/// has no voice-overs.
	protected static void AssertNoErrors()
	{
		Assert.All(Engine.errors, e => Assert.StartsWith("Unknown level name for VOs: MainMenu", e));
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return (T) UnityEngine.Object.FindObjectOfType(typeof(T));
	}
}
