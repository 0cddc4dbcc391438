/*
 * Plays the final cutscene as a fixed timeline. A coroutine started by Unity steps through
 * numbered frames and queues subtitle messages by index. Before moving on it waits either a fixed
 * time or until the subtitle queue drains. Holding the left mouse button, or reaching the end of
 * the timeline, interrupts subtitles and loads the main menu.
 */
using UnityEngine;
using System.Collections;
public class FinalCutsceneController : Script
{
	/// <summary>
	/// Start reads indices 0 through 9, so this needs at least ten entries.
	/// </summary>
	public HologramMessage[] messages;
	public string nextScene;
	public CutsceneSynchronizer frames;
	public AudioCrumb doofLaugh;
	public void NextScene()
	{
		Subtitle.Interrupt();
		SingletonScript<LoadManager>.i.Load("MainMenu");
	}
	IEnumerator Start()
	{
		yield return null;
		SingletonScript<MusicManager>.i.PauseMusic(true);
		Hologram.Interrupt();
		//Audio F0
		frames.ShowFrame(0, true);
		Subtitle.Message(messages[0]);
		Subtitle.Message(messages[1]);
		yield return new WaitForSeconds(10f);
		//Audio F1
		SingletonScript<MusicManager>.i.PauseMusic(true);
		frames.ShowFrame(1, false);
		Subtitle.Message(messages[2]);
		while(Subtitle.IsMessaging)
			yield return null;
		frames.ShowFrame(1, true);
		yield return new WaitForSeconds(6f);
		//Audio F2, F3
		frames.ShowFrame(2, true);
		Subtitle.Message(messages[3]);
		Subtitle.Message(messages[4]);
		while(Subtitle.IsMessaging)
			yield return null;
		frames.ShowFrame(3, true);
		Subtitle.Message(messages[5]);
		Subtitle.Message(messages[6]);
		while(Subtitle.IsMessaging)
			yield return null;
		//Audio F4
		frames.ShowFrame(4, true);
		Subtitle.Message(messages[7]);
		Subtitle.Message(messages[8]);
		Subtitle.Message(messages[9]);
		while(Subtitle.IsMessaging)
			yield return null;
		//Audio F5
		frames.ShowFrame(5, true);
		yield return new WaitForSeconds(1f);
		doofLaugh.Play();
		// Waits for the whole laugh clip plus five seconds before leaving.
		yield return new WaitForSeconds(doofLaugh.clip.length+5f);
		NextScene();
	}
	protected void Update()
	{
		if(Input.GetMouseButton(0))
		{
			NextScene();
		}
	}
}
