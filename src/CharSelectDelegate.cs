/*
 * Shows a character picker. A camera renders the character models into a temporary render texture,
 * four invisible buttons sit side by side over that image, and hovering one swaps the portrait in
 * the info panel. Clicking a button sets PlayerController.loadType and loads loadScene. The
 * PlayerPrefs key CompletedLastLevel, read in Start and on every frame, switches both the visible
 * model objects and the Phineas and Ferb choices to their Resist variants.
 */
using UnityEngine;

public class CharSelectDelegate : MainMenuDelegate {
	
	public GUISkin skin;
	public GUISkin secondSkin;
	public Texture background;
	public Texture noonePortrait;
	public Texture candicePortrait;
	public Texture ferbPortrait;
	public Texture perryPortrait;
	public Texture phineasPortrait;
	public Texture ferbResistPortrait;
	public Texture phineasResistPortrait;
	public GameObject fr;
	public GameObject pr;
	public GameObject f;
	public GameObject p;
	public MainMenuDelegate backDelegate;
	public Rect group = new Rect(0,0,1500,1000);
	
	public Rect portraitRect = new Rect(0,0,1500,1000);
	public Rect textRect = new Rect(0,0,1500,1000);
	public Rect backRect = new Rect(0,0,1500,1000);
	private Rect titleRect = new Rect(167,20,1200,100);
	
	public Texture mainBackground;
	public Texture mainBackgroundSelected;
	
	[HideInInspector]
	public string loadScene;
	public Camera cam;
	
	private PlayerController.PlayerType mouseover;
	
	/// <summary>
	/// Registers this instance with MainMenu and enables either the p/f pair or the pr/fr pair,
	/// never both, depending on whether CompletedLastLevel is 1.
	/// </summary>
	public void Start()
	{
		MainMenu.i.charSelectDelegate = this;
		if (PlayerPrefs.GetInt("CompletedLastLevel") == 1)
		{
			p.SetActiveRecursively(false);
			f.SetActiveRecursively(false);
			pr.SetActiveRecursively(true);
			fr.SetActiveRecursively(true);
		} else {
			p.SetActiveRecursively(true);
			f.SetActiveRecursively(true);
			pr.SetActiveRecursively(false);
			fr.SetActiveRecursively(false);
		}
	}

	public override void RenderGUI(Rect clipRect)
	{
		GUI.skin = skin;
		MainMenuDelegate.ScaleGUIToCenter();
		
		
		Rect globalGroup = group;
		GUI.BeginGroup(globalGroup); //Begin Group
		
		GUI.DrawTexture(group, background);
		
		
		GUIx.LabelShadow(titleRect,Localize.Get("Choose a Character..."), "levelSelectTitle");
		int charPortraitWidth = 265;
		int charPortraitY = 160;
		int charPortraitX = 243;
		int portraitHeight = 500;
		
		// The strip is 265*4 = 1060 wide and 500 high, one column per character; it is fetched and
		// released again within the same frame.
		RenderTexture temporaryPortraitHolder = RenderTexture.GetTemporary(charPortraitWidth*4,portraitHeight,32);
		cam.targetTexture = temporaryPortraitHolder;
		cam.Render();
		Graphics.DrawTexture(new Rect(charPortraitX,charPortraitY,charPortraitWidth*4,portraitHeight), temporaryPortraitHolder);

		// Converts the mouse into group-local GUI coordinates. Input.mousePosition has its origin
		// at the bottom left, so y is flipped, the inverse GUI matrix undoes the scaling set by
		// ScaleGUIToCenter, and the group offset is subtracted.
		Vector3 mousePosition = Input.mousePosition;
		mousePosition.y = Screen.height - mousePosition.y;
		mousePosition = GUI.matrix.inverse.MultiplyPoint(mousePosition);
		mousePosition.x -= globalGroup.x;
		mousePosition.y -= globalGroup.y;
		
		Texture portraitToDraw = null;
		
		//Phineas button
		Rect phineasButton = new Rect(charPortraitX,charPortraitY,charPortraitWidth,portraitHeight);
		if (phineasButton.Contains(mousePosition))
		{
			portraitToDraw = PlayerPrefs.GetInt("CompletedLastLevel")==1?phineasResistPortrait:phineasPortrait;
		}
		if (GUI.Button(phineasButton,string.Empty,"charSelectorButton"))
		{
			PlayerController.loadType = PlayerPrefs.GetInt("CompletedLastLevel")==1?PlayerController.PlayerType.PhineasResist:PlayerController.PlayerType.Phineas;
			LoadManager.i.Load(loadScene);
		}
		// Each button shifts right by one column, so x runs 243, 508, 773, 1038, matching the
		// columns of the rendered strip.
		charPortraitX += charPortraitWidth;
		
		//Ferb button
		Rect ferbButton = new Rect(charPortraitX,charPortraitY,charPortraitWidth,portraitHeight);
		if (ferbButton.Contains(mousePosition))
		{
			portraitToDraw = PlayerPrefs.GetInt("CompletedLastLevel")==1?ferbResistPortrait:ferbPortrait;
		}
		if (GUI.Button(ferbButton,string.Empty,"charSelectorButton"))
		{
			PlayerController.loadType = PlayerPrefs.GetInt("CompletedLastLevel")==1?PlayerController.PlayerType.FerbResist:PlayerController.PlayerType.Ferb;
			LoadManager.i.Load(loadScene);
		}
		charPortraitX += charPortraitWidth;
		
		
		//Candace Button
		Rect candaceButton = new Rect(charPortraitX,charPortraitY,charPortraitWidth,portraitHeight);
		if (candaceButton.Contains(mousePosition))
		{
			portraitToDraw = candicePortrait;
		}
		if (GUI.Button(candaceButton,string.Empty,"charSelectorButton"))
		{
			PlayerController.loadType = PlayerController.PlayerType.candace;
			LoadManager.i.Load(loadScene);
		}
		charPortraitX += charPortraitWidth;
		
		//Perry button
		Rect perryButton = new Rect(charPortraitX,charPortraitY,charPortraitWidth,portraitHeight);
		if (perryButton.Contains(mousePosition))
		{
			portraitToDraw = perryPortrait;
		}
		if (GUI.Button(perryButton,string.Empty,"charSelectorButton"))
		{
			PlayerController.loadType = PlayerController.PlayerType.Perry;
			LoadManager.i.Load(loadScene);
		}
		
		
		// When no button is hovered the placeholder portrait is shown; the header text below
		// checks for this same texture.
		if (portraitToDraw == null)
		{
			portraitToDraw = noonePortrait;
		}

		
		// The camera's target is cleared before the texture is handed back, so the camera no
		// longer points at a released texture.
		cam.targetTexture = null;
		RenderTexture.ReleaseTemporary(temporaryPortraitHolder);

		// The hologram backdrop is drawn at 30% alpha; the colour is then set back to opaque so
		// the labels and portrait that follow are not faded.
		GUI.color = new Color(1.0f,1.0f,1.0f,0.300f);
		GUI.Label (textRect, string.Empty, secondSkin.GetStyle("hologram"));
		GUI.color = new Color(1.0f,1.0f,1.0f,1.0f);
		if (portraitToDraw == noonePortrait)
		{
			GUI.Label (textRect, Localize.Get("Please choose a character."), secondSkin.GetStyle("headerText"));
		} else {
			GUI.Label (textRect, Localize.Get("Click to play as..."), secondSkin.GetStyle("headerText"));
		}
		
		GUI.DrawTexture(portraitRect, portraitToDraw);
		
		if (GUI.Button(backRect,string.Empty,"leftLevelSelect"))
		{
			MainMenu.i.currentDelegate = MainMenu.i.mapDelegate;
		}
		
		
		GUI.EndGroup(); //End Group
		
	}
	
}
