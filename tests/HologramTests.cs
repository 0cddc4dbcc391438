// J25: hologram conversations.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HologramTests : GameTest
{
	/// <summary>
	/// Voice clip names in the order they must play; lines[i] is the text for keys[i], and the
	/// clips starting with "Lvl1-" must equal this whole array, with no repeats or extras.
	/// </summary>
	static readonly string[] keys = { "Lvl1-Isa10", "Lvl1-Bal10", "Lvl1-Bal20", "Lvl1-Dof10", "Lvl1-Dof20" };
	// Their texts in the string table.
	static readonly string[] lines = { "Hello! Can you hear me through the hologram?", "Shoot the switch ahead to open the door.",
		"It works the lift beside it too.", "You will never reach the exit!", "My robots are waiting for you!" };

	[Fact]
	public void WalkingInPlaysTheLinesInTurnThenTheLastOneOpensTheDoor()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		// The level's conversation toggles nothing; here it is hooked to the door, as a level may.
		Find<HologramTrigger>().toggle = Find<AnimateDoor>();
		Hologram hologram = Find<Hologram>();

		// Places the player just short of the trigger so that holding W for 0.3 s walks it in.
		StoryLevel.Put(new Vector3(0, 0.8f, 29));
		Input.Press(KeyCode.W);
		Wait(0.3f);
		Input.Release(KeyCode.W);
		List<string> shown = new List<string>();
		bool image = false;
		// Caps the wait at 1800 frames; the loop keeps going until the first line shows, then for
		// as long as a message is up.
		for (int i = 0; i < 60 * 30 && (Hologram.IsMessaging || shown.Count == 0); i++)
		{
			Step();
			// Each frame, the first drawn line is paired with the hologram's current texture, e.g.
			// "... HologramBal". It is recorded only when it differs from the last entry, so a
			// line held for many frames counts once and the texture shows whose image came with
			// it.
			GUIDrawn text = GUI.drawn.FirstOrDefault(d => lines.Contains(d.text));
			string seen = text == null ? null : text.text + " " + hologram.hologramMaterial.mainTexture.name;
			if (seen != null && (shown.Count == 0 || shown.Last() != seen))
				shown.Add(seen);
			// Uses |= so that one frame drawing "Hologram" is enough.
			image |= Drawn("Hologram") != null;
		}
		Assert.Equal(new[] { lines[0] + " HologramIsa", lines[1] + " HologramBal", lines[2] + " HologramBal", lines[3] + " HologramDof", lines[4] + " HologramDof" }, shown);
		Assert.Equal(keys, AudioSource.started.Select(s => s.clip).Where(c => c.StartsWith("Lvl1-")));
		Assert.True(image, "the special image never showed");
		// After the last line, half a second lets the door it toggles start sliding.
		Wait(0.5f);
		Assert.Contains(AudioSource.started, s => s.clip == "DoorSlide");
		AssertNoErrors();
	}

	[Fact]
	public void TheCloseButtonDropsTheRestFiringTheirToggles()
	{
		StoryLevel.Enter();
		Press(KeyCode.Escape);
		Find<HologramTrigger>().toggle = Find<AnimateDoor>();
		StoryLevel.Put(new Vector3(0, 0.8f, 29));
		Input.Press(KeyCode.W);
		// The box's close button, clicked once the box shows.
		Hologram hologram = Find<Hologram>();
		// Steps with W still held until the box is on, for up to 120 frames.
		for (int i = 0; i < 120 && !hologram.on; i++)
			Step();
		Input.Release(KeyCode.W);
		// The close button is taken to be the first drawn Button with style "button".
		GUIDrawn close = GUI.drawn.FirstOrDefault(d => d.kind == "Button" && d.style == "button");
		Assert.NotNull(close);
		Click(close.rect.center.x, close.rect.center.y);
		// A second later nothing is messaging and no line is drawn, yet the door slid, so the
		// dropped lines still fired their toggles.
		Wait(1);
		Assert.False(Hologram.IsMessaging);
		Assert.DoesNotContain(GUI.drawn, d => lines.Contains(d.text));
		Assert.Contains(AudioSource.started, s => s.clip == "DoorSlide");
		AssertNoErrors();
	}
}
