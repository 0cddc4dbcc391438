using UnityEngine;

// An expanding smoky area esque prefab that is the simplest implementation of Contrail for the player.
public class Contrail : Script {

	public GameObject prefab;
	protected Transform t;


	protected void OnEnable()
	{
		// Spawn a trail that stays behind and crumbles.
		GameObject contrail = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		t = contrail.transform;
		// The trail follows this object while it is enabled.
		t.parent = transform;
	}

	protected void OnDisable()
	{
		// The trail will slowly crumble away in a few seconds.
		Destroy(t.gameObject, 5f);
		t.parent = null;
		t = null;
	}
}
