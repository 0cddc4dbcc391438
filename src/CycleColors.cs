/*
 * Pulses the second material's _Glow between zero and one; Update fetches that material on first
 * use.
 */
using UnityEngine;

public class CycleColors : Script
{
	private Material alphaMat;

	public float pulseRate = 3f;

	public void Update()
	{	if(alphaMat == null) alphaMat = renderer.materials[1]; }

	public void LateUpdate()
	{
		float a = (Mathf.Sin(Time.time * pulseRate) + 1f) / 2f;
		alphaMat.SetColor("_Glow", new Color(a, a, a, a));
	}
}
