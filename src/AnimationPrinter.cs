/*
 * Draws a draggable debug window that lists each animation state of an Animation on this object or
 * its children, showing name, weight, normalized time and layer. OnGUI finds the Animation lazily
 * and takes a window ID once. DoDebugWindow then builds four vertical columns inside one
 * horizontal row. Each column loops over the states in the same order, so the rows line up across
 * columns.
 */
using UnityEngine;

//just a debug script to show what animations are playing
public class AnimationPrinter : Script {
	
	private Animation thisAnimation;
	
	private Rect windowRect = new Rect(20f, 20f, 120f, 50f);
	
	private int windowID;
	private bool debugInitialized;
	
	private void OnGUI(){
		if (thisAnimation==null){
			thisAnimation=GetComponentInChildren<Animation>();
		}
		// With no Animation child yet there is nothing to list.
		if (thisAnimation==null){
			return;
		}
		// The ID is fetched from WindowIDs only on the first frame that has an Animation, so the
		// window keeps one ID for its life.
		if (!debugInitialized){
			debugInitialized=true;
			windowID=WindowIDs.FetchID();
		}
		windowRect = GUILayout.Window(windowID, windowRect, DoDebugWindow, "Player Animation Debug");		
	}
	
	private void DoDebugWindow(int id){
		GUILayout.BeginHorizontal();
		
		GUILayout.BeginVertical();
		GUI.color=new Color(.7f,.7f,1);
		GUILayout.Label("Animation Name");
		GUI.color=Color.white;
		foreach(AnimationState a in thisAnimation){
			GUILayout.Label(a.name,GUILayout.MinWidth(125));
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();
		GUI.color=new Color(.7f,.7f,1);
		GUILayout.Label("Weight");
		GUI.color=Color.white;
		foreach(AnimationState a in thisAnimation){
			if (a.weight>0){
				GUI.color=Color.white;
			}
			else{
				GUI.color=Color.grey;
			}
			GUILayout.Label(a.weight.ToString("f3"),GUILayout.MinWidth(75));
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();
		GUI.color=new Color(.7f,.7f,1);
		GUILayout.Label("Nrml Time");
		GUI.color=Color.white;
		foreach(AnimationState a in thisAnimation){
			if (a.normalizedTime>0){
				GUI.color=Color.white;
			}
			else{
				GUI.color=Color.grey;
			}
			GUILayout.Label(a.normalizedTime.ToString("f3"),GUILayout.MinWidth(75));
		}
		GUILayout.EndVertical();
		
		GUI.color=Color.white;
		GUILayout.BeginVertical();
		GUI.color=new Color(.7f,.7f,1);
		GUILayout.Label("Layer");
		GUI.color=Color.white;
		foreach(AnimationState a in thisAnimation){
			GUILayout.Label(a.layer.ToString(),GUILayout.MinWidth(25));
		}
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		// Only the top 20-pixel strip of the window acts as the drag handle.
		GUI.DragWindow(new Rect(0, 0, 10000, 20));
	}

}
