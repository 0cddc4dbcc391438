/*
 * Serializable inspector records that pair a particle animator, or a renderer's material slot and
 * property, with ColorChange values.
 */
using UnityEngine;
using System;

[Serializable()]
public class ParticleAnimatorReference{
	public ParticleAnimator pa;
	public ColorChange[] changes = new ColorChange[5]; // Up to five
}

[Serializable()]
public class MaterialReference{
	public Renderer renderer;
	public int matIndex;
	public string propertyName;
	public ColorChange change;
}
