/*
 * On start, plays one sound: a random pick from multiSound when it has entries, otherwise sound.
 * The sound is attached to this transform, placed at its position or played at the listener,
 * depending on mode. It may then start a looping source from loopForever or from that same pick.
 */
using UnityEngine;

public class PlaySounds : Script
{
	public enum SoundMode {Transform, Point, Listener}
	public SoundMode mode;
	public AudioCrumb sound;
	public AudioCrumb[] multiSound;
	public AudioCrumb loopForever;
	public bool useMultiSoundForLoop;
	public int priority = 130;
	
	void Start()
	{
		AudioCrumb crum = null;
		if(multiSound!=null && multiSound.Length > 0)
			crum = multiSound[Random.Range(0, multiSound.Length)];
		else if(sound!=null)
			crum = sound;
		if(crum!=null)
		{
			if(mode==SoundMode.Transform)
				crum.Play(transform);
			if(mode==SoundMode.Point)
				crum.Play(transform.position);
			if(mode==SoundMode.Listener)
				crum.Play();
		}
		if(loopForever!=null || useMultiSoundForLoop)
		{
			var source = CreateLoop(useMultiSoundForLoop ? crum : loopForever);
			source.priority = priority;
			source.Play();
		}
	}
}
