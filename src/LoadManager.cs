/*
 * Loads scenes either at once or behind a spinning loading screen drawn in OnGUI. Load starts
 * voice-over loading, and it calls LoadLevel directly when the level can be streamed and debug is
 * off. Otherwise it stores the name and enables the component. OnGUI then checks every frame that
 * both the level stream and AudioManager's voice-overs are ready, and loads once they are. The
 * screen is a full-size window whose label rotates, grows and pulses with timer, over rings of
 * textured circles moving on Lissajous curves. After a load, or with no pending name, OnGUI resets
 * its fields and disables itself.
 */
using UnityEngine;

public class LoadManager : SingletonScript<LoadManager>
{
	private string levelToLoad = string.Empty;
	public bool debug = false;
	public GUISkin skin;

	private bool loaded = false;
	private float timer = 0;
	/// <summary>
	/// Fetched once in Start, so GUI.Window, BringWindowToFront and FocusWindow all address the
	/// same window.
	/// </summary>
	private int id = 0;

	public Texture scatterTexture;
	Rect windowRect;
	private const float debugTime = 3.0f;
	
	void Start()
	{
		id = WindowIDs.FetchID();
		if (!Application.isEditor)
		{
			// debug forces the loading screen even when the level is ready. Builds clear it, so
			// they take the direct path whenever streaming allows.
			debug = false;
		}
	}
	
	public void ToMenu()
	{
		Application.LoadLevel("MainMenu");
	}
	
	public void Load(string levelName)
	{
		Debug.Log("Loading " + levelName);
		if (AudioManager.i)
		{
			AudioManager.i.LoadVoiceOvers(levelName);
		}
		
		if (Application.CanStreamedLevelBeLoaded(levelName) && !debug)
		{
			Application.LoadLevel(levelName);
		}
		else
		{
			enabled = true;
			levelToLoad = levelName;
			loaded = false;
		}
	}
	
	void OnGUI()
	{
		// The reset happens before drawing. Once a load has fired or no name is pending, the
		// fields clear and the component disables, but the window is still drawn this one call.
		if (loaded || levelToLoad.Length < 1)
		{
			timer = 0;
			loaded = false;
			levelToLoad = string.Empty;
			enabled = false;
		}
		windowRect = new Rect(0,0,Screen.width, Screen.height);
		if (Event.current.type == EventType.Repaint)
		{
			timer += Time.deltaTime;
			// timer advances only on Repaint, so once per frame and not per GUI event. The Lerp
			// clamps its factor (timer/0.75 - 0.33), so alpha rises from 0 at about 0.25 s to 1 at
			// about 1.0 s.
			GUI.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, (((timer/(0.75f))-0.33f))));
		}
		if (Application.CanStreamedLevelBeLoaded(levelToLoad) && AudioIsReady())
		{
			// Setting loaded makes the next OnGUI call reset and disable the component.
			loaded = true;
			
			Application.LoadLevel(levelToLoad);
			levelToLoad = string.Empty;
		}
		GUI.skin = skin;
		
		GUI.Window(id, windowRect, DoWindow, string.Empty);
		GUI.BringWindowToFront(id);
		GUI.FocusWindow(id);
	}
	
	protected void DrawCircle(Vector2 pos, float size)
	{
		GUI.DrawTexture(new Rect(pos.x - size*0.5f, pos.y - size*0.5f, size, size), scatterTexture);
	}
	
	protected static Vector2 Liss(int a, int b, float scale, float sx, float sy, float t)
	{
		// x = (sin((a+0.5)t)·scale + 1)·sx and y = (cos(bt)·scale + 1)·sy, because the PI*0 term
		// is zero. With sx and sy at half the screen and scale 0.9, points stay between 5% and 95%
		// of each side.
		return new Vector2((Mathf.Sin(a*t + 0.5f*t)*scale + 1f)*sx, (Mathf.Cos(b*t + Mathf.PI*0f*t)*scale + 1f)*sy);
	}

	protected bool AudioIsReady()
	{
		AudioManager audioManager = AudioManager.i;
		
		if (audioManager)
		{
			return !AudioManager.i.waitingForVOs;
		}
		// With no AudioManager, audio never holds up the load.
		return true;
	}
	
	protected float AudioProgress()
	{
		AudioManager audioManager = AudioManager.i;
		if (audioManager)
		{
			return audioManager.progress;
		}
		return 1;
	}
	
	void DoWindow(int id)
	{
		// The bar is weighted 80% on level streaming and 20% on audio. For example, level 0.5 and
		// audio 1 gives 0.6, which the {0:p0} format shows as a whole-number percent.
		float percent = Mathf.Lerp(Application.GetStreamProgressForLevel(levelToLoad), AudioProgress(), 0.2f);
		
		Vector3 center = Rectx.GetCenter(windowRect);
		// Rotation and scale are driven through Mathfx.Berp by timer minus 0.33, the same start as
		// the fade. The third matrix adds a ±10% pulse from sin(timer·2.5).
		GUI.matrix = Matrix4x4x.RotateAtOrigin(center, new Vector3(0,0,Mathfx.Berp(720f, 0f, (timer-0.33f))));
		GUI.matrix *= Matrix4x4x.ScaleAtOrigin(center, Vector3.one*Mathfx.Berp(0.001f, 1f, ((timer-0.33f)*1.1f)));
		GUI.matrix *= Matrix4x4x.ScaleAtOrigin(center, Vector3.one*(1+ Mathf.Sin(timer*2.5f)*0.1f));
		
		GUI.Label(windowRect, Localize.Get("[LOADING]") + "\n" + string.Format("{0:p0}", percent));
		
		if (Application.isEditor)
		{
			GUI.Label(new Rect(0, Screen.height/2f, Screen.width, Screen.height/2f), "Editor Message:\nAttempting to load <"+levelToLoad+">\nMake sure it exists!", "Smaller");
		}
		
		GUI.color = new Color(1,1,1,0.3f);
		// The matrix is reset so the circles are not rotated or scaled with the label. They draw
		// at alpha 0.3.
		GUI.matrix = Matrix4x4.identity;
		
		float t = Time.time;
		
		float centerX = windowRect.width*0.5f, centerY = windowRect.height*0.5f;
		float scale = 0.9f;
		float offset = 0.1f;
		float size = 128f;
		int a = 2, b = 1;
		// Three curve shapes, (2,1), (2,3) and (3,2), are each drawn twice with identical
		// arguments, so every circle is stacked on a second one.
		DrawCircles(a, b, scale, centerX, centerY, t, offset, size);
		
		scale = 0.7f;
		offset = 0.1f;
		size = 128f;
		a = 2; b = 3;
		DrawCircles(a, b, scale, centerX, centerY, t, offset, size);
		
		scale = 0.5f;
		offset = 0.1f;
		size = 96f;
		a = 3; b = 2;
		DrawCircles(a, b, scale, centerX, centerY, t, offset, size);
		
		scale = 0.9f;
		offset = 0.1f;
		size = 128f;
		a = 2; b = 1;
		DrawCircles(a, b, scale, centerX, centerY, t, offset, size);
		
		scale = 0.7f;
		offset = 0.1f;
		size = 128f;
		a = 2; b = 3;
		DrawCircles(a, b, scale, centerX, centerY, t, offset, size);
		
		scale = 0.5f;
		offset = 0.1f;
		size = 96f;
		a = 3; b = 2;
		DrawCircles(a, b, scale, centerX, centerY, t, offset, size);
	}
	
	private void DrawCircles(int a, int b, float scale, float sx, float sy, float t, float offset, float size)
	{
		// Five circles are spaced offset apart in time along one curve, sized 0.5, 0.9, 1, 0.9 and
		// 0.5 of size, so the trail tapers at both ends. Adding PI shifts the curve by half a
		// turn. DrawCircle centres the texture on each point.
		DrawCircle(Liss(a, b, scale, sx, sy, t + offset*0 + Mathf.PI), size*0.5f);
		DrawCircle(Liss(a, b, scale, sx, sy, t + offset*1 + Mathf.PI), size*0.9f);
		DrawCircle(Liss(a, b, scale, sx, sy, t + offset*2 + Mathf.PI), size*1f);
		DrawCircle(Liss(a, b, scale, sx, sy, t + offset*3 + Mathf.PI), size*0.9f);
		DrawCircle(Liss(a, b, scale, sx, sy, t + offset*4 + Mathf.PI), size*0.5f);
	}
}
