/*
 * Draws a confirmation dialog over a darkened screen. It either returns to the previous menu
 * delegate or erases every PlayerPrefs key and reloads the MainMenu scene. All rects are in the
 * reference space set by ScaleGUIToHeight, inside a group centred by CenterRect.
 */
using UnityEngine;

public class AreYouShureDelegate : MainMenuDelegate {
	
	private const float height = 250.0f;
	
	public GUISkin skin;
	private Rect group = new Rect(0,0,477,515);
	private Rect mainBackgroundRect = new Rect(0,52,477,height);
	private Rect topShelfRect = new Rect(55,0,351,58);
	public Texture mainBackground;

	private Rect cancelButton = new Rect(249,290,226,130);
	private Rect deleteButton = new Rect (7,290,226,130);

	private string labelStyle = "areYouSure";

	public override void RenderGUI (Rect clipRect)
	{	
		GUI.skin = skin;
		MainMenuDelegate.ScaleGUIToHeight();
		
		// Covers the whole 1920x1200 reference area so the menu behind the dialog is dimmed.
		GUI.Box(new Rect(0, 0,1920,1200),string.Empty,"blackFade");
		GUI.BeginGroup(MainMenuDelegate.CenterRect(group));
		
		
		GUIx.LabelShadow(topShelfRect,Localize.Get("Reset"), "levelCompleteTitle");
		GUI.BeginGroup(mainBackgroundRect);
		// The rect is copied and moved to 0,0 because coordinates inside the inner group are
		// relative to mainBackgroundRect.
		Rect backgroundRect = mainBackgroundRect;
		backgroundRect.x = 0;
		backgroundRect.y = 0;
		GUI.DrawTexture(backgroundRect,mainBackground);
		
		GUIx.LabelShadow (new Rect(0,0,mainBackgroundRect.width, mainBackgroundRect.height - mainBackgroundRect.y), Localize.Get("ARE YOU SURE? THIS WILL DELETE ALL OF YOUR PROGRESS."), labelStyle);
		
		GUI.EndGroup();
		
		// Drawn after the inner group ends, so both button rects use the outer group's
		// coordinates.
		if (GUIx.ButtonShadow(cancelButton,Localize.Get("Cancel"),"genericButton"))
		{
			if(buttonClick != null) buttonClick.Play();
			MainMenu.i.ReturnToPreviousDelegate();
		}
		
		if (GUIx.ButtonShadow (deleteButton, Localize.Get("Delete"), "genericButton"))
		{
			if(buttonClick != null) buttonClick.Play();
			PlayerPrefs.DeleteAll();
			MainMenu.i.ReturnToPreviousDelegate();
			LoadManager.i.Load("MainMenu");
		}
		
		
		GUI.EndGroup();
	}
}
