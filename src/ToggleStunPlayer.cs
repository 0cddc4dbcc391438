/*
 * Stuns the player through PlayerController.i on both toggle on and toggle off.
 */
using UnityEngine;

public class ToggleStunPlayer : ToggleableScript {

	public override void OnToggleOn(int tag)
	{
		PlayerController.i.Stun();
	}

	public override void OnToggleOff(int tag)
	{
		PlayerController.i.Stun();
	}

}
