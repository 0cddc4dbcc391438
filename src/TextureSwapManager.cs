/*
 * Once, builds a copy of each listed material that uses the alt texture as its main and _Illum
 * texture, and maps the original to the copy in map.
 */
using UnityEngine;
using System.Collections.Generic;
public class TextureSwapManager : SingletonScript<TextureSwapManager>
{
	public Dictionary<Material, Material> map = new Dictionary<Material, Material>();
	[System.Serializable]
	public class MatSwap
	{
		public Material mat;
		public Texture alt;
		[HideInInspector]
		public Texture main;
		[HideInInspector]
		public Material altMat;
	}
	public MatSwap[] swapMats;
	bool start_;
	public void Start()
	{
		// Guards against a second call, which would rebuild the copies.
		if(start_)
			return;
		start_ = true;
		foreach(var ms in swapMats)
		{
			ms.main = ms.mat.mainTexture;
			var altMat = new Material(ms.mat);
			altMat.mainTexture = ms.alt;
			altMat.SetTexture("_Illum", ms.alt);
			map[ms.mat] = altMat;
		}
	}
}
