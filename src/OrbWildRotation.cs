using UnityEngine;

public class OrbWildRotation : MonoBehaviour {
	Transform t;
	// Use this for initialization
	void Start () {
		t = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Spinning stops while the game is paused.
		if (Time.timeScale > 0)
			t.rotation = Quaternion.LookRotation(Random.onUnitSphere);
	}
	
	void Conclude () {
		// Children are detached first so they survive this object's destruction.
		t.DetachChildren();
		Destroy(gameObject);
	}
}
