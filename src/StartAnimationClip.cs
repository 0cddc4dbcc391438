/*
 * Toggling on makes ac the Animation's default clip and plays it; toggling off replays whatever
 * clip is current.
 */
using UnityEngine;

public class StartAnimationClip : ToggleableScript {

	public new Animation animation;
	public AnimationClip ac;

	public override void OnToggleOn(int tag)
	{
		PlayAnimationClip(0.0f);
	}

	public void PlayAnimationClip(float nothing){
		animation.clip = ac;
		animation.Play();
	}

	public override void OnToggleOff(int tag)
	{
		animation.Play();
	}

}
