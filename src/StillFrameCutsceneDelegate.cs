/*
 * Shows a single still image centred over a greyed full-screen background. Start makes this both
 * MainMenu's starting and its current delegate.
 */
using UnityEngine;

//Use this delegate for standalone cutscenes.

public class StillFrameCutsceneDelegate : MainMenuDelegate
{
	public GUISkin skin;
	public Texture image;
	public float titleScaleFactor = 1.0f;
	public Texture background;

	public void Start(){
		SingletonScript<MainMenu>.i.startingDelegate = this;
		SingletonScript<MainMenu>.i.currentDelegate = this;
	}
	
	public override void RenderGUI(UnityEngine.Rect clipRect)
	{
		GUI.depth = 500;
		GUI.skin  = skin;
		
		GUI.color = Color.grey;
		GUI.DrawTexture(new UnityEngine.Rect(0, 0, Screen.width, Screen.height), background);
		GUI.color = Color.white;

		// The image is inset equally on each side. For example, a factor of 0.8 gives padding 0.1,
		// so the rect starts 10% in and spans 80% of the base size. The background is drawn before
		// ScaleGUIToCenter, so it is sized in screen pixels.
		float padding = (1f - titleScaleFactor) * 0.5f;
		UnityEngine.Rect titleRect = new UnityEngine.Rect(padding * baseWidth, baseHeight * padding, baseWidth * titleScaleFactor, baseHeight * titleScaleFactor);
		
		ScaleGUIToCenter();
		GUI.DrawTexture (titleRect,image,ScaleMode.ScaleToFit,true);
	}
	
}
