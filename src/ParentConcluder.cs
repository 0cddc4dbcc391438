/*
 * Conclude passes Conclude to each direct child, then checks once per frame until no children
 * remain before destroying itself.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Effect Concluders/Parent")]
public class ParentConcluder : MonoBehaviour {
	public IEnumerator Conclude()
	{
		Transform myTransform = transform;
		foreach (Transform t in myTransform) {
			t.SendMessage("Conclude", SendMessageOptions.DontRequireReceiver);
		}
		while (myTransform.childCount > 0) {
			yield return 0;
		}
		Destroy(gameObject);
	}
}
