/*
 * Renders the level-complete panel from the values LevelCompleteManager holds: three trophy
 * images, the target for each, the collected count and time, and Done and Retry buttons. Done
 * marks the next main menu load to open the map, then loads a wave cutscene after the scenes named
 * Baked 8 and Baked 12, or otherwise returns to the menu. Retry reloads the current scene. Both
 * buttons unpause the game after starting the load.
 */
using UnityEngine;

public class EndLevelDelegate : MainMenuDelegate {
	
	public MainMenuDelegate playDelegate;
	public float startTime;
	public GUISkin skin;
	public Rect group = new Rect(0,0,874,424);
	public Rect mainBackgroundRect2 = new Rect(0,52,874,1607);
	private Rect topShelfRect = new Rect(98,0,678,58);
	
	public Texture mainBackground;
	public Texture grayTrophyGear;
	public Texture grayTrophyTime;
	public Texture grayTrophyMusic;
	public Texture silverTrophyGear;
	public Texture silverTrophyTime;
	public Texture goldTrophyGear;
	public Texture goldTrophyTime;
	public Texture goldTrophyMusic;
	public Texture clockIcon;
	public Texture gearIcon;
	
	private Rect doneButton = new Rect(572,300,290,130);
	private Rect retryButton = new Rect (23,300,290,130);
	
	private Rect trophy1Rect = new Rect(30,16,190,165);
	public float trophySpacing = -8;
	public Rect goalText = new Rect(26,181,190,24);
	public float goalTextSpacing = -10;
	
	public Vector2 gearPos;
	public Vector2 clockPos;

	public Rect badgeRect = new Rect(635,50,150,40);
	public Rect timeRect = new Rect (635,135,150,40);
	public Rect scoreRect;
	
	public override void RenderGUI (Rect clipRect)
	{
		GUI.skin = skin;
		MainMenuDelegate.ScaleGUIToHeight();
		
		LevelCompleteManager lcm = LevelCompleteManager.i;
		string collectedString = lcm.collected;
		string timeString = lcm.time;
		
		// Gear and time trophies have three tiers: gold when the badge flag is set, otherwise
		// silver when the silver flag is set, otherwise gray. The music trophy is only gold or
		// gray.
		Texture gearTexture = null;
		if (lcm.orbBadge)
		{
			gearTexture = goldTrophyGear;
		} else if (lcm.orbSilver) {
			gearTexture = silverTrophyGear;
		} else {
			gearTexture = grayTrophyGear;
		}
		
		Texture musicTexture = lcm.collectableBadge ? goldTrophyMusic : grayTrophyMusic;
		
		Texture timeTexture = null;
		if (lcm.timeBadge)
		{
			timeTexture = goldTrophyTime;
		} else if (lcm.timeSilver) {
			timeTexture = silverTrophyTime;
		} else {
			timeTexture = grayTrophyTime;
		}
		
		// Gold and silver time targets come from the current LevelManager and are formatted by
		// Utility.toMinuteSubSeconds for the third goal column.
		string goldTime = Utility.toMinuteSubSeconds(LevelManager.i.bonusTimeGold);
		string silverTime = Utility.toMinuteSubSeconds(LevelManager.i.bonusTimeSilver);
		
		
		GUI.BeginGroup(CenterRect(group)); //Begin Group
		
		GUIx.LabelShadow(topShelfRect,Localize.Get("Great Job!"), "levelCompleteTitle");
		// The width follows the background texture every frame, so the panel fits whatever texture
		// is assigned.
		mainBackgroundRect2.width = mainBackground.width;
		GUI.BeginGroup(mainBackgroundRect2);
		
		GUI.DrawTexture(new Rect(0, 0,mainBackgroundRect2.width,mainBackgroundRect2.height),mainBackground);
		
		if (gearTexture != null) GUI.DrawTexture(trophy1Rect, gearTexture);
		// Trophies step right by width plus trophySpacing; with the defaults, x is 30, 212 and
		// 394.
		if (musicTexture != null) GUI.DrawTexture(new Rect(trophy1Rect.x + trophy1Rect.width + trophySpacing, trophy1Rect.y, trophy1Rect.width, trophy1Rect.height), musicTexture);
		if (timeTexture != null) GUI.DrawTexture(new Rect(trophy1Rect.x + (trophy1Rect.width + trophySpacing)*2, trophy1Rect.y, trophy1Rect.width, trophy1Rect.height), timeTexture);
		
		GUIx.LabelShadow(goalText, Localize.Get("80%"), "silverGoal");
		// Goal labels form three columns under the trophies, offset by width plus goalTextSpacing
		// (x 26, 206, 386), with a second row one label height lower (y 181 and 205).
		GUIx.LabelShadow(new Rect(goalText.x,goalText.y + goalText.height,goalText.width,goalText.height),Localize.Get("100%"),"goldGoal");
		GUIx.LabelShadow(new Rect(goalText.x + goalText.width + goalTextSpacing, goalText.y, goalText.width, goalText.height), Localize.Get("Hidden"), "musicGoal");
		GUIx.LabelShadow(new Rect(goalText.x + goalText.width + goalTextSpacing, goalText.y + goalText.height, goalText.width, goalText.height), Localize.Get("Music"), "musicGoal");
		GUIx.LabelShadow(new Rect(goalText.x + (goalText.width + goalTextSpacing)*2, goalText.y, goalText.width, goalText.height), silverTime, "silverGoal");
		GUIx.LabelShadow(new Rect(goalText.x + (goalText.width + goalTextSpacing)*2, goalText.y + goalText.height, goalText.width, goalText.height), goldTime, "goldGoal");
		
		GUI.DrawTexture(new Rect(gearPos.x,gearPos.y,gearIcon.width,gearIcon.height), gearIcon);
		// Stat text sits just below its rect at y + height - 3, which is 87 for the default
		// badgeRect and 172 for timeRect.
		GUIx.LabelShadow(new Rect(badgeRect.x,badgeRect.y+badgeRect.height-3,badgeRect.width,badgeRect.height),collectedString, "stat");
		
		GUI.DrawTexture(new Rect(clockPos.x,clockPos.y,clockIcon.width,clockIcon.height), clockIcon);
		GUIx.LabelShadow(new Rect(timeRect.x,timeRect.y+timeRect.height-3,timeRect.width,timeRect.height),timeString, "stat");
		
		GUI.EndGroup();
		// The buttons are drawn after the background group ends, so their rects are in the outer
		// group's space.
		if (GUIx.ButtonShadow(doneButton,Localize.Get("Done"), "genericButton"))
		{
			GameManager.i.nextMainMenuLoadsMap = true;
			if (Application.loadedLevelName == "Baked 8")
			{
				LoadManager.i.Load("Wave2Cutscene");
			} else if (Application.loadedLevelName == "Baked 12") {
				LoadManager.i.Load("Wave3Cutscene");
			} else {
				LoadManager.i.ToMenu();
			}
				
			GameManager.i.PauseOff();
		}
		
		if (GUIx.ButtonShadow(retryButton, Localize.Get("Retry"), "genericButton"))
		{
			LoadManager.i.Load(Application.loadedLevelName);
			GameManager.i.PauseOff();
		}
		
		
		GUI.EndGroup(); //End Group
		
	}
	
}
