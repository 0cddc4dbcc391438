/*
 * Forwards each toggle to t with on and off swapped, passing the tag through.
 */
using UnityEngine;

public class ToggleReverser : ToggleableScript {
	
	public ToggleableScript t;

	public override void OnToggleOn(int tag){
		t.OnToggleOff(tag);
	}
	
	public override void OnToggleOff(int tag){
		t.OnToggleOn(tag);
	}
	
}
