// J18: switches and the logic between a switch and what it works.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The first test wires a shootable switch to a wall, a button knob and a chime, then shoots it:
/// the wall hides, the knob sinks 0.2 and both sounds play. The second test drives the toggle logic
/// directly, with ToggleProbe objects that record each call in the static ToggleProbe.log. That log
/// is cleared before each section so that only the section's own calls are compared in order.
/// </summary>
public class SwitchTests : GameTest
{
	[Fact]
	public void ShootingASwitchTogglesWhatItIsLinkedTo()
	{
		GameObject wall = null, knob = null;
		HittableToActivate target = null;
		Engine.Build(() =>
		{
			// This GameManager supplies buttonDownSound, which the ButtonDown assertion relies on.
			GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
			gm.buttonDownSound = AudioClip.Create("ButtonDown", 0.2f);
			wall = LevelScene.Box("Force wall", null, new Vector3(0, 1, 14), new Vector3(4, 2, 0.5f));
			EnableGameObject opener = wall.AddComponent<EnableGameObject>();
			GameObject panel = new GameObject("Panel");
			panel.transform.position = new Vector3(3, 1, 10);
			knob = new GameObject("Knob");
			knob.transform.parent = panel.transform;
			knob.transform.localPosition = Vector3.zero;
			knob.AddComponent<MeshRenderer>();
			Button button = knob.AddComponent<Button>();
			button.end = new GameObject("Knob down").transform;
			button.end.parent = panel.transform;
			// The knob is expected to move from the panel at y 1 to this end point, 0.2 below,
			// giving y 0.8 after the shot.
			button.end.localPosition = new Vector3(0, -0.2f, 0);
			PlaySound chime = new GameObject("Chime").AddComponent<PlaySound>();
			chime.sound = LevelScene.Crumb("SwitchChime", 1);
			target = LevelScene.SwitchTarget("Switch", new Vector3(0, 1, 10), opener, button, chime);
		});
		Wait(0.5f);
		Assert.True(wall.activeSelf);
		LevelBits.Near(new Vector3(3, 1, 10), knob.transform.position, 0.01f);

		LevelBits.ShootDown(target);
		Wait(0.3f);
		Assert.False(wall.activeSelf);
		LevelBits.Near(new Vector3(3, 0.8f, 10), knob.transform.position, 0.01f);
		string[] sounds = AudioSource.started.Select(s => s.clip).ToArray();
		Assert.Contains("SwitchChime", sounds);
		Assert.Contains("ButtonDown", sounds);
		AssertNoErrors();
	}

	[Fact]
	public void InvertPairOrderAndGatesForwardTheRightToggles()
	{
		ToggleProbe a = null, b = null, c = null, m = null, g = null;
		MultiEnable all = null;
		MultiEnableDisable gate = null;
		ToggleReverser reverser = null;
		DoubleEnableGameObject pairGate = null;
		Engine.Build(() =>
		{
			a = new GameObject("A").AddComponent<ToggleProbe>();
			b = new GameObject("B").AddComponent<ToggleProbe>();
			c = new GameObject("C").AddComponent<ToggleProbe>();
			m = new GameObject("M").AddComponent<ToggleProbe>();
			g = new GameObject("G").AddComponent<ToggleProbe>();
			// With a pair, the pair is toggled before the object itself, as in "B on 3" before "A
			// on 3".
			a.pair = b;
			all = new GameObject("All").AddComponent<MultiEnable>();
			all.tagsNeededToTrigger = 2;
			// MultiEnable forwards its own toggleTag, 7, rather than the tag it received.
			all.toggleTag = 7;
			all.toggleables = new ToggleableScript[] { m };
			gate = new GameObject("Gate").AddComponent<MultiEnableDisable>();
			gate.tagsNeededToTrigger = 2;
			// Trace: on 0, then on 1, meets both needed tags, giving "G on 0". On 2 blocks it,
			// giving "G off 0". The repeated on 2 changes nothing, and off 2 brings back "G on 0".
			gate.tagsNeededToNotTrigger = 1;
			gate.toggleables = new ToggleableScript[] { g };
			reverser = new GameObject("Reverser").AddComponent<ToggleReverser>();
			reverser.t = c;
			pairGate = new GameObject("Pair gate").AddComponent<DoubleEnableGameObject>();
		});
		Step();
		// The log is cleared after the first step so that nothing logged while the scene starts
		// enters the comparisons.
		ToggleProbe.log.Clear();

		// The pair hears first; a blank slot is passed over; invert flips the direction.
		ToggleableScript[] linked = { a, null, c };
		ToggleableScript.ToggleOn(linked, 3, false);
		ToggleableScript.ToggleOn(linked, 3, true);
		ToggleableScript.ToggleOff(linked, 4, false);
		ToggleableScript.ToggleOff(linked, 4, true);
		// The reverser flips direction, so an on for tag 5 reaches C as "C off 5".
		reverser.OnToggleOn(5);
		Assert.Equal(new[] { "B on 3", "A on 3", "C on 3", "B off 3", "A off 3", "C off 3",
			"B off 4", "A off 4", "C off 4", "B on 4", "A on 4", "C on 4", "C off 5" }, ToggleProbe.log);

		// MultiEnable: on once both tags are on, off when the first drops, nothing on repeats.
		ToggleProbe.log.Clear();
		all.OnToggleOn(0);
		all.OnToggleOn(1);
		// The repeated on changes nothing. After the off for tag 0 has already turned M off, the
		// off for tag 1 adds nothing.
		all.OnToggleOn(1);
		all.OnToggleOff(0);
		all.OnToggleOff(1);
		Assert.Equal(new[] { "M on 7", "M off 7" }, ToggleProbe.log);

		// MultiEnableDisable: tags 0 and 1 must be on and tag 2 off; only changes are forwarded.
		ToggleProbe.log.Clear();
		gate.OnToggleOn(0);
		gate.OnToggleOn(1);
		gate.OnToggleOn(2);
		gate.OnToggleOn(2);
		gate.OnToggleOff(2);
		Assert.Equal(new[] { "G on 0", "G off 0", "G on 0" }, ToggleProbe.log);

		// DoubleEnableGameObject: both tags on hide the object, both off bring it back.
		pairGate.OnToggleOn(0);
		pairGate.OnToggleOn(1);
		Assert.False(pairGate.gameObject.activeSelf);
		pairGate.OnToggleOff(0);
		pairGate.OnToggleOff(1);
		Assert.True(pairGate.gameObject.activeSelf);
		AssertNoErrors();
	}
}
