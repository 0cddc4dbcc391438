using UnityEngine;

/// <summary>
/// Base class for one menu screen. Layout is written for a nominal 1500x1000 canvas, and the static
/// helpers map that canvas to the real screen.
/// </summary>
abstract public class MainMenuDelegate : Script
{
	// 1500 x 1000
	public static int baseWidth = 1500;
	public static int baseHeight = 1000;
		
	abstract public void RenderGUI(Rect clipRect);

	public static float wideRatio = 1.77f;
	public static float narrowRatio = 5.0f/4.0f;
	
	public AudioCrumb buttonClick;

	virtual public void WillAppear()
	{
	}
	
	virtual public void WillDisappear()
	{
	}

	// usefull for fitting layout to clipping rect
	public static Rect RescaleRect(Rect clipRect, Rect rect)
	{
		float width = clipRect.width;
		float height = clipRect.height;
		// rect is given in fractions of clipRect. (0.5,0,0.5,1) in an 800x600 clip gives x=400,
		// w=400, h=600.
		return new Rect(clipRect.x + rect.x * width, clipRect.y + rect.y * height, rect.width*width, rect.height*height);
	}

	// take two versions of the same layout and scale between them as we get wider and wider
	// a position of xMin = 0 for 5:4 and 100 for 16:9 will generate some in bettween 
	// for a display with 1.5:1
	public static Rect ShiftPosition(Rect wideRect, Rect narrowRect)
	{
		// Aspect ratios outside 5:4 to 1.77 are clamped, so t stays in [0,1] and no layout is
		// extrapolated. At 1.5:1, t is about 0.48.
		float ratio = Mathf.Clamp((float) Screen.width/Screen.height, narrowRatio, wideRatio);
		float t = (ratio-narrowRatio)/(wideRatio-narrowRatio);
		return LerpRect(narrowRect, wideRect, t);
	}

	public static Rect LockRight(Rect position)
	{
		float height = Screen.height;
		float dx = height/baseHeight;
		// This keeps a rect's distance from the right edge, in base units, when the screen is
		// wider than 1500x1000. At 1920x1080 the scale dx is 1.08, so x=1395 becomes about 1673.
		float width = Screen.width-(baseWidth-position.x)*dx;
		return new Rect(width/dx,position.y, position.width, position.height);
	}


	protected static void BackButton(Rect clipRect, MainMenuDelegate theDelegate)
	{
		Rect defaultRect = new Rect(0.0f,0.0f,0.3f,0.3f);
		if(GUI.Button(RescaleRect(clipRect, defaultRect), "Back"))
		{
			Debug.Log("back button");
			SingletonScript<MainMenu>.i.SetDelegate(theDelegate);
		}
	}
	
	public static Rect LerpRect(Rect a, Rect b, float t)
	{
		// Linear blend: t=0 returns a, t=1 returns b. t is not clamped here.
		Rect c = new Rect(b.x-a.x, 
				          b.y-a.y,
				          b.width-a.width,
				          b.height-a.height);
		
		return new Rect(a.x+c.x*t, 
				        a.y+c.y*t,
				        a.width+c.width*t,
				        a.height+c.height*t);
	}

	// Figures out the maximum size that could possibly render with the matrix
	// r/r scale factor
	public static float ScaleGUIToHeight()
	{
		// squash ingame display by the difference in height per pixel ratio
		// between baseSize and resolution
		float scale = (1.0f*Screen.height/baseHeight);
		GUI.matrix = Matrix4x4.Scale(Vector3.one*scale);
		return scale;
	}
	
	// Figures out the maximum size that could possibly render with the matrix
	// r/r scale factor
	public static float ScaleGUIToWidth()
	{
		// squash ingame display by the difference in widthal pixel ratio
		// between baseSize and resolution
		float scale = (1.0f*Screen.width/baseWidth);
		GUI.matrix = Matrix4x4.Scale(Vector3.one*scale);
		return scale;
	}

	public static void ScaleGUIToCenter()
	{
		int width = Screen.width;
		int height = Screen.height;

		// The smaller scale fits the whole 1500x1000 canvas inside the screen, and the translation
		// centres the leftover bars. At 1920x1080 the scale is 1.08 and tx is 150.
		float scale = Mathf.Min(1.0f*width/baseWidth, 1.0f*height/baseHeight);

		float tx = (width - baseWidth*scale)/2.0f;
		float ty = (height - baseHeight*scale)/2.0f;

		Vector3 translation = new Vector3(tx, ty);
		
		GUI.matrix = Matrix4x4.TRS(translation, Quaternion.identity, Vector3.one*scale);
	}
	
	// takes our fate nominally 1500x1000 rectangle and draws it in a new one with the same fraction
	// in the new rect
	public static Rect CenterRect(Rect rect)
	{
		// move display to be center on the screen
		// hard to get around the fact i hard code screen.width vs screen.height because this is such a wide game
		// you can't fit screen.width/baseHeight scale factor to make your app fit
		// and your height will suffer greatly
		float tx = ((baseHeight*Screen.width/Screen.height) - rect.width)/2.0f;
		float ty = (baseHeight - rect.height)/2.0f;

		return new Rect(tx, ty, rect.width, rect.height);
	}
	
	// meant to be used in a stretch mode to leave the height alone
	// but center the width
	// based on the idea that forthe most part your UI will boil down to
	// fixed height and scalable width due to the aspect ratio changing 4/3 2 16:9
	// 
	public static Rect CenterHorizontally(Rect rect)
	{
		// move display to be center on the screen
		// hard to get around the fact i hard code screen.width vs screen.height because this is such a wide game
		// you can't fit screen.width/baseHeight scale factor to make your app fit
		// and your height will suffer greatly
		float tx = ((baseHeight*Screen.width/Screen.height) - rect.width)/2.0f;

		return new Rect(tx, rect.y, rect.width, rect.height);
	}
}
