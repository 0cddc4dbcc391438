/*
 * Moves the player to this object's position at start, then removes itself.
 */
using UnityEngine;

public class PlayerGrabber : Script
{
	// Use this for initialization
	protected void Start ()
	{
		SingletonScript<PlayerController>.i.transform.position = transform.position;
		Destroy(gameObject);
	}
}
