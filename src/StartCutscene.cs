/*
 * Both toggle handlers are empty, so toggling this component has no effect.
 */
using UnityEngine;

public class StartCutscene : ToggleableScript {

	public override void OnToggleOn(int tag)
	{
	}

	public override void OnToggleOff(int tag)
	{
	}

}
