/*
 * Draws the title screen: key art that spins, grows and fades in over a few seconds, and a Play
 * button that loads "MainMenu". The key art is downloaded from a localized URL each time Localize
 * invokes its registered callbacks; OnEnable and OnDisable add and remove StartDownload. Until a
 * download succeeds, the textless title is drawn in its place.
 */
using UnityEngine;

public class TitleScreenDelegate : MainMenuDelegate
{
	public UnityEngine.Rect playRect = new UnityEngine.Rect(0,0,453,241);
	public UnityEngine.Rect titleRect = new UnityEngine.Rect(0,0,453,241);
	
	public GUISkin skin;
	Texture titleImage;
	public Texture textlessTitle;
	
	public Texture background;
	float fadeInTimer = 0.0f;
	
	public bool startWithTitle = true;
	public float titleScaleFactor = 0.80f;
	
	
	public void Start(){
		if(startWithTitle){
			SingletonScript<MainMenu>.i.startingDelegate = this;
			SingletonScript<MainMenu>.i.currentDelegate = this;
		}
	}
	
	private System.Collections.IEnumerator DownloadTitle()
	{
		if(Application.isEditor)
		{
			// In the editor, the download starts after a 1.5-second wait.
			yield return new WaitForSeconds(1.5f);
		}
		WWW www = new WWW(Localize.GetURL ("LocalizedKeyArtURL"));
		yield return www;
		// After an error the texture is the engine's placeholder, so none is kept and the textless
		// title is drawn.
		titleImage = www.error == null ? www.texture : null;
		
	}
	
	public void StartDownload()
	{
		StartCoroutine("DownloadTitle");
	}
	
	public void OnEnable(){
		Localize.list.Add (StartDownload);
	}
	
	public void OnDisable(){
		Localize.list.Remove (StartDownload);
	}
	
	Vector3 TransformPoint (Vector3 v)
	{
		return GUI.matrix * new Vector4 (v.x, v.y, v.z, 1f);
	}
	
	public override void RenderGUI(UnityEngine.Rect clipRect){
		GUI.skin  = skin;
		
		GUI.color = Color.white;
		GUI.DrawTexture(new UnityEngine.Rect(0, 0, Screen.width, Screen.height), background);
		GUI.color = Color.white;
			
		ScaleGUIToHeight();
		ScaleGUIToCenter ();
		
		Matrix4x4 happyGUIMatrix = GUI.matrix;
		
		float delayToShowTitleImage = 1.8f;
		// Alpha rises linearly to full at 1.8 seconds. For example, at 0.9 s it is 0.5.
		GUI.color = new Color(1f, 1f, 1f, Mathf.Clamp01(fadeInTimer/delayToShowTitleImage));
		// The art is scaled about the title's centre. Berp goes from 0.01 to 1 over 3 seconds, and
		// the SinPong factor is constant: with seed 0, cos(0) = 1 gives 0.8 + 0.5 × 0.4 × 2 = 1.2.
		GUI.matrix *= Matrix4x4x.ScaleAtOrigin(Rectx.GetCenter(titleRect), Vector3.one * (Mathfx.Berp(0.01f, 1, fadeInTimer/3f)) * SinPong(0.8f, 1.2f, 0f));
		// The rotation about the title centre unwinds from 720 degrees to 0 over 2.5 seconds.
		GUI.matrix *= Matrix4x4x.RotateAtOrigin(Rectx.GetCenter(titleRect), new Vector3(0, 0, Mathfx.Berp(720, 0, fadeInTimer/2.5f)));
	
		if (titleImage != null) {
			GUI.DrawTexture(titleRect,titleImage,ScaleMode.ScaleToFit,true);
		} else {
			GUI.DrawTexture(titleRect,textlessTitle,ScaleMode.ScaleToFit,true);
		}
		fadeInTimer += Time.deltaTime;
		// Only the matrix is restored, so the Play button is not spun or scaled. GUI.color still
		// carries the fade alpha, so the button fades in with the art.
		GUI.matrix = happyGUIMatrix;
		
		if(GUIx.ButtonShadow(playRect, Localize.Get ("Play"), "newPlay")){
			SingletonScript<LoadManager>.i.Load("MainMenu");
		};
	}
	
	/// <summary>
	/// The result stays between start and end: a seed of 0 gives end, and a seed of π gives start.
	/// </summary>
	public static float SinPong(float start, float end, float seed) {
		float v = Mathf.Abs(end - start);
		return start + 0.5F * v * (1F + Mathf.Cos(Mathf.PingPong(seed, 2 * Mathf.PI)));
	}
}
