/*
 * Destroys its whole game object as soon as this component wakes.
 */
using UnityEngine;

public class BakeOverrideAsStatic : MonoBehaviour{
	
	protected void Awake () {
		Destroy(gameObject);
	}
	
}
