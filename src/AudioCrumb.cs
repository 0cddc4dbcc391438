/*
 * A clip with its volume, set in the inspector, that plays as a one-shot: at the listener, following
 * a transform, or at a point. With no clip, or with the sound setting off, nothing plays.
 */
using UnityEngine;

[System.Serializable]
public class AudioCrumb
{
	public AudioClip clip;
	public float volume = 1;

	/// <summary>
	/// Plays at the listener, so it is heard at full volume wherever the camera is.
	/// </summary>
	public void Play()
	{
		AudioListener listener = (AudioListener)Object.FindObjectOfType(typeof(AudioListener));
		Play(listener != null ? listener.transform.position : Vector3.zero);
	}

	/// <summary>
	/// Plays from a new child of parent, so the sound moves with it; the child is destroyed when
	/// the clip ends.
	/// </summary>
	public void Play(Transform parent)
	{
		if (!CanPlay()) return;
		GameObject go = new GameObject("One shot: " + clip.name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = clip;
		source.volume = volume;
		source.Play();
		Object.Destroy(go, clip.length);
	}

	public void Play(Vector3 position)
	{
		if (!CanPlay()) return;
		AudioSource.PlayClipAtPoint(clip, position, volume);
	}

	bool CanPlay()
	{
		return clip != null && !AudioManager.isSoundOff;
	}
}
