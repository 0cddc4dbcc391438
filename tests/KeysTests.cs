// J9 keys (InputManager and the default key file) and J10 localized text (Localize's string table).
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class KeysTests : GameTest, IDisposable
{
	string dataCopy;

	void IDisposable.Dispose()
	{
		// The keys are static: put the default ones back for the tests that follow.
		InputManager keys = Find<InputManager>();
		if (keys != null)
			keys.LoadKeyConfig(File.ReadAllText(Path.Combine(RepoRoot, "data", "Keys.txt")));
		if (dataCopy != null)
			Directory.Delete(dataCopy, true);
		Dispose();
	}

	/// A data folder of the test's own: the default key file, the key art under a new name, and this string table.
	string DataWith(string stringTable)
	{
		dataCopy = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(dataCopy, "Images"));
		File.Copy(Path.Combine(Application.dataPath, "Keys.txt"), Path.Combine(dataCopy, "Keys.txt"));
		File.Copy(Path.Combine(Application.dataPath, "Images", "KeyArt.png"), Path.Combine(dataCopy, "Images", "Arte.png"));
		File.WriteAllText(Path.Combine(dataCopy, "Localize.txt"), stringTable);
		return dataCopy;
	}

	[Fact]
	public void DefaultKeysMoveJumpAndFireButNotWhileTheFlybyBlocksInput()
	{
		Scenes.Register();
		Engine.LoadLevelNow(0);
		// Up is held from the title on, so it is no key press that skips the level's fly-by.
		Input.Press(KeyCode.UpArrow);
		Step();
		Engine.LoadLevelNow(2);
		Transform player = Find<PlayerController>().transform;
		Wait(2);
		Assert.Equal(0, player.position.z, 1);
		Wait(1.5f);
		Assert.True(player.position.z > 2, "the arrow key did not move the player after the fly-by: " + player.position);
		Input.Release(KeyCode.UpArrow);

		Input.Press(KeyCode.Return);
		Wait(0.3f);
		Input.Release(KeyCode.Return);
		Assert.True(player.position.y > 2, "enter did not jump: " + player.position);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Bullet)));
		Input.Press(KeyCode.M);
		Step(3);
		Input.Release(KeyCode.M);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(Bullet)));
		AssertNoErrors();
	}

	[Fact]
	public void KeyFileEntriesSetOnlyTheKeysTheyName()
	{
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Step();
		InputManager keys = Find<InputManager>();
		// A note, unknown settings and line breaks between entries change nothing; later entries win.
		keys.LoadKeyConfig("Keys for a French keyboard.@@\r\nplusY::z@@\r\n  minusX::q@@\nshoot1::w@@\nshoot1::y@@\nfly::f@@");
		Input.Press(KeyCode.Z);
		Step();
		Assert.Equal(new Vector3(0, 0, 1), InputManager.inputVectorBothAxis);
		Assert.False(InputManager.Fire());
		Input.Press(KeyCode.Q);
		Step();
		Assert.Equal(new Vector3(-1, 0, 1), InputManager.inputVectorBothAxis);
		Input.Release(KeyCode.Z);
		Input.Release(KeyCode.Q);
		Input.Press(KeyCode.Y);
		Input.Press(KeyCode.Space);
		Step();
		Assert.True(InputManager.Fire());
		Assert.True(InputManager.Jump());
		Assert.Equal(Vector3.zero, InputManager.inputVectorBothAxis);
		Input.Release(KeyCode.Y);

		// A localized key file is read from the data folder; a missing one is an error and changes nothing.
		File.WriteAllText(Path.Combine(DataWith(""), "KeysAzerty.txt"), "shoot1::a@@");
		Application.dataPath = dataCopy;
		keys.UseLocalizedKeys("KeysAzerty.txt");
		keys.UseLocalizedKeys("KeysMissing.txt");
		Input.Press(KeyCode.A);
		Step();
		Assert.True(InputManager.Fire());
		Assert.Contains("KeysMissing.txt", Assert.Single(Engine.errors));
	}

	[Fact]
	public void CaptionsAndTheTitleArtComeFromTheStringTable()
	{
		Application.dataPath = DataWith("Play::Jugar@@\nChoose a Level...::Elige un nivel@@\n" +
			"LocalizedKeyArtURL::file://{dataPath}/Images/Arte.png@@");
		Scenes.Register();
		Engine.LoadLevelNow(0);
		Wait(3);
		// The art is fetched once the table has loaded, from its URL.
		Assert.NotNull(Drawn("Arte"));
		Assert.Null(Drawn("Play"));
		Click("Jugar");
		Step();
		Assert.NotNull(Drawn("Elige un nivel"));
		// Keys the table lacks are shown as written.
		Assert.NotNull(Drawn("Level 1"));
		AssertNoErrors();
	}
}
