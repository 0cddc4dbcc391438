/*
 * Both handlers are empty and cutsceneId is not read, so toggling does nothing.
 */
using UnityEngine;

public class StartCutsceneByNumber : ToggleableScript {
	
	public int cutsceneId;
	
	public override void OnToggleOn(int tag)
	{
	}
	
	public override void OnToggleOff(int tag)
	{
	}
	
}
