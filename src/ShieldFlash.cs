/*
 * A short flash on a hit object: mat is drawn as an extra material on every renderer of this
 * object's parent, and its children, for duration seconds; then the material is taken off and
 * this object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldFlash : Script
{
	public Material mat;
	public float duration = 0.1f;

	Renderer[] renderers;
	float endTime;

	void Start()
	{
		endTime = Time.time + duration;
		Transform target = transform.parent != null ? transform.parent : transform;
		renderers = target.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			List<Material> materials = new List<Material>(r.sharedMaterials);
			materials.Add(mat);
			r.sharedMaterials = materials.ToArray();
		}
	}

	void Update()
	{
		if (Time.time < endTime) return;
		// Only this flash's material is removed, so overlapping flashes each take off their own.
		foreach (Renderer r in renderers)
		{
			if (r == null) continue;
			List<Material> materials = new List<Material>(r.sharedMaterials);
			materials.Remove(mat);
			r.sharedMaterials = materials.ToArray();
		}
		Destroy(gameObject);
	}
}
