/*
 * Draws a fixed localized label every GUI pass, scaled to screen height and centered horizontally;
 * subtitleString is the localization key.
 */
using UnityEngine;

public class PermanentSubtitle : MonoBehaviour
{
	public GUISkin skin;
	public Rect subtitleRect = new Rect(0, 830, 800, 130);
	public string subtitleString = "Click to Skip";
	public string subtitleStyle = "clickToSkip";
	void OnGUI()
	{
		GUI.skin = skin;
		MainMenuDelegate.ScaleGUIToHeight();
		GUI.Box(MainMenuDelegate.CenterHorizontally(subtitleRect), Localize.Get(subtitleString), subtitleStyle);
	}
}
