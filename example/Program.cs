// The host: it does the engine's part for the example's scenes. It sets up the screen, the data
// folder and a PlayerPrefs file of its own, loads scene 0 and then plays the frames that the typed
// commands ask for, reading them from standard input until it ends. The game's Debug.Log lines go
// to standard error, so that what `look` prints stays readable.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
	const string Help = "commands: press KEY | hold KEY | release KEY | click X Y | mouse X Y | wait SECONDS | look | quit";

	static int Main()
	{
		Screen.width = 1500;
		Screen.height = 1000;
		Application.dataPath = Path.Combine(RepoRoot(), "data");
		PlayerPrefs.path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
			?? Path.Combine(Path.GetTempPath(), "program-example-prefs.txt");
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Engine.Step();
		Console.WriteLine("Screen 1500 x 1000, scene 0 \"" + Application.loadedLevelName + "\". Saved data: " + PlayerPrefs.path);
		Console.WriteLine(Help);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			try
			{
				Run(line);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + e.Message + "\n" + Help);
			}
		}
		if (Engine.errors.Count > 0)
			Console.Error.WriteLine(Engine.errors.Count + " error(s) logged by the game");
		return 0;
	}

	static void Run(string line)
	{
		string[] words = line.Split((char[]) null, 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
		case "press":
			KeyCode key = Key(rest);
			Input.Press(key);
			Engine.Step();
			Input.Release(key);
			Engine.Step();
			break;
		case "hold":
			Input.Press(Key(rest));
			Engine.Step();
			break;
		case "release":
			Input.Release(Key(rest));
			Engine.Step();
			break;
		case "click":
			Point(rest);
			Input.Press(KeyCode.Mouse0);
			Engine.Step();
			Input.Release(KeyCode.Mouse0);
			Engine.Step();
			break;
		case "mouse":
			Point(rest);
			Engine.Step();
			break;
		case "wait":
			Engine.StepSeconds(Number(rest));
			break;
		case "look":
			Look();
			break;
		default:
			throw new ArgumentException("unknown command: " + line);
		}
	}

	/// A key by its KeyCode name (Space, LeftArrow, A) or as the engine names keys (space, left, a).
	static KeyCode Key(string name)
	{
		KeyCode code;
		if (Enum.TryParse(name, true, out code) && Enum.IsDefined(typeof(KeyCode), code))
			return code;
		return Input.KeyFromName(name);
	}

	static void Point(string xy)
	{
		string[] parts = xy.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length != 2)
			throw new FormatException("expected X Y, got \"" + xy + "\"");
		Input.SetMouse(Number(parts[0]), Number(parts[1]));
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// What the screen would show: the scene, the GUI drawn in the last Repaint (the visible
	/// elements, back to front), the sounds started since the last look, and the player in a level.
	static void Look()
	{
		Console.WriteLine("scene " + Application.loadedLevel + " \"" + Application.loadedLevelName + "\"");
		foreach (GUIDrawn d in GUI.drawn)
			if (d.alpha > 0.005f)
				Console.WriteLine("  " + d);
		foreach (SoundStart s in AudioSource.started)
			Console.WriteLine("  sound " + s);
		AudioSource.started.Clear();
		PlayerController player = (PlayerController) UnityEngine.Object.FindObjectOfType(typeof(PlayerController));
		if (player != null && UnityEngine.Object.FindObjectOfType(typeof(LevelManager)) != null)
		{
			Vector3 p = player.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  player {0} at ({1:0.00}, {2:0.00}, {3:0.00}) {4}",
				player.playerType, p.x, p.y, p.z, player.fallingState));
		}
	}

	/// The checkout's root: the folder with Program.sln above the program or the current folder.
	static string RepoRoot()
	{
		foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
				if (File.Exists(Path.Combine(dir, "Program.sln")))
					return dir;
		throw new DirectoryNotFoundException("Program.sln not found above " + AppContext.BaseDirectory);
	}
}
