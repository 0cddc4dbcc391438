/*
 * Instantiates createMe at this object's position and rotation whenever it is toggled, on or off.
 */
using UnityEngine;

public class SpawnGameObject : ToggleableScript {

	public GameObject createMe;

	public override void OnToggleOn(int tag)
	{
		Instantiate(createMe, transform.position, transform.rotation);
	}

	public override void OnToggleOff(int tag)
	{
		Instantiate(createMe, transform.position, transform.rotation);
	}

}
