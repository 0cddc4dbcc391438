// J34: the developer viewers for characters and their animations.
using UnityEngine;
using Xunit;

/// <summary>
/// Builds the developer viewers: a model with three clips under AnimationEasyTests and
/// AnimationPrinter, and a CharacterDemoSwap over three characters. Up and down arrows switch the
/// playing clip, left and right switch the active character, and the on-screen window lists the
/// keys and clips.
/// </summary>
public class ViewerTests : GameTest
{
	[Fact]
	public void KeysCycleCharactersAndAnimationsAndTheWindowListsThem()
	{
		Animation model = null;
		GameObject[] characters = new GameObject[3];
		Engine.Build(() =>
		{
			GameObject viewer = new GameObject("Viewer");
			viewer.AddComponent<AnimationEasyTests>();
			viewer.AddComponent<AnimationPrinter>();
			GameObject body = new GameObject("Model");
			body.transform.parent = viewer.transform;
			model = body.AddComponent<Animation>();
			foreach(string clip in new[] { "Idle", "Run", "Jump" })
				model.AddClip(new AnimationClip(clip, 1), clip);
			CharacterDemoSwap swap = new GameObject("Demo").AddComponent<CharacterDemoSwap>();
			for(int i = 0; i < 3; i++)
				characters[i] = new GameObject("Character " + i);
			swap.toggles = characters;
		});
		// After one step the first clip plays, only the first character is active, and the help
		// and animation windows are drawn.
		Step();
		Assert.True(model.IsPlaying("Idle"));
		Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(characters, c => c.activeSelf));
		Assert.NotNull(Drawn("Left/Right: Change character"));
		Assert.NotNull(Drawn("Player Animation Debug"));
		Assert.NotNull(Drawn("Jump"));

		Press(KeyCode.UpArrow);
		Assert.True(model.IsPlaying("Run"));
		Press(KeyCode.DownArrow);
		// Trace: Up takes Idle to Run. Down twice goes from Run to Idle, then wraps to Jump.
		Press(KeyCode.DownArrow);
		Assert.True(model.IsPlaying("Jump"));
		Assert.False(model.IsPlaying("Run"));

		Press(KeyCode.LeftArrow);
		Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(characters, c => c.activeSelf));
		Press(KeyCode.RightArrow);
		// Trace: Left takes character 0 to 1. Right twice goes from 1 to 0, then wraps to 2.
		Press(KeyCode.RightArrow);
		Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(characters, c => c.activeSelf));
		AssertNoErrors();
	}
}
