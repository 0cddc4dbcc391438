/*
 * Plays the AudioCrumb on every toggle on, and on toggle off only when alsoPlayWhenTurningOff is
 * set.
 */
using UnityEngine;

public class PlaySound : ToggleableScript {
	
	public AudioCrumb sound;
	public bool alsoPlayWhenTurningOff;

	public override void OnToggleOn(int tag)
	{
		sound.Play();
	}

	public override void OnToggleOff(int tag)
	{
		if (alsoPlayWhenTurningOff){
			sound.Play();
		}
	}

}
