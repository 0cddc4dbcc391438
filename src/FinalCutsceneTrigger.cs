/*
 * Loads the configured scene on the first toggle-on; the triggered flag ignores every later one,
 * and toggle-off does nothing.
 */
using UnityEngine;

public class FinalCutsceneTrigger : ToggleableScript
{
	public string sceneName;
	protected bool triggered;
	public override void OnToggleOn(int tag)
	{
		if(triggered)
			return;
		triggered=true;
		SingletonScript<LoadManager>.i.Load(sceneName);
	}
	
	public override void OnToggleOff(int tag)
	{}
}
