/*
 * Holds one map level button's data and draws it on each GUI pass. It takes shared textures, rects
 * and sounds from a LevelIconFactory and reports clicks to its MapDelegate parent, which SetParent
 * must set before RenderGUI runs.
 */
using UnityEngine;


[System.Serializable]
public class LevelIcon {
	
	public string levelName;
	public Rect rect;
	public Texture iconLocked, iconUnlocked;
	private string currentIconStyle;
	private Texture currentTexture;
	public string cutscene;
	public string levelScene;
	public State state;
	public int sortKey;
	
	private MapDelegate parent;
	
	public enum State{
		locked,
		unplayed,
		played,
		starred
	}
	
	public void SetParent(MapDelegate parent)
	{
		this.parent = parent;
	}
	
	protected bool loadedData = false;
	protected PersistentData _levelData;
	/// <summary>
	/// Loads the level's PersistentData on first access and caches it. loadedData is set even when
	/// the lookup returns null, so the lookup runs at most once.
	/// </summary>
	public PersistentData levelData
	{
		get{
			if (!loadedData)
			{
				_levelData = PersistentData.GetForLevel(levelScene);
				loadedData = true;
			}
			return _levelData;
		}
	}
	
	public void RenderGUI(LevelIconFactory factory)
	{
		// The highlight is drawn before the button so it appears behind the icon.
		if (parent.IsSelected(this))
		{
			if (state == State.starred)
			{
				GUI.DrawTexture(rect, factory.highlightedGold);
			} else {
				GUI.DrawTexture(rect, factory.highlighted);
			}
		}
		
		GUIx.LabelShadow(new Rect(rect.x + factory.levelNamePlateRect.x, rect.y + factory.levelNamePlateRect.y, factory.levelNamePlateRect.width, factory.levelNamePlateRect.height), Localize.Get(levelName), "namePlate");
		
		
		switch(state)
		{
		case State.starred:
			currentIconStyle = "levelIconStarred";
			currentTexture = iconUnlocked;
			break;
		case State.played:
			currentIconStyle = "levelIconUnlocked";
			currentTexture = iconUnlocked;
			break;
		case State.locked:
			currentIconStyle = "levelIconLocked";
			currentTexture = iconLocked;
			break;
		case State.unplayed:
			currentIconStyle = "levelIconUnlocked";
			currentTexture = iconUnlocked;
			break;
		}

		if (GUI.Button(rect, currentTexture, currentIconStyle))
		{
			// Locked icons only play the deny sound. Other icons notify the parent and log a
			// warning when cutscene or levelScene has not been filled in.
			if (state != State.locked)
			{
				parent.ClickedOn(this);
				if (factory.mapClick != null) factory.mapClick.Play();
				
				if (this.cutscene == string.Empty || this.levelScene == string.Empty)
				{
					Debug.LogWarning("No level specified for this button: " + Localize.Get(levelName));
				}
				
				
			} else {
				if (factory.mapDenyClick != null) factory.mapDenyClick.Play();
			}
		}
		
		
		// The padlock and the mastered badge share this rect, placed relative to the icon.
		Rect padlockRect = new Rect(rect.x + factory.padlockRect.x, rect.y + factory.padlockRect.y, factory.padlockRect.width, factory.padlockRect.height);
		if (state == State.locked) GUI.DrawTexture(padlockRect, factory.padlock);
		
		if (state == State.starred) GUI.DrawTexture(padlockRect, factory.mastered);
		
		if (state == State.unplayed)
		{
			GUI.color = factory.flashColor;
			GUI.DrawTexture(rect,factory.unplayed);
		}
		// Resets the tint used for the pulsing unplayed overlay so later GUI calls draw at full
		// opacity.
		GUI.color = Color.white;
		
	}
	
}
