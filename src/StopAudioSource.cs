/*
 * When toggled on, stops the AudioSource on the same GameObject, which is cached in Start. Without
 * one, or on toggle off, nothing happens.
 */
using UnityEngine;

public class StopAudioSource : ToggleableScript {

	private AudioSource audioSource;

	public void Start(){

		audioSource = GetComponent<AudioSource>();

	}

	public override void OnToggleOn(int tag)
	{
		if (audioSource != null){
			audioSource.Stop();
		}
	}

	public override void OnToggleOff(int tag)
	{

	}

}
