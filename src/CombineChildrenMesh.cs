/*
 * On Start, collects every MeshFilter under this object except those carrying
 * DontCombineThisGameObject, bakes each lightmapped renderer's tiling and offset into its second
 * UV set, and groups mesh instances by lightmap index and then by shared material. Each instance
 * stores its matrix relative to this object, so merged vertices land in this object's local space.
 * Grouped source renderers are disabled. Each material group is merged by
 * MeshCombineUtility.Combine, onto this object itself when there is one lightmap group with one
 * material, otherwise onto a new child per material.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildrenMesh : Script
{

	/// This option has a far longer preprocessing time at startup but leads to better runtime performance.
	public bool generateTriangleStrips = true;
	
	/// <summary>
	/// Renderers with lightmapIndex -1 are skipped; the others get their UVs shifted so the merged
	/// mesh needs no per-object lightmap offset.
	/// </summary>
	private void BakeLightmapUVs(Renderer r)
	{
		// Bake lightmap UVs
		if(r.lightmapIndex != -1)
		{
			var fil = r.GetComponent(typeof(MeshFilter)) as MeshFilter;
			Mesh mesh = fil.mesh;
			// Uses the second UV set when present, else the first. With scale (0.5, 0.5) and
			// offset (0.25, 0), uv (1, 1) becomes (0.75, 0.5).
			Vector2[] uv = (mesh.uv2.Length > 0) ? mesh.uv2 : mesh.uv;

			Vector4 scaleOffset = r.lightmapTilingOffset;
			Vector2 scale = new Vector2(scaleOffset.x, scaleOffset.y);
			Vector2 offset = new Vector2(scaleOffset.z, scaleOffset.w);

			for (int ii = 0, length = uv.Length; ii < length; ++ii)
			uv[ii] = offset + new Vector2(scale.x * uv[ii].x, scale.y * uv[ii].y);

			// The result always goes to uv2; the first UV set is left unchanged.
			mesh.uv2 = uv;
		}
	}

	void Start () {
		Component[] filters  = GetComponentsInChildren(typeof(MeshFilter));
		
		
		ArrayList filtersB = new ArrayList();
		foreach (MeshFilter fil in filters)
		{
			Component dontCombine = fil.GetComponent(typeof(DontCombineThisGameObject));
			if (!dontCombine)
			{
				filtersB.Add(fil);
			}
		}
		MeshFilter[] newFilters = filtersB.ToArray(typeof(MeshFilter)) as MeshFilter[];

		
		// Multiplying this by each child's localToWorldMatrix gives a child-to-this-object matrix.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		for (int i=0;i<newFilters.Length;i++)
		{
			MeshFilter filter = newFilters[i];
			Renderer curRenderer = newFilters[i].renderer;
			// A mesh that nothing draws has nothing to merge.
			if (curRenderer == null)
				continue;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
		
		
			BakeLightmapUVs(curRenderer);
			

			instance.mesh = filter.sharedMesh;
			// Outer table is keyed by lightmap index; each inner table maps a Material to the list
			// of instances drawn with it.
			Hashtable meshes = materialToMesh[curRenderer.lightmapIndex] as Hashtable;
			if (meshes == null) {
				materialToMesh.Add(curRenderer.lightmapIndex, new Hashtable());
				meshes = materialToMesh[curRenderer.lightmapIndex] as Hashtable;
			}
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;


				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m < materials.Length;m++) {
					// A renderer with more materials than submeshes reuses the last submesh: 3
					// materials on 2 submeshes give indices 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
				
					ArrayList objects = (ArrayList)meshes[materials[m]];
					if (objects != null) {
						objects.Add(instance);
					} else {
						objects = new ArrayList ();
						objects.Add(instance);
						meshes.Add(materials[m], objects);
					}
				}
			
				// Hides the original so its geometry is not drawn twice once merged.
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry lightMapGroup in materialToMesh) {
			int lightMapIndex = (int)lightMapGroup.Key;
			Hashtable materialMeshGroup = (Hashtable)lightMapGroup.Value;
		
			foreach (DictionaryEntry de in materialMeshGroup)
			{
				ArrayList elements = (ArrayList)de.Value;
				MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

				// Only a single lightmap group with a single material fits on this object itself.
				if (materialToMesh.Count == 1 && materialMeshGroup.Count == 1)
				{
					// We have just one material so we can just fill the original mesh and do not have to destroy it
		
					// Flatten into this game object
					if (GetComponent(typeof(MeshFilter)) == null)
						gameObject.AddComponent(typeof(MeshFilter));
					if (!GetComponent("MeshRenderer"))
						gameObject.AddComponent("MeshRenderer");
					MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
					filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);

					renderer.material = (Material)de.Key;
					renderer.enabled = true;
					renderer.lightmapIndex = lightMapIndex;
				}
				else
				{			
					// We have multiple materials to take care of, build one mesh / gameobject for each material
					// and parent it to this object
					
					GameObject go = new GameObject("Combined mesh");
					// Identity local transform keeps the merged vertices, already in this object's
					// space, where they were.
					go.transform.parent = transform;
					go.transform.localScale = Vector3.one;
					go.transform.localRotation = Quaternion.identity;
					go.transform.localPosition = Vector3.zero;
					go.AddComponent(typeof(MeshFilter));
					go.AddComponent("MeshRenderer");
					go.renderer.material = (Material)de.Key;
					go.renderer.lightmapIndex = lightMapIndex;
					MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
					filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				}
			}
		}
	}
}

public class DontCombineThisGameObject : MonoBehaviour {	
}
