// J26: on-screen messages and subtitles.
using UnityEngine;
using Xunit;

public class MessageTests : GameTest
{
	/// <summary>
	/// Expected once a NotBakedYetMarker is in the scene; compared verbatim with drawn text.
	/// </summary>
	const string Unbaked = "You are running in an unbaked level. Alt dimension won't work until you choose PF/Bake from the menu.";

	static Messager BuildMessager()
	{
		Messager m = new GameObject("Messager").AddComponent<Messager>();
		m.testMessage = false;
		m.skin = LevelScene.Skin("Level skin", "subtitle");
		return m;
	}

	[Fact]
	public void QueuedMessagesShowOneAtATimeForTheirTime()
	{
		Engine.Build(() =>
		{
			BuildMessager();
			new GameObject("Level").AddComponent<NotBakedYetMarker>();
			new GameObject("Skip hint").AddComponent<PermanentSubtitle>().skin = LevelScene.Skin("Level skin", "clickToSkip");
		});
		// The marker's message is not up at 0.4 s but is by 2.5 s, and gone by 3.5 s. The
		// checkpoint message, queued at 0.6 s, waits behind it, then shows from 3.5 s until before
		// 7 s.
		Wait(0.4f);
		Assert.Null(Drawn(Unbaked));
		Assert.NotNull(Drawn("Click to Skip"));
		Wait(0.2f);
		Messager.Message("Saved at Checkpoint!");
		Wait(1.9f);
		Assert.NotNull(Drawn(Unbaked));
		Assert.Null(Drawn("Saved at Checkpoint!"));
		Wait(1);
		Assert.Null(Drawn(Unbaked));
		Assert.NotNull(Drawn("Saved at Checkpoint!"));
		Wait(3.5f);
		Assert.Null(Drawn("Saved at Checkpoint!"));
		Assert.False(Messager.IsMessaging);
		AssertNoErrors();
	}

	[Fact]
	public void ForcedMessageCutsInUniqueOnesDoNotRepeatAndDismissEndsEarly()
	{
		Engine.Build(() => BuildMessager());
		Step();
		Messager.Message("One");
		// "One" is already queued, so this adds nothing and "Two" is next.
		Messager.MessageIfUnique("One");
		Messager.Message("Two");
		Wait(0.5f);
		Assert.NotNull(Drawn("One"));
		// Queued at 0.5 s, it replaces "One" by 1.2 s and lasts past 3.7 s but not to 4.5 s. "Two"
		// never shows afterwards and messaging stops, so the forced message emptied the queue.
		Messager.Message("Forced", true);
		Wait(0.7f);
		Assert.Null(Drawn("One"));
		Assert.NotNull(Drawn("Forced"));
		Wait(2.5f);
		Assert.NotNull(Drawn("Forced"));
		Wait(0.8f);
		Assert.Null(Drawn("Forced"));
		Assert.Null(Drawn("Two"));
		Assert.False(Messager.IsMessaging);

		Messager.Message("Hint");
		// The message is still drawn 0.9 s later but gone by 1.4 s, so it ends about a second
		// after the call instead of running its full time.
		Messager.Dismiss(1);
		Wait(0.9f);
		Assert.NotNull(Drawn("Hint"));
		Wait(0.5f);
		Assert.Null(Drawn("Hint"));
		Assert.False(Messager.IsMessaging);

		// Dismissed with another waiting: the next one still gets its full time.
		Wait(2);
		Messager.Message("Hint");
		Messager.Message("Next");
		// "Next" is still up 4 s after this call and gone a second later, so dismissing the
		// current message does not shorten the one waiting.
		Messager.Dismiss(1);
		Wait(4);
		Assert.NotNull(Drawn("Next"));
		Wait(1);
		Assert.Null(Drawn("Next"));
		AssertNoErrors();
	}

	[Fact]
	public void SubtitlesFollowTheirLinesAndAClickSkipsTheRest()
	{
		ToggleProbe done = null;
		Engine.Build(() =>
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<Subtitle>().skin = LevelScene.Skin("Level skin", "subtitle");
			GameObject holo = new GameObject("Hologram");
			Hologram h = holo.AddComponent<Hologram>();
			h.source = holo.AddComponent<AudioSource>();
			h.hologramMaterial = new Material(Shader.Find("Hologram"));
			GameObject audio = new GameObject("Audio");
			audio.AddComponent<AudioSource>();
			audio.AddComponent<AudioManager>();
			done = new GameObject("Done").AddComponent<ToggleProbe>();
			SubtitleOnStart lines = new GameObject("Cutscene").AddComponent<SubtitleOnStart>();
			// Each line has padding 1 and toggles the probe with its own index as tag, so the log
			// shows which line's end fired.
			lines.messages = new HologramMessage[3];
			string[] keys = { "First line", "Second line", "Third line" };
			for(int i = 0; i < 3; i++)
			{
				lines.messages[i] = new HologramMessage();
				lines.messages[i].messageKey = keys[i];
				lines.messages[i].padding = 1;
				lines.messages[i].toggle = done;
				lines.messages[i].toggleTag = i;
			}
		});
		// The log is static, so entries from earlier tests are cleared.
		ToggleProbe.log.Clear();
		Wait(0.4f);
		Assert.Null(Drawn("First line"));
		// The first line appears between 0.4 and 0.9 s. By 2.4 s it has given way to the second,
		// and its toggle, tag 0, has fired.
		Wait(0.5f);
		Assert.NotNull(Drawn("First line"));
		Wait(1.5f);
		Assert.Null(Drawn("First line"));
		Assert.NotNull(Drawn("Second line"));
		Assert.Equal(new[] { "Done on 0" }, ToggleProbe.log);

		// A click at the screen centre (the 1500 x 1000 screen) skips the rest: both remaining
		// lines vanish and their toggles fire in order 1, 2.
		Click(750, 500);
		Step();
		Assert.Null(Drawn("Second line"));
		Assert.Null(Drawn("Third line"));
		Assert.Equal(new[] { "Done on 0", "Done on 1", "Done on 2" }, ToggleProbe.log);
		Assert.False(Subtitle.IsMessaging);
		AssertNoErrors();
	}
}
