using UnityEngine;

/// <summary>
/// Singleton that owns one full-screen menu screen and at most one pop-up drawn over it, and the
/// options and music buttons drawn on every screen but the splash screen.
/// </summary>
public class MainMenu : SingletonScript<MainMenu>
{
	public bool debugRatioRender = true;
	public float debugRatioOverScaling = 1.0f;
	
	public MainMenuDelegate startingDelegate   = null;

	public MainMenuDelegate mapDelegate        = null;
	public MainMenuDelegate optionsDelegate    = null;
	public MainMenuDelegate mp3Delegate        = null;
	public MainMenuDelegate splashScreenDelegate   = null;
	public MainMenuDelegate areYouSureDelegate = null;
	public CharSelectDelegate charSelectDelegate = null;

	private bool inited = false;

	[HideInInspector] 
	protected MainMenuDelegate currentDelegate_ = null;
	/// <summary>
	/// Setting a different screen calls WillDisappear on the old one before WillAppear on the new
	/// one. Assigning the same screen again does nothing, and null is allowed on either side.
	/// </summary>
	public MainMenuDelegate currentDelegate
	{
		get
		{
			return currentDelegate_;
		}

		set
		{
			if(value != currentDelegate_)
			{
				if(currentDelegate_)
				{
					currentDelegate_.WillDisappear();	
				}
				currentDelegate_ = value;
				if(currentDelegate_)
				{
					currentDelegate_.WillAppear();
				}
			}
		}
	}

	[HideInInspector] 
	public MainMenuDelegate popUpDelegate_ = null;

	/// <summary>
	/// Same swap rule as currentDelegate. A non-null value means a pop-up is open, which
	/// IsPopUpOpen and the map's mouse-over checks depend on.
	/// </summary>
	public MainMenuDelegate popUpDelegate
	{
		get
		{
			return popUpDelegate_;
		}

		set
		{
			if(value != popUpDelegate_)
			{
				if(popUpDelegate_)
				{
					popUpDelegate_.WillDisappear();	
				}
				popUpDelegate_ = value;
				if(popUpDelegate_)
				{
					popUpDelegate_.WillAppear();
				}
			}
		}
	}

	public GUISkin skin = null;

	public bool inGame = false;

	public void SetDelegate(MainMenuDelegate theDelegate)
	{
		currentDelegate = theDelegate;
	}

	protected void Start()
	{
		currentDelegate  = startingDelegate;
	}

	private void ClipAndRender(Rect rect, float ratio)
	{
		// The group is laid out at overScale times its size and the matrix shrinks it back by
		// 1/overScale. With overScale 2, a 400 px band is laid out at 800 and drawn at 400.
		float overScale = debugRatioOverScaling;
		float inverse = 1.0f/overScale;
		GUI.matrix = Matrix4x4.Scale(new Vector3(inverse,inverse,inverse));
		float x = 0.0f;
		float y = 0.0f;
		float w = rect.width;
		float h = rect.height;
		// Letterboxes or pillarboxes to the given ratio. A 1000x300 band at 4:3 keeps h=300, so
		// w=400 and x=300.
		if(w/h > ratio)
		{
			w = h*ratio;
			x = 0.5f*(rect.width-w);
		}
		else
		{
			h = w/ratio;
			y = 0.5f*(rect.height-h);
		}
		Rect groupRect = new Rect((rect.x+x)*overScale, (rect.y+y)*overScale, w*overScale,h*overScale);
		GUI.BeginGroup(groupRect);
		currentDelegate.RenderGUI(new Rect(0,0,groupRect.width, groupRect.height));
		GUI.matrix = Matrix4x4.identity;
		GUI.EndGroup();
	}

	public bool IsPopUpOpen()
	{
		return popUpDelegate != null;
	}

	protected void OnGUI()
	{
		if(!inited)
		{
			// This runs once per load of this object, on the first OnGUI rather than in Start, and
			// reads and then clears the GameManager flag so the next load opens the starting
			// screen again. Only a menu that holds a map takes the flag.
			inited = true;
			// the main menu is reloaded... we need to change back to the map delegate 
			// because we came back from death or leaving a wave without completing it
			if(mapDelegate != null && SingletonScript<GameManager>.Exists_VERY_EXPENSIVE() && 
				SingletonScript<GameManager>.i.nextMainMenuLoadsMap)
			{
				currentDelegate = mapDelegate;
				SingletonScript<GameManager>.i.nextMainMenuLoadsMap = false;
				((MapDelegate)mapDelegate).DefaultHighlight();
			}
		}

		Rect clippingRect = new Rect(0,0,Screen.width, Screen.height);
		if(currentDelegate != null)
		{
			Rect top = new Rect(0,0,clippingRect.width, clippingRect.height/2.0f);
			Rect bottom = new Rect(0,clippingRect.height/2.0f, clippingRect.width, clippingRect.height/2.0f);
			// don't double up layout which will break some elements
			if(Event.current.type == EventType.Repaint || popUpDelegate == null)
			{
				if(debugRatioRender)
				{
					// Debug view: the top half shows the screen at 4:3 and the bottom half at
					// 16:9, so both aspect ratios can be compared at once.
					ClipAndRender(top,4.0f/3.0f);	
					ClipAndRender(bottom,16.0f/9.0f);
				}
				else
				{
					currentDelegate.RenderGUI(clippingRect);
				}
			}
		}
		if(popUpDelegate)
		{
			popUpDelegate.RenderGUI(clippingRect);
		}

		GUI.skin = skin;

		// This runs after the screens have rendered, so the corner buttons below are positioned in
		// the 1500x1000 base space, scaled to the screen height.
		MainMenuDelegate.ScaleGUIToHeight();

		if(currentDelegate == null || 
			currentDelegate != splashScreenDelegate)
		{
			if (GUI.Button(MainMenuDelegate.LockRight(optionsRect), "", "options"))
			{
				LoadOptions();
			}
			if (GUI.Button(MainMenuDelegate.LockRight(musicRect), "", "music"))
			{
				LoadMp3Player();
			}
		}
	}
	
	public void LoadOptions()
	{
		// There are tutorial triggers preventing input to actually get returned to the random ol game.
		if(SingletonScript<GameManager>.Exists_VERY_EXPENSIVE())
		{
			SingletonScript<GameManager>.i.clockPaused = true;
			InputManager.blocked = true;
		}
		Debug.Log("Loading options screen");
		LoadReplacementDelegate(optionsDelegate);
	}
	
	public void LoadAreYouSure()
	{
		// There are tutorial triggers preventing input to actually get returned to the random ol game.
		if(SingletonScript<GameManager>.Exists_VERY_EXPENSIVE())
		{
			SingletonScript<GameManager>.i.clockPaused = true;
			InputManager.blocked = true;
		}
		Debug.Log("Loading options screen");
		LoadReplacementDelegate(areYouSureDelegate);
	}
	
	public void LoadMp3Player()
	{
		// There are tutorial triggers preventing input to actually get returned to the random ol game.
		if(SingletonScript<GameManager>.Exists_VERY_EXPENSIVE())
		{
			SingletonScript<GameManager>.i.clockPaused = true;
			InputManager.blocked = true;
		}
		Debug.Log("Loading mp3 player screen");
		LoadReplacementDelegate(mp3Delegate);
	}

	public void LoadReplacementDelegate(MainMenuDelegate newDelegate)
	{
		// dont stack high
		if (popUpDelegate == newDelegate) 
		{
			ReturnToPreviousDelegate();
			return;
		}
	
		if(inGame)
		{
		}
		else
		{
		}
		popUpDelegate = newDelegate;
	}
	
	private Rect optionsRect = new Rect(1395,0,97,102);
	private Rect musicRect = new Rect(1304,3,85,106);
	
	public bool InGame()
	{
		// True only for the first two scenes in the build order.
		return Application.loadedLevel < 2;
	}
	
	public void GUIOff()
	{
		currentDelegate = null;
		if(SingletonScript<GameManager>.Exists_VERY_EXPENSIVE())
		{
		}
	}
	
	public void ReturnToPreviousDelegate()
	{
		if(inGame)
		{
		}
		else
		{
		}
		// This clears the pop-up and, when a GameManager exists, restarts the clock and unblocks
		// input.
		popUpDelegate = null;		
		if(SingletonScript<GameManager>.Exists_VERY_EXPENSIVE())
		{
			SingletonScript<GameManager>.i.clockPaused = false;
			InputManager.blocked = false;
		}
	}
}
