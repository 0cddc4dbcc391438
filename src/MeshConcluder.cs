/*
 * On Conclude, shrinks this object toward almost zero scale over 0.15 s, then destroys it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Effect Concluders/Mesh")]
public class MeshConcluder : MonoBehaviour {
	IEnumerator Conclude()
	{
		Transform myTransform = transform;
		float length = 0.15f;
		float timer = 0;
		Vector3 startScale = myTransform.localScale;
		while (timer < length) {
			timer += Time.deltaTime;
			// timer can pass length on the last frame; Vector3.Lerp clamps the fraction to 1.
			myTransform.localScale = Vector3.Lerp(startScale, startScale * 0.0001f, timer / length);
			yield return 0;
		}
		Destroy(gameObject);
	}
}
