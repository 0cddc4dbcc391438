/*
 * Casts down from three units above onto collideLayers. On a hit, it sits heightOffset above the
 * surface, aligned to its normal with a random yaw and size; on a miss, nothing changes.
 */
using UnityEngine;

public class DecalExplosion : Script
{
	public LayerMask collideLayers;
	public Rangef size;
	public float heightOffset = .1f;
	
	public void Start()
	{
		Transform trans = transform;
		RaycastHit hit;
		if(Physics.Raycast(trans.position + Vector3.up * 3f, Vector3.down, out hit, Mathf.Infinity,
			(int) collideLayers))
		{
			trans.position = hit.point + hit.normal * heightOffset;
			trans.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal) * Quaternion.Euler(0f, Random.value  * 360f, 0f);
			float scale = size.random;
			trans.localScale = new Vector3(scale, scale, scale);
		}
	}
}
