/*
 * Rebuilds a bot model made of separate child meshes into one skinned mesh, so named parts can
 * still move as bones. Each child mesh is baked into its parent's local space and appended, with
 * triangle indices shifted past the vertices already collected. Every vertex is weighted fully to
 * a single bone. Moving parts such as the broom and wheels get their bone index before the root
 * merge, so their weights survive it, while the other parts fall back to bone 0, the root. Each
 * part's MeshFilter and renderer are destroyed as it is merged, and the root gets a
 * SkinnedMeshRenderer with one bind pose per bone.
 */
using UnityEngine;
using System.Collections.Generic;

class BotFixer {
	/// <summary>
	/// Searches direct children only and returns null after logging when no name matches.
	/// </summary>
	protected static Transform FindChild(Transform transform, string name) {
		foreach (Transform possibleMatch in transform) {
			if (possibleMatch.gameObject.name == name) {
				return possibleMatch;
			}
		}
		Debug.LogError("no child named " + name);
		return null;
	}
	
	protected static T[] ListToArray<T>(List<T> list) {
		T[] array = new T[list.Count];
		list.CopyTo(array);
		return array;
	}
	
	/// <summary>
	/// Changes the passed array in place; an offset of 24 maps local index 0 to 24, the first
	/// vertex appended after 24 earlier ones.
	/// </summary>
	protected static int[] OffsetTriangles(int[] triangles, int offset) {
		for (int i = 0; i < triangles.Length; i++) {
			triangles[i] += offset;
		}
		return triangles;
	}
 
	protected static Vector3[] TransformVertices(Vector3[] vertices, Matrix4x4 m)	{
		for (int i = 0; i < vertices.Length; i++) {
			Vector4 temp = vertices[i];
			// w = 1 so the translation part of m applies to positions.
			temp.w = 1f;
			vertices[i] = m * temp;
		}
		return vertices;
	}
	
	protected static Vector3[] TransformNormals(Vector3[] normals, Matrix4x4 m) {
		for (int i = 0; i < normals.Length; i++) {
			// The implicit Vector4 conversion gives w = 0, so normals get rotation and scale but
			// no translation, and they are not renormalised.
			normals[i] = (m * normals[i]);
		}
		return normals;
	}
	
	/// <summary>
	/// Weights every vertex fully to one bone and replaces any weights the mesh already had.
	/// </summary>
	protected static void AddBoneWeights(Mesh mesh, int bone, Transform t) {
		int n = mesh.vertices.Length;
		BoneWeight[] weights = new BoneWeight[n];
		for (int i = 0; i < n; i++) {
			weights[i].weight0 = 1;
			weights[i].boneIndex0 = bone;
		}
		mesh.boneWeights = weights;
	}
	
	protected static Matrix4x4 TransformToMatrix(Transform t) {
		// Local TRS relative to the parent, so it maps a child's mesh into the parent's space.
		return Matrix4x4.TRS(t.localPosition, t.localRotation, t.localScale);
	}
 
	protected static Mesh CombineMeshes(List<Transform> transforms, int bone) {
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();
		List<BoneWeight> boneWeights = new List<BoneWeight>();
		foreach (Transform transform in transforms) {
			MeshFilter meshFilter = transform.GetComponent<MeshFilter>();
			Mesh mesh = meshFilter.sharedMesh;
			// The mesh stays in a local after its filter and renderer are removed, so the part
			// stops drawing on its own while its geometry still feeds the merge.
			MonoBehaviour.DestroyImmediate(meshFilter);
			MonoBehaviour.DestroyImmediate(transform.renderer);
			// The offset is read before this mesh's vertices are appended, so its indices start at
			// the first new vertex.
			triangles.AddRange(OffsetTriangles(mesh.triangles, vertices.Count));
			Matrix4x4 transformToMatrix = TransformToMatrix(transform);
			vertices.AddRange(TransformVertices(mesh.vertices, transformToMatrix));
			normals.AddRange(TransformNormals(mesh.normals, transformToMatrix));
			uvs.AddRange(mesh.uv);
			// Parts with no weights yet get the caller's bone; parts weighted earlier keep theirs.
			if (mesh.boneWeights.Length == 0) {
				AddBoneWeights(mesh, bone, transform);
			}
			boneWeights.AddRange(mesh.boneWeights);
		}
		// Initializer assignments run in order, so vertices exist before the triangles that index
		// them; each part needs one normal and UV per vertex to keep the lists aligned.
		return new Mesh() {
			vertices = ListToArray<Vector3>(vertices),
			normals = ListToArray<Vector3>(normals),
			uv = ListToArray<Vector2>(uvs),
			triangles = ListToArray<int>(triangles),
			boneWeights = ListToArray<BoneWeight>(boneWeights)
		};
	}
	
	protected static Mesh CombineMeshFor(Transform transform, int bone) {
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform) {
			// Only direct children with a renderer are merged, including any child that
			// CombineChild gave a MeshRenderer.
			if (child.renderer) {
				list.Add(child);
			}
		}
		return CombineMeshes(list, bone);
	}
	
	/// <summary>
	/// Merges the named child's own children into one mesh on that child, so the root merge can
	/// take it as a single part.
	/// </summary>
	protected static Transform CombineChild(Transform transform, string name, int bone) {
		Transform child = FindChild(transform, name);
		Mesh mesh = CombineMeshFor(child, bone);
		mesh.name = name;
		child.gameObject.AddComponent<MeshRenderer>();
		MeshFilter meshFilter = child.gameObject.AddComponent<MeshFilter>();
		meshFilter.sharedMesh = mesh;
		return child;
	}
 
	public static void FixSweeper(Transform transform) {
		// The material is read before CombineMeshFor destroys the child renderers.
		Material material = transform.GetComponentInChildren<Renderer>().sharedMaterial;
		Transform broom = CombineChild(transform, "Broom", 1);
		AddBoneWeights(broom.GetComponent<MeshFilter>().sharedMesh, 1, broom);
		Transform wheel1 = FindChild(transform, "Sweep_WheelBackLeft");
		AddBoneWeights(wheel1.GetComponent<MeshFilter>().sharedMesh, 2, wheel1);
		Transform wheel2 = FindChild(transform, "Sweep_WheelBackRight");
		AddBoneWeights(wheel2.GetComponent<MeshFilter>().sharedMesh, 3, wheel2);
		Mesh mesh = CombineMeshFor(transform, 0);
		mesh.name = "Fixed SweeperBot";
		// Bind poses follow bone index order; each inverse local matrix undoes the bake into root
		// space, so at rest every part sits where it was and then follows its bone.
		mesh.bindposes = new Matrix4x4[]{
			Matrix4x4.identity,
			TransformToMatrix(broom).inverse,
			TransformToMatrix(wheel1).inverse,
			TransformToMatrix(wheel2).inverse
		};
		SkinnedMeshRenderer skinnedMesh = transform.gameObject.AddComponent<SkinnedMeshRenderer>();
		skinnedMesh.sharedMesh = mesh;
		skinnedMesh.sharedMaterial = material;
		// This order must match the bone indices 0 to 3 written into the weights.
		skinnedMesh.bones = new Transform[]{transform, broom, wheel1, wheel2};
	}
	
	public static void FixPatrol(Transform transform) {
		Material material = transform.GetComponentInChildren<Renderer>().sharedMaterial;
        Transform mid = FindChild(transform, "Cylinder05");
		AddBoneWeights(mid.GetComponent<MeshFilter>().sharedMesh, 1, mid);
		Transform top = FindChild(transform, "Cylinder06");
		AddBoneWeights(top.GetComponent<MeshFilter>().sharedMesh, 2, top);
		Mesh mesh = CombineMeshFor(transform, 0);
		mesh.name = "Fixed PatrolBot";
		mesh.bindposes = new Matrix4x4[]{
            Matrix4x4.identity,
            TransformToMatrix(mid).inverse,
            TransformToMatrix(top).inverse
		};
		SkinnedMeshRenderer skinnedMesh = transform.gameObject.AddComponent<SkinnedMeshRenderer>();
		skinnedMesh.sharedMesh = mesh;
		skinnedMesh.sharedMaterial = material;
        skinnedMesh.bones = new Transform[] { transform, mid, top };
	}
}
