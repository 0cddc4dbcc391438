/*
 * On start, clears holograms, waits, queues every message as a subtitle, then waits for the queue
 * to drain plus a further pause before calling NextScene. Holding the left mouse button calls it
 * at once. NextScene interrupts subtitles and loads nextScene only if it is non-empty.
 */
using UnityEngine;
using System.Collections;

public class SubtitleOnStart : Script
{
	public HologramMessage[] messages;
	public string nextScene;
	public float beforeLoadingNextScene = 0.5f;
	public float waitBeforeWords = 0.5f;
	public void NextScene()
	{
		Subtitle.Interrupt();
		if(nextScene!=string.Empty)
			SingletonScript<LoadManager>.i.Load(nextScene);
	}
	IEnumerator Start()
	{
		Hologram.Interrupt();
		yield return new WaitForSeconds(waitBeforeWords);
		foreach (var m in messages)
			Subtitle.Message(m);
		while(Subtitle.IsMessaging)
			yield return null;
		yield return new WaitForSeconds(beforeLoadingNextScene);
		NextScene();
	}
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "ear.png");
	}
	protected void Update()
	{
		if(Input.GetMouseButton(0))
		{
			NextScene();
		}
	}
}
