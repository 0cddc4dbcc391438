/*
 * Each frame, after the parent has moved, this turns to face the main camera with the parent's
 * forward as up and spins about its own axis. If the parent's BulletScaler input is above 1.5, it
 * also grows its height and z offset over scaleTime seconds. Start caches the transforms and
 * original values that LateUpdate needs.
 */
using UnityEngine;

// Scales the phony bullet to a point, attach to graphics child of BulletBlobPrefab.
public class BulletBlobLookScale : MonoBehaviour {

	private Transform t;
	private Transform p;
	private Transform cam;
	private float timer;
	private float scaleTime = .3f;
	private float origScale;
	private float origPos;
	private bool lastScaling = true;
	private bool doScalingThing;
	private float myRand;

	private void Start () {
		t = transform;
		p = transform.parent;
		cam = Camera.main.transform;
		origScale = t.localScale.y;
		origPos = t.localPosition.z;
		
		BulletScaler bs = p.GetComponent<BulletScaler>();
		doScalingThing = bs != null && bs.input > 1.5;
		
		myRand = Random.Range(0f,1000f);
	}

	private void LateUpdate () {
		if(p)
		{
			if(doScalingThing) {
				timer += Time.deltaTime;
				if(lastScaling) {
					// Height never falls below a fifth of origScale, while the offset starts at
					// zero; at timer .15 both are at half.
					t.localScale = new Vector3(t.localScale.x, Mathf.Clamp(timer/scaleTime, .2f, 1f) * origScale,0);
					t.localPosition = new Vector3(0,0,origPos * Mathf.Clamp01(timer/scaleTime));
				}
				if(timer < scaleTime) lastScaling = true;
			}
			
			Vector3 dir = cam.position-t.position;
			if(dir!=Vector3.zero)
			{
				t.rotation = Quaternion.LookRotation(dir,p.forward);
				
				// myRand gives each bullet its own spin phase; the spin is one full turn per
				// second.
				t.Rotate(0,0,(Time.timeSinceLevelLoad + myRand) * 360f, Space.Self);
			}
			
			p.localScale = p.localScale; // To invalidate some weird bug
		}
	}
}
