/*
 * Concludes an effect by destroying its whole game object at once.
 */
using UnityEngine;

[AddComponentMenu("Effect Concluders/Dumb")]
public class DumbConcluder : MonoBehaviour {
	public void Conclude() {
		Destroy(gameObject);
	}
}
