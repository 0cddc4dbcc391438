/*
 * Plays its hologram messages once, when the player enters the trigger or it is toggled either
 * way, and gives the last message the toggle field. Start may load a popup image from a localized
 * URL. If a texture exists when the messages fire, OnGUI draws it for popUpTime seconds after a
 * popUpDelay wait.
 */
using UnityEngine;
using System.Collections;
public class HologramTrigger : ToggleableScript
{
	protected bool triggered;
	public HologramMessage[] messages;
	public ToggleableScript toggle;

	public Rect destinationRect;
	public Texture specialImagePopup;
	public string specialImageURL;
	float startTime;
	public float popUpTime = 5f; //5s
	public float popUpDelay = 1f; //1s

	protected IEnumerator Start()
	{
		if(specialImageURL!=string.Empty)
		{
			Debug.Log("loading special image");
			WWW www = new WWW(Localize.GetURL(specialImageURL));
			specialImagePopup = www.texture;
			yield return www;
			Debug.Log("loading done");
			specialImagePopup = www.texture;
		}
	}
	void DoMessages()
	{
		if(!triggered)
		{
			messages[messages.Length-1].toggle = toggle;
			triggered = true;
			Hologram.Interrupt();
			foreach (var m in messages)
					Hologram.Message(m);
			if(specialImagePopup)
			{
				startTime = Time.time+popUpDelay;
			}
		}
	}
	void OnTriggerEnter (Collider c)
	{
		if(c.gameObject == SingletonScript<PlayerController>.i.gameObject)
			DoMessages();
	}
	public override void OnToggleOn(int tag)
	{
		DoMessages();
	}
	public override void OnToggleOff(int tag)
	{
		DoMessages();
	}
	void OnGUI()
	{
		// startTime stays 0 until the messages fire, which keeps the popup hidden before then;
		// with the defaults, firing at t=10 shows it from 11 to 16.
		if(specialImagePopup && startTime>0 && Time.time>startTime &&  Time.time<startTime+popUpTime)
		{
			MainMenuDelegate.ScaleGUIToHeight();
			GUI.DrawTexture(destinationRect, specialImagePopup);
		}
	}
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "ear.png");
	}
	
}
