/*
 * Combines several tagged toggle inputs into one condition and forwards a toggle to toggleables
 * only when that condition changes.
 */
using UnityEngine;

public class MultiEnableDisable : ToggleableScript {
	public ToggleableScript[] toggleables;
	public int toggleTag;
	public bool toggleInvert;
	
	public bool state;
	public int tagsNeededToTrigger;
	public int tagsNeededToNotTrigger;

	private bool[] tagList;
	
	void Start(){
		// Slots 0 to tagsNeededToTrigger-1 must be on and the remaining slots off. Incoming tags
		// index this array directly, so a tag outside its length throws.
		tagList = new bool[tagsNeededToTrigger + tagsNeededToNotTrigger];
	}
	private bool ToggleTag(int tag, bool state){

		tagList[tag] = state;
		Debug.Log("toggle tag: " + tag + " to " + state + " on " + gameObject.name);

		// Example with 2 needed and 1 not needed: tags 0 and 1 on with tag 2 off gives true, and
		// turning tag 2 on gives false.
		bool value = true;
		int i = 0;
		foreach (bool tagState in tagList){
			if (i < tagsNeededToTrigger){
				value = value && tagState;
			} else {
				value = value && !tagState;
			}
			Debug.Log ("value = " + value + "; tagState = " + tagState + "; i = " + i);
			i++;
		}
		Debug.Log ("end value: " + value);
		return value;

	}


	public override void OnToggleOn(int tag){
		bool currentState = ToggleTag(tag, true);
		SetState (currentState);
	}

	public override void OnToggleOff(int tag) 
	{
		bool currentState = ToggleTag(tag, false);
		SetState (currentState);
	}


	/// <summary>
	/// Only a change of state fires ToggleOn or ToggleOff, so inputs that leave the result
	/// unchanged send nothing.
	/// </summary>
	public void SetState(bool state){
		if (!state && this.state == true){
			ToggleableScript.ToggleOff(toggleables,toggleTag, toggleInvert);
		}
		if (state && !this.state){
			ToggleableScript.ToggleOn(toggleables,toggleTag, toggleInvert);
		}
		this.state = state;
	}


}
