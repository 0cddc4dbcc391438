/*
 * Draws an options panel over a paused game, with pause switched on and off by the
 * WillAppear/WillDisappear pair. Three toggles write straight to Screen.fullScreen,
 * AudioManager.isSoundOff and GameManager.threeD. The buttons open the reset confirmation, return
 * to the previous delegate, or leave for the menu. fullScreen is cached in Awake and compared
 * every frame, so the screen mode is assigned only when the toggle changes it.
 */
using UnityEngine;

public class OptionsDelegate : MainMenuDelegate
{
	public GUISkin skin;
	public Texture mainBackground;

	/// <summary>
	/// The buttons sit at startY + buttonSpacing * n, giving y = 360, 469 and 578. A height of 102
	/// leaves a 7-unit gap between them.
	/// </summary>
	const float startY = 360;
	const float buttonHeight = 102;
	const float buttonSpacing = 109;

	const float toggleWidth = 120;
	const float textWidth = 160;
	/// <summary>
	/// The three label columns are textWidth wide from textX, starting at x = 54, 214 and 374. The
	/// toggles at 74, 234 and 394 sit 20 units inside each column.
	/// </summary>
	const float textX = 54 + 0;

	const float s = 44 + 0;
	const float toggleY = 110;
	const float offX = 20;
	
	UnityEngine.Rect group       = new UnityEngine.Rect(0,0,600,715);

	public UnityEngine.Rect mainBackgroundRect = new UnityEngine.Rect(0, 0, 600, 943);
	public UnityEngine.Rect topShelfRect = new UnityEngine.Rect(55f, 0, 421f, 58f);
	UnityEngine.Rect resetButton   = new UnityEngine.Rect(61,(startY +  0), 418, buttonHeight);
	UnityEngine.Rect doneButton  = new UnityEngine.Rect(101,(startY +  buttonSpacing * 1),338, buttonHeight);
	UnityEngine.Rect menuButton  = new UnityEngine.Rect(101,(startY +  buttonSpacing * 2),338, buttonHeight);
	
	/// <summary>
	/// These are offsets from a toggle's corner: ON is drawn at the toggle's top and OFF 119 units
	/// down, inside its 157-unit height.
	/// </summary>
	UnityEngine.Rect onRect = new UnityEngine.Rect(0, 0, 120, 35);
	UnityEngine.Rect offRect = new UnityEngine.Rect(0, 119, 120, 35);
	UnityEngine.Rect fullScreenText = new UnityEngine.Rect(textX, 25, textWidth, 65);	
	UnityEngine.Rect soundText = new UnityEngine.Rect(textX + textWidth, 25, textWidth, 65);
	UnityEngine.Rect threeDText = new UnityEngine.Rect(textX + 2.0f * textWidth, 25, textWidth, 65);

	UnityEngine.Rect fullScreenToggle = new UnityEngine.Rect(74f, toggleY, toggleWidth, 157);
	UnityEngine.Rect soundToggle = new UnityEngine.Rect(234, toggleY, toggleWidth, 157);
	UnityEngine.Rect threeDToggle = new UnityEngine.Rect(394, toggleY, toggleWidth, 157);
	
	bool fullScreen;
	/// <summary>
	/// The field starts as the current screen mode, so the first frame doesn't reassign
	/// Screen.fullScreen.
	/// </summary>
	public void Awake() { fullScreen = Screen.fullScreen; }

	string labelStyle = "statTitle";
	
	public override void WillAppear ()
	{
		SingletonScript<GameManager>.i.PauseOn ();
	}
	
	public override void WillDisappear ()
	{
		SingletonScript<GameManager>.i.PauseOff ();
	}
		
	public override void  RenderGUI (UnityEngine.Rect clipRect)
	{
		GUI.skin  = skin;
		
		// The fade is drawn under an identity matrix so it covers the whole screen in pixels. The
		// saved matrix is then restored before ScaleGUIToHeight applies the panel scaling.
		Matrix4x4 happyGUIMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		GUI.Box (new UnityEngine.Rect (0, 0, Screen.width, Screen.height), "", "blackFade");
		GUI.matrix = happyGUIMatrix;
		
		ScaleGUIToHeight();
		
		GUI.BeginGroup(CenterRect(group));
		
			GUIx.LabelShadow (topShelfRect, Localize.Get ("Options"), "levelCompleteTitle");

			GUI.BeginGroup (mainBackgroundRect);
			// Inside BeginGroup, positions are relative to the group, so the texture uses the
			// group's size at origin 0,0.
			UnityEngine.Rect mainBackRectInGroup = mainBackgroundRect;
			mainBackRectInGroup.x = 0;
			mainBackRectInGroup.y = 0;
			GUI.DrawTexture (mainBackRectInGroup, mainBackground);

			GUIx.LabelShadow(fullScreenText, Localize.Get ("Fullscreen"), labelStyle);
			fullScreen = GUI.Toggle(fullScreenToggle, fullScreen, "", "toggleButton");
			GUIx.LabelShadow(new UnityEngine.Rect(onRect.x+fullScreenToggle.x, onRect.y+fullScreenToggle.y, onRect.width, onRect.height), Localize.Get("ON"), "on");
			GUIx.LabelShadow(new UnityEngine.Rect(offRect.x+fullScreenToggle.x, offRect.y+fullScreenToggle.y, offRect.width, offRect.height), Localize.Get("OFF"), "off");
			// Screen.fullScreen is assigned only when it differs from the toggle, not on every
			// repaint.
			if (fullScreen != Screen.fullScreen)
			{
				Debug.Log ("Full screen changed to: " + fullScreen);
				Screen.fullScreen = fullScreen;
			}
				
			GUIx.LabelShadow(soundText, Localize.Get ("Sound"), labelStyle);
			// The toggle shows "sound on", so the stored isSoundOff flag is inverted both going in
			// and coming out.
			AudioManager.isSoundOff = !GUI.Toggle(soundToggle, !AudioManager.isSoundOff, "", "toggleButton");
			GUIx.LabelShadow(new UnityEngine.Rect(onRect.x+soundToggle.x, onRect.y+soundToggle.y, onRect.width, onRect.height), Localize.Get("ON"), "on");
			GUIx.LabelShadow(new UnityEngine.Rect(offRect.x+soundToggle.x, offRect.y+soundToggle.y, offRect.width, offRect.height), Localize.Get("OFF"), "off");

			GUIx.LabelShadow (threeDText, Localize.Get ("3D"), labelStyle);
			SingletonScript<GameManager>.i.threeD = GUI.Toggle (threeDToggle, SingletonScript<GameManager>.i.threeD, "", "toggleButton");
			GUIx.LabelShadow(new UnityEngine.Rect(onRect.x + threeDToggle.x, onRect.y+ threeDToggle.y, onRect.width, onRect.height), Localize.Get ("ON"), "on");
			GUIx.LabelShadow(new UnityEngine.Rect(offRect.x + threeDToggle.x, offRect.y + threeDToggle.y, offRect.width, offRect.height), Localize.Get ("OFF"), "off");
			GUI.EndGroup();
		
			if (GUIx.ButtonShadow (resetButton, Localize.Get ("Reset Data"), "genericButton")){
				buttonClick.Play ();
				SingletonScript<MainMenu>.i.LoadAreYouSure();
			}
		
			if (GUIx.ButtonShadow (doneButton, Localize.Get ("Done"), "genericButton")){
				buttonClick.Play ();
				SingletonScript<MainMenu>.i.ReturnToPreviousDelegate ();
			}
		
			// Because of the short-circuit, the Menu button is drawn and clickable only when
			// MainMenu reports the player is not in a game.
			if(!SingletonScript<MainMenu>.i.InGame() && GUIx.ButtonShadow (menuButton, Localize.Get ("Menu"), "genericButton")){
				buttonClick.Play ();
				// The flag is set before the delegate is popped and LoadManager switches to the
				// menu.
				SingletonScript<GameManager>.i.nextMainMenuLoadsMap = true;
				SingletonScript<MainMenu>.i.ReturnToPreviousDelegate ();
				SingletonScript<LoadManager>.i.ToMenu ();
			}
			
		GUI.EndGroup();
	}
}
