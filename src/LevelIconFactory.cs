/*
 * Singleton holding the textures, rects and sounds shared by every LevelIcon. It sorts the icon
 * list by ascending sortKey at start and supplies the pulsing tint for unplayed icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelIconFactory : SingletonScript<LevelIconFactory> {
	
	public Texture starIcon;
	public Texture2D lockedFrame;
	public Texture2D unlockedFrame;
	public Texture unplayed;
	public Texture highlighted, highlightedGold;
	public Texture padlock;
	public Texture checkmark;
	public Texture mastered;
	public Rect padlockRect = new Rect(194,165,75,104);
	public float flashSpeed = 2.0f;
	[HideInInspector]
	public Rect masteredRect = new Rect(42,178,190,54);
	public Rect levelNamePlateRect = new Rect(38,207,230,90);
	public List<LevelIcon> icons;
	public AudioCrumb mapClick, mapDenyClick;
	

	protected void Start()
	{
		icons.Sort((LevelIcon a, LevelIcon b) => a.sortKey - b.sortKey);
	}
	
	public Color flashColor
	{
		get{
			// Alpha is sin(flashSpeed*pi*t)/2 + 1/2, swinging between 0 and 1; at flashSpeed 2,
			// one cycle takes one second.
			return new Color(1,1,1,Mathf.Sin(flashSpeed*Mathf.PI*Time.realtimeSinceStartup)*.5f + .5f);
		}
	}
	
}
