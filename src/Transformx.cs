/*
 * Parents a transform and resets its local position, rotation and scale, or resets them without
 * parenting.
 */
using UnityEngine;

public class Transformx {
	public static void Snap(Transform transform, Transform parent) {
		// After re-parenting, the local values are zeroed, so the object sits at the parent's
		// origin.
		transform.parent= parent;
		transform.localPosition= Vector3.zero;
		transform.localRotation= Quaternion.identity;
		transform.localScale= Vector3.one;
	}
	
	public static void Reset(Transform transform) {	
		transform.localPosition= Vector3.zero;
		transform.localRotation= Quaternion.identity;
		transform.localScale= Vector3.one;
	}
}
