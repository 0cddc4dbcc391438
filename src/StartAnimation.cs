/*
 * Plays the Animation's default clip whenever it is toggled, on or off.
 */
using UnityEngine;

public class StartAnimation : ToggleableScript {

	public new Animation animation;

	public override void OnToggleOn(int tag)
	{
		animation.Play();
	}

	public override void OnToggleOff(int tag)
	{
		animation.Play();
	}

}
