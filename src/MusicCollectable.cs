/*
 * A music pickup. If saved data already records music for the loaded level, Start switches it to
 * ghost mode and swaps the particle material. Touching the player destroys it and reports the
 * pickup, with that ghost flag, to CollectableManager.
 */
using UnityEngine;

public class MusicCollectable : Script
{
	public bool ghostMode;
	public Material ghostMat;
	public	ParticleRenderer partRenderer;

	public void Start ()
	{
		if(PersistentData.MusicForLevel(Application.loadedLevelName))
		{
			Debug.Log("Already has music.");
			ghostMode = true;
			partRenderer.sharedMaterial = ghostMat;
		}
		else
			Debug.Log("Does not yet have music.");
	}
	
	public void OnTriggerEnter(Collider c)
	{
		// check to see if the collide is the player, otherwise return.
		if(c.gameObject!=SingletonScript<PlayerController>.i.gameObject)
			return;
		Destroy(gameObject);
		SingletonScript<CollectableManager>.i.PickupSong(ghostMode);
	}
}
