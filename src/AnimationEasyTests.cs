/*
 * Lets the up and down arrow keys step through the clips of an Animation on this object or its
 * children, looping each clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationEasyTests : Script {
	
	private Animation thisAnimation;
	private int animIndex;
	private List<AnimationState> states=new List<AnimationState>();
	
	public void Start(){	
		thisAnimation=GetComponentInChildren<Animation>();
		Time.timeScale=1;
	}
	public void Update(){
		if (thisAnimation==null){
			return;
		}
		if (states.Count<1){
			foreach(AnimationState ai in thisAnimation){
				states.Add(ai);
				ai.wrapMode=WrapMode.Loop;
			}
		}
		int clipCount=thisAnimation.GetClipCount();
		if (Input.GetKeyDown(KeyCode.DownArrow)){
			animIndex--;
		}
		else if (Input.GetKeyDown(KeyCode.UpArrow)){
			animIndex++;			
		}
		else{
			return;
		}
		// This wraps the index into range: with 3 clips, -1 becomes 2 and 3 becomes 0.
		animIndex=(animIndex+clipCount)%clipCount;
		thisAnimation.Play(states[animIndex].name);
	}
}
