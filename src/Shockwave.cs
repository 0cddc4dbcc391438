/*
 * Plays a one-shot shockwave: it grows by sizeGrowth per second, fades its material colour over
 * duration, can face the main camera and spin about z, and destroys itself once duration passes.
 */
using UnityEngine;

public class Shockwave : MonoBehaviour {
	public bool lookAtCamera;
	public bool detachFromParent = true;
	public float duration = 0.12f;
	public float sizeGrowth = 10f;
	public float strengthMod = 1f;
	public bool reverseStrength;
	
	private Transform myTransform;
	private float timer;
	private Material material;
	private Color color;
	private string propertyName = "_Color";
	
	[System.Serializable]
	public class ShockwaveRotation {
		public bool on;
		public bool randomizeInitialRotation;
		public Rangef rotationRange;
		public Rangef accelerationRange;
	}
	public ShockwaveRotation rotation;
	float rotationSpeed, rotationAcceleration;
	
	void Start () {
		myTransform = transform;
		Renderer r = renderer;
		if (!r) {
			// Falls back to a renderer in the children when this object has none.
			r = myTransform.GetComponentInChildren<Renderer>();
		}
		// renderer.material is this object's own copy, so fading leaves other users of the
		// material unchanged.
		material = r.material;
		if (material.HasProperty("_TintColor")) {
			// _TintColor is used when the material has it, otherwise _Color.
			propertyName = "_TintColor";
		}
		color = material.GetColor(propertyName);
		if (detachFromParent)
			myTransform.parent = null;
		if (rotation.on && rotation.randomizeInitialRotation) {
			Vector3 euler = myTransform.localEulerAngles;
			euler.z = Random.Range(0f, 360f);
			myTransform.localEulerAngles = euler;
		}
		if (rotation.on) {
			rotationSpeed = rotation.rotationRange.random;
			rotationAcceleration = rotation.accelerationRange.random;
		}
	}
	void Update () {
		if (lookAtCamera) {
			myTransform.LookAt(Camera.main.transform);
		}
		float deltaTime = Time.deltaTime;
		timer += deltaTime;
		myTransform.localScale += Vector3.one * (sizeGrowth * deltaTime);
		// With reverseStrength, alpha is just timer/duration. Otherwise it is (1 - timer/duration)
		// times the colour's alpha and strengthMod, e.g. halfway with alpha 0.8 gives 0.4.
		material.SetColor (propertyName, new Color (color.r, color.g, color.b, reverseStrength?timer/duration:(1f - timer/duration) * color.a * strengthMod));
		
		if (rotation.on) {
			rotationSpeed += rotationAcceleration * deltaTime;
			// Spin in degrees per second about z, changing by the acceleration each second.
			myTransform.Rotate(0, 0, rotationSpeed * deltaTime);
		}
		
		if (timer > duration) {
			Destroy (gameObject);
		}
	}
}
