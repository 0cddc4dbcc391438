/*
 * Runs the level-select map. Start rates every level icon, registers this map with MainMenu as its
 * map, current and starting screen, and restores the saved page from GameManager. Update eases
 * scrollX toward the chosen page every frame. RenderGUI draws the page backgrounds, the arrows,
 * the icon strip shifted by scrollX, and an info panel for the selected icon. Hovering calls
 * Select, which sets selected and forLevel for the panel, and ClickedOn passes the chosen scene to
 * charSelectDelegate and switches to that screen.
 */
using UnityEngine;


public class MapDelegate : MainMenuDelegate 
{
	public GUISkin skin = null;
	
	public Texture backgroundWave1;
	public Texture backgroundWave2;
	public Texture backgroundWave3;
	
	public AudioCrumb buttonSlideSound;
	public AudioCrumb guiRollOverSound;

	public MainMenuDelegate backDelegate;

	public Texture infoBackground = null;
	public Texture mainBackgroundSelected;

	public Texture grayTrophyBadge;
	public Texture grayTrophyGear;
	public Texture grayTrophyTime;
	public Texture grayTrophyMusic;
	
	public Texture silverTrophyBadge;
	public Texture goldTrophyBadge;
	public Texture silverTrophyGear;
	public Texture goldTrophyGear;
	public Texture silverTrophyTime;
	public Texture goldTrophyTime;
	public Texture goldTrophyMusic;
	
	/// <summary>
	/// The layout uses 1500 by 1000 units, which ScaleGUIToCenter fits to the screen; each page is
	/// 1500 units wide, so the 4500-wide icon strip holds pages 0 to 2.
	/// </summary>
	public Rect group            = new Rect(0,0,1500,1000);	
	private Rect titleRect       = new Rect(167, 20, 1200,100);
	public Rect leftArrowRect;
		public Rect rightArrowRect;
	public Rect buttonGroup      = new Rect(1028,727,500,500);
	
	/// <summary>
	/// This is the current strip offset, eased toward page*1500 in Update; RenderGUI also uses it
	/// for the background fades.
	/// </summary>
	private float scrollX = 0;
	
	/// <summary>
	/// The arrows keep this in 0..2, because right is offered only below 2 and left only above 0.
	/// </summary>
	private int page = 0;
	
			public bool unlockAllLevels = true;
	
	/// <summary>
	/// This array is static, so all instances and the static queries share it; it stays null until
	/// calculateCompletedLevels first runs.
	/// </summary>
	private static bool[] completed;
	
	
	/// <summary>
	/// Counts keys pressed in order, 0 to 6, and a wrong key does not reset it; 7 means the unlock
	/// has already run.
	/// </summary>
	public int cheatCodeState = 0;
	

	
	private Rect infoBackgroundRect = new Rect(312, 700, 875, 257);

	public Vector2 levelButtonOffset = new Vector2(0,-10);
	
	Rect trophy1Rect          = new Rect(30, 16, 190, 165);
	float trophySpacing = -10;
	Rect goalText             = new Rect(34, 175, 190, 30);
	float goalTextSpacing = -10;
	
	Rect statTitleRect        = new Rect(582, 30, 275, 40);
	Rect badgeRect            = new Rect(640, 70, 150, 40);
	Rect timeRect             = new Rect(640, 148, 150, 40);
	
	
	public void Update()
	{
		// Each frame closes 6% of the remaining gap: going from 0 toward page 1 (1500) gives 90,
		// then 174.6, and so on.
		scrollX = Mathf.Lerp(scrollX, page*1500, 0.06f);
		
		if(cheatCodeState == 0 && Input.GetKeyDown("d"))
		{
			cheatCodeState++;
		}
		if(cheatCodeState == 1 && Input.GetKeyDown("i"))
		{
			cheatCodeState++;
		}
		if(cheatCodeState == 2 && Input.GetKeyDown("s"))
		{
			cheatCodeState++;
		}
		if(cheatCodeState == 3 && Input.GetKeyDown("n"))
		{
			cheatCodeState++;
		}
		if(cheatCodeState == 4 && Input.GetKeyDown("e"))
		{
			cheatCodeState++;
		}
		if(cheatCodeState == 5 && Input.GetKeyDown("y"))
		{
			cheatCodeState++;
		}

		// This runs once: it rebuilds the icon states with unlockAllLevels set, then moves to 7 so
		// it cannot repeat.
		if(cheatCodeState == 6)
		{
			unlockAllLevels = true;
			calculateCompletedLevels(this);

			buttonClick.Play();
			cheatCodeState++;
			
		}
	}
	
	public void Start()
	{
		// The states are computed before this becomes current. Setting currentDelegate calls
		// WillDisappear on the old screen and WillAppear on this one.
		calculateCompletedLevels(this);		
		SingletonScript<MainMenu>.i.mapDelegate = this;
		SingletonScript<MainMenu>.i.currentDelegate = this;
		SingletonScript<MainMenu>.i.startingDelegate = this;
		page = SingletonScript<GameManager>.i.previousMapDelegateScreen;
	}

	public static void calculateCompletedLevels(MapDelegate md)
	{
		// The array is sized to the icon count, but idx advances only for icons that pass the
		// cutscene check, so the entries are packed in that order.
		completed = new bool[SingletonScript<LevelIconFactory>.i.icons.Count];
		
		int idx = 0;
		foreach(LevelIcon li in SingletonScript<LevelIconFactory>.i.icons)
		{
			if(md != null)
			{
				// Every icon gets this map as its parent when md is given, including icons skipped
				// below.
				li.SetParent(md);
			}
			if(li.cutscene == null)
			{
				continue;
			}
			PersistentData data = li.levelData;
			
			// A level counts as completed if it has saved data; otherwise it follows md's
			// unlockAllLevels, and with a null md it is false.
			completed[idx] = (data != null ? true : (md != null ? md.unlockAllLevels : false));
			
			// canPlay reads completed[idx-1], which was set earlier in this loop. With no saved
			// data and no unlock, entry 0 is unplayed and entry 1 is locked.
			if(!canPlay(idx))
			{
				li.state = LevelIcon.State.locked;
			}
			else if(data == null)
			{
				li.state = LevelIcon.State.unplayed;
			}
			else if(data.allTrophies)
			{
				li.state = LevelIcon.State.starred;	
			}
			else
			{
				li.state = LevelIcon.State.played;
			}
			idx++;
		}
	}
	
	public void DefaultHighlight()
	{
		// Finds the first playable level that is not completed, or -1 if there is none, and logs
		// it; a Lerp factor of 1 then snaps scrollX straight to the current page.
		int nextLevel = -1;
		for(int i = 0; i < SingletonScript<LevelIconFactory>.i.icons.Count;i++)
		{
			if(canPlay(i))
			{
				if(!completed[i])
				{
					nextLevel = i;
					break;
				}
			}
		}
		
		
		Debug.Log("Level index of next level is: " + nextLevel);

		// get the next level so im confident we can jfm it without popping
		scrollX = Mathf.Lerp(scrollX, page*1500, 1.0f);
	}
	
	public static bool finishedWave1()
	{
		// Fixed indices into completed; calculateCompletedLevels must have run first.
		return completed[4];
	}
	
	public static bool finishedWave2()
	{
		return completed[8];
	}
	
	public static bool canPlay(int levelIndex)
	{
		// The first level is always open; every other level opens once the entry before it is
		// completed.
		if(levelIndex == 0)
		{
			return true;
		}
		return completed[levelIndex-1];
	}
	
	public bool canAdvance()
	{
		return true;
	}
	
	public void slideRight()
	{
		page++;
		// The page is stored in GameManager so that the next Start reopens the map here, and the
		// selection is cleared because it belonged to the old page.
		SingletonScript<GameManager>.i.previousMapDelegateScreen = page;
		Select(null);
	}
	
	
	public void slideLeft()
	{
		page--;
		SingletonScript<GameManager>.i.previousMapDelegateScreen = page;
		Select(null);
	}
	
	LevelIcon selected = null;
	
	PersistentData forLevel = null;
	
	
	public void ClickedOn(LevelIcon li)
	{
		Select(li);
		
		if(selected != null)
		{
			// After these levels the map reopens on page 1 or page 2.
			if(selected.levelName == "Level 4")
			{
				SingletonScript<GameManager>.i.previousMapDelegateScreen = 1;
			}
			if(selected.levelName == "Level 8")
			{
				SingletonScript<GameManager>.i.previousMapDelegateScreen = 2;
			}
			if(buttonClick != null)
			{
				buttonClick.Play();
			}
			// A non-empty cutscene is loaded in place of the level scene; charSelectDelegate then
			// becomes the current screen.
			if(selected.cutscene != string.Empty)
			{
			
				SingletonScript<MainMenu>.i.charSelectDelegate.loadScene = selected.cutscene;
			}
			else
			{
			
				SingletonScript<MainMenu>.i.charSelectDelegate.loadScene = selected.levelScene;
			}
			SingletonScript<MainMenu>.i.currentDelegate = SingletonScript<MainMenu>.i.charSelectDelegate;
		}
	}
	
	public void Select(LevelIcon li)
	{
		// Picking an icon is ignored while the map is more than 50 units from its page, so icons
		// sliding past cannot be picked mid-scroll; clearing the selection always works.
		if(li != null && Mathf.Abs(scrollX - (page*1500)) > 50)
		{
			return;
		}
		
		// Picking a locked icon clears the selection instead of selecting it.
		if(li != null && li.state == LevelIcon.State.locked)
		{
			Select(null);
			return;
		}
		
		// The rollover sound plays only when the selection moves to a different icon that is not
		// null.
		if(selected != li && li != null)
		{
			guiRollOverSound.Play();
		}
		
		selected = li;
		
		if (selected != null)
		{
			forLevel = li.levelData;
		}
		else
		{
			forLevel = null;
		}
	}
	
	public bool IsSelected(LevelIcon li)
	{
		return (selected == li);
	}
	
	protected void MouseOvers(Vector3 offset)
	{
		// Input.mousePosition starts at the bottom left and GUI at the top left, so y is flipped.
		// The inverse matrix undoes ScaleGUIToCenter, and subtracting the offset moves the point
		// into strip space, where icon rects live.
		Vector3 mousePos = Input.mousePosition;
		mousePos.y = Screen.height - mousePos.y;
		mousePos = GUI.matrix.inverse.MultiplyPoint(mousePos);

		mousePos -= offset;
		
		// The first icon that contains the point wins; if none does, the selection is cleared.
		foreach(LevelIcon li in SingletonScript<LevelIconFactory>.i.icons)
		{
			if(li.rect.Contains(mousePos))
			{
				Select(li);
				return;
			}
		}
		Select(null);
	}
	

	override public void RenderGUI(Rect clipRect)
	{
		if(SingletonScript<MainMenu>.i.IsPopUpOpen())
		{
		}

		GUI.skin = skin;
		MainMenuDelegate.ScaleGUIToCenter();
		Rect defaultRect = group;
		GUI.BeginGroup(group);
		GUI.DrawTexture(group, backgroundWave1);
		Color color = GUI.color;
		// Wave 2 fades in as scrollX goes from 0 to 1500, and wave 3 as it goes from 1500 to 3000;
		// at 2250, wave 3's alpha is 0.5.
		GUI.color = new Color(1,1,1, scrollX/1500.0f);
		GUI.DrawTexture(group, backgroundWave2);
		GUI.color = color;
		
		Color color2 = GUI.color;
		GUI.color = new Color(1,1,1,(scrollX-1500.0f)/1500.0f);
		GUI.DrawTexture(group, backgroundWave3);
		GUI.color = color2;
		
			GUIx.LabelShadow(titleRect, Localize.Get("Choose a Level..."), "levelSelectTitle");
			
			if(page < 2  && canAdvance())
			{
				if(GUI.Button(rightArrowRect,"","rightLevelSelect"))
				{
					if(buttonSlideSound != null)
					{
						buttonSlideSound.Play();
					}
					slideRight();
				}
			}
			else if(page == 0 && !canAdvance())
			{
				GUI.Box(rightArrowRect,"","rightLevelSelectDisabled");
			}
			
			if(page > 0 && GUI.Button(leftArrowRect,"","leftLevelSelect"))
			{
				if(buttonSlideSound != null)
				{
					buttonSlideSound.Play();
				}
				slideLeft();
			}
			
	
			// The whole 4500-wide strip is drawn, shifted left by scrollX so that the current page
			// lands inside the group.
			Rect rect = new Rect(-scrollX + levelButtonOffset.x, 0 + levelButtonOffset.y, 4500,1000);
			// Hover selection is skipped while a popup is open, so the popup cannot change the
			// highlighted level.
			if(!SingletonScript<MainMenu>.i.IsPopUpOpen())
			{
				MouseOvers(new Vector3(defaultRect.x + rect.x, defaultRect.y + rect.y));
			}
			GUI.BeginGroup(rect);
				
				LevelIconFactory factory = SingletonScript<LevelIconFactory>.i;
				
				foreach(LevelIcon li in factory.icons)
				{
					li.RenderGUI(factory);
				}
			GUI.EndGroup();
			// forLevel is set only when the selected icon has saved data; then trophies and best
			// results are shown, otherwise a prompt.
			if(forLevel != null)
			{
				Texture gearTrophy = null;
				// Each trophy picks gold or silver art by its rank and falls back to gray; music
				// has only gold or gray.
				if(forLevel.orbTrophy == PersistentData.Trophy.Gold)
				{
					gearTrophy = goldTrophyGear;
				}
				else if(forLevel.orbTrophy == PersistentData.Trophy.Silver)
				{
					gearTrophy = silverTrophyGear;
				}
				else 
				{
					gearTrophy = grayTrophyGear;
				}
				
				
				Texture timeTrophy = null;
				if(forLevel.timeTrophy == PersistentData.Trophy.Gold)
				{
					timeTrophy = goldTrophyTime;
				}
				else if(forLevel.timeTrophy == PersistentData.Trophy.Silver)
				{
					timeTrophy = silverTrophyTime;
				}
				else 
				{
					timeTrophy = grayTrophyTime;
				}
				
				Texture musicTrophy = null;
				if(forLevel.gotMusic)
				{
					musicTrophy = goldTrophyMusic;
				}
				else
				{
					musicTrophy = grayTrophyMusic;
				}
				
				
				string orbs = "" + forLevel.orbs + "/" + forLevel.totalOrbs;
				string time = Utility.toMinuteSeconds(forLevel.time);
				string goldTime = Utility.toMinuteSubSeconds(forLevel.goldTime);
				string silverTime = Utility.toMinuteSubSeconds(forLevel.silverTime);
				
				
				GUI.BeginGroup(infoBackgroundRect, mainBackgroundSelected);
				if(gearTrophy != null)
				{
					GUI.DrawTexture(trophy1Rect, gearTrophy);
				}
				
				if(musicTrophy != null)
				{
					// The trophies sit in a row, spaced by width plus trophySpacing: x is 30, then
					// 210, then 390.
					GUI.DrawTexture(new Rect(trophy1Rect.x+trophy1Rect.width+trophySpacing,trophy1Rect.y,trophy1Rect.width,trophy1Rect.height), musicTrophy);
				}
				
				if(timeTrophy != null)
				{
					GUI.DrawTexture(new Rect(trophy1Rect.x+(trophy1Rect.width+trophySpacing)*2,trophy1Rect.y,trophy1Rect.width,trophy1Rect.height), timeTrophy);
				}
				
				// The goal labels form three columns at the same spacing, two rows tall:
				// percentages, hidden music, then the silver and gold target times.
				GUIx.LabelShadow(goalText, Localize.Get("80%"), "silverGoal");
				GUIx.LabelShadow(new Rect(goalText.x,goalText.y+goalText.height,goalText.width,goalText.height), Localize.Get("100%"), "goldGoal");
				
				GUIx.LabelShadow(new Rect(goalText.x + goalText.width + goalTextSpacing,goalText.y,goalText.width,goalText.height), Localize.Get("Hidden"), "musicGoal");
				GUIx.LabelShadow(new Rect(goalText.x + goalText.width + goalTextSpacing,goalText.y+goalText.height,goalText.width,goalText.height), Localize.Get("Music"), "musicGoal");
				
				GUIx.LabelShadow(new Rect(goalText.x + 2*(goalText.width + goalTextSpacing),goalText.y,goalText.width,goalText.height), silverTime, "silverGoal");
				GUIx.LabelShadow(new Rect(goalText.x + 2*(goalText.width + goalTextSpacing),goalText.y+goalText.height,goalText.width,goalText.height), goldTime, "goldGoal");
			
				GUIx.LabelShadow(badgeRect, Localize.Get("Gears Collected"), "statTitle");
				GUIx.LabelShadow(new Rect(badgeRect.x,badgeRect.y + badgeRect.height-3,badgeRect.width,badgeRect.height), orbs, "stat");
				GUIx.LabelShadow(timeRect, Localize.Get("Time"), "statTitle");
				GUIx.LabelShadow(new Rect(timeRect.x,timeRect.y + timeRect.height-3,timeRect.width,timeRect.height), time, "stat");
				GUIx.LabelShadow(statTitleRect, Localize.Get("Your Best") + ":", "statTitleLevelSelect");
				GUI.EndGroup();
			}
			else
			{
				GUI.BeginGroup(infoBackgroundRect, infoBackground);
				if(selected == null)
				{
					// Alpha pulses between 0.5 and 1.0 (sin*0.25+0.75), one cycle every 2 seconds
					// of real time.
					GUI.color = new Color(1,1,1,Mathf.Sin(Mathf.PI*Time.realtimeSinceStartup)*.25f + 0.75f);
					GUIx.LabelShadow(new Rect(0,0,infoBackgroundRect.width,infoBackgroundRect.height), Localize.Get("Select a Level"), "statTitleLevelSelectBig");
					GUI.color = Color.white;
				}
				else
				{
					// Reached when an icon is selected but has no saved data.
					GUIx.LabelShadow(new Rect(0,-30,infoBackgroundRect.width,infoBackgroundRect.height), Localize.Get("Click to Play!"), "statTitleLevelSelectBig");
					GUIx.LabelShadow(new Rect(0,40,infoBackgroundRect.width,infoBackgroundRect.height), Localize.Get("You have not yet completed this level."), "silverGoal");
				}
				GUI.EndGroup();
			}
		GUI.EndGroup();
	}
	

}
