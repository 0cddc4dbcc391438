/*
 * At scene start, clears holograms and waits waitBeforeWords seconds, then queues every message.
 * It polls each frame until the hologram queue is empty, waits beforeLoadingNextScene seconds and
 * loads nextScene.
 */
using UnityEngine;
using System.Collections;

public class HologramOnStart : Script
{
	public HologramMessage[] messages;
	public string nextScene;
	public float beforeLoadingNextScene = 0.5f;
	public float waitBeforeWords = 0.5f;
	public void NextScene()
	{
		SingletonScript<LoadManager>.i.Load(nextScene);
	}
	IEnumerator Start()
	{
		Hologram.Interrupt();
		yield return new WaitForSeconds(waitBeforeWords);
		foreach (var m in messages)
			Hologram.Message(m);
		while(Hologram.IsMessaging)
			yield return null;
		yield return new WaitForSeconds(beforeLoadingNextScene);
		NextScene();
	}
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "ear.png");
	}
}
