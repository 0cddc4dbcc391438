/*
 * Recolours an effect from one base colour. Each referenced material property is set to that
 * colour passed through its own ColorChange, and each particle animator's colour keys blend toward
 * their changed colours. Start can apply the inspector colour and then send Conclude.
 */
using UnityEngine;

public class EffectColorizer : Script {
	public Color color;
	public bool goOnStart;
	public bool concludeOnStart;
	public MaterialReference[] materials;
	public ParticleAnimatorReference[] particleAnimators;
	public Renderer[] toBake;
	public bool cacheBakedTextures;
	
	void Start () {
		if (goOnStart)Colorize(color);
		if (concludeOnStart)gameObject.SendMessage("Conclude",SendMessageOptions.DontRequireReceiver);
	}

	public void Colorize (Color theColor) {
		color = theColor;
		
		foreach (MaterialReference matRef in materials) {
			matRef.renderer.materials[matRef.matIndex].SetColor (matRef.propertyName, matRef.change.AddTo (theColor));
		}
		foreach (ParticleAnimatorReference paRef in particleAnimators) {
			Color[] newColors = new Color[paRef.pa.colorAnimation.Length];
			for (int i = 0; i < paRef.pa.colorAnimation.Length; i++) {
				// changes needs an entry for every colour key; its lerp is used here on top of the
				// one inside AddTo.
				newColors[i] = Color.Lerp(paRef.pa.colorAnimation[i], paRef.changes[i].AddTo(theColor), paRef.changes[i].lerp);
			}
			paRef.pa.colorAnimation = newColors;
		}
	}
}
