// J32: helpers that finish a level's build as it loads.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds small scenes through Engine.Build and checks what the level-build components leave
/// behind: child meshes merged per material and per lightmap, UVs rescaled to an object's scale,
/// dressing prefabs dropped on a collider's top, and the World roots found by name. Tile is the
/// shared helper that makes one-quad renderers. Each test builds, checks the UV scalers at once
/// (they have acted before Build returns), then steps or waits before inspecting the merged
/// renderers, because merging shows up only after that.
/// </summary>
public class SceneBuildTests : GameTest
{
	/// <summary>
	/// Makes a named quad under parent (null leaves it at the root) at a local position, drawing a
	/// shared material, so that siblings with the same material can be merged into one mesh.
	/// </summary>
	static GameObject Tile(string name, Transform parent, Vector3 localPosition, Material material)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		go.AddComponent<MeshFilter>().sharedMesh = LevelBits.Quad();
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go;
	}

	[Fact]
	public void MeshesMergeTexturesTileAndDressingLandsOnTop()
	{
		GameObject walls = null, floor = null, a = null, b = null;
		// A fresh material, so the merged renderer can be matched to it by reference with
		// Assert.Same.
		Material brick = new Material(Shader.Find("Diffuse")) { name = "Brick" };
		Engine.Build(() =>
		{
			walls = new GameObject("Walls");
			// The parent sits at x 10, yet the merged vertex is expected at (2.5, 0, 0.5): Wall
			// B's local x 2 plus a corner half a unit out. The merged mesh is therefore in the
			// parent's local space; in world space that vertex would be at 12.5.
			walls.transform.position = new Vector3(10, 0, 0);
			walls.AddComponent<CombineChildrenMesh>();
			a = Tile("Wall A", walls.transform, Vector3.zero, brick);
			b = Tile("Wall B", walls.transform, new Vector3(2, 0, 0), brick);
			floor = Tile("Floor", null, Vector3.zero, brick);
			// With scale (4, 1, 2), UV 2 is expected at (4, 2), which is the x and z scale, so the
			// texture repeats once per world unit.
			floor.transform.localScale = new Vector3(4, 1, 2);
			floor.AddComponent<MeshUVScaler>();
			GameObject leaf = LevelBits.Prefab("Leaf");
			RandomlySpawnOnColliderTop spawner = LevelScene.Box("Hedge", null, new Vector3(0, 1, 20), new Vector3(4, 2, 4)).AddComponent<RandomlySpawnOnColliderTop>();
			spawner.prefab = leaf;
			// The spawner reads its own box: centre y 1 and height 2 put the top at y 2, over x -2
			// to 2 and z 18 to 22, which are the ranges the leaf checks use.
			spawner.c = spawner.collider;
		});
		Assert.Equal(new Vector2(4, 2), floor.GetComponent<MeshFilter>().mesh.uv[2]);
		// The scaler removes itself once it has rewritten the UVs.
		Assert.Null(floor.GetComponent<MeshUVScaler>());

		// The checks wait 1.1 s, by which time both the merge and the leaf spawning are expected
		// to be done.
		Wait(1.1f);
		Mesh merged = walls.GetComponent<MeshFilter>().mesh;
		// Two quads of 4 vertices and 2 triangles each give 8 vertices and 4 triangles.
		Assert.Equal(8, merged.vertexCount);
		Assert.Equal(4, merged.triangles.Length / 3);
		Assert.Contains(new Vector3(2.5f, 0, 0.5f), merged.vertices);
		Assert.Same(brick, walls.renderer.sharedMaterial);
		Assert.True(walls.renderer.enabled);
		// The source renderers are disabled, not destroyed, and the parent draws the merge
		// instead.
		Assert.False(a.renderer.enabled || b.renderer.enabled);

		GameObject[] leaves = Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == "Leaf(Clone)").ToArray();
		Assert.Equal(2, leaves.Length);
		foreach(GameObject l in leaves)
		{
			Assert.Equal(2, l.transform.position.y, 3);
			Assert.InRange(l.transform.position.x, -2, 2);
			Assert.InRange(l.transform.position.z, 18, 22);
		}
		AssertNoErrors();
	}

	[Fact]
	public void MaterialsMergeApartKeptPiecesStayAndParentScaleTiles()
	{
		GameObject props = null, lit = null, kept = null, onlyY = null, neither = null;
		Material brick = new Material(Shader.Find("Diffuse")) { name = "Brick" };
		Material glass = new Material(Shader.Find("Diffuse")) { name = "Glass" };
		Engine.Build(() =>
		{
			props = new GameObject("Props");
			props.AddComponent<CombineChildrenMesh>();
			Tile("Brick 1", props.transform, Vector3.zero, brick);
			Tile("Brick 2", props.transform, Vector3.right, brick);
			// Three bricks and one glass pane; the Sign brick opts out, so the brick merge holds
			// only Brick 1 and 2 (8 vertices) and the glass merge holds one quad (4).
			Tile("Window", props.transform, Vector3.left, glass);
			kept = Tile("Sign", props.transform, Vector3.forward, brick);
			kept.AddComponent<DontCombineThisGameObject>();
			lit = new GameObject("Lit");
			lit.AddComponent<CombineChildrenMesh>();
			Tile("Lit 0", lit.transform, Vector3.zero, brick).renderer.lightmapIndex = 0;
			Tile("Lit 1", lit.transform, Vector3.right, brick).renderer.lightmapIndex = 1;
			GameObject bare = new GameObject("Bare");
			bare.transform.parent = lit.transform;
			// Bare has a mesh but no renderer.
			bare.AddComponent<MeshFilter>().sharedMesh = LevelBits.Quad();

			GameObject block = new GameObject("Block");
			// With multiplier 2, UV 2 is expected at (2, 4) when only Y tiles and at (2, 2) when
			// neither axis tiles, so an untiled axis gets the multiplier alone. The mesh is also
			// renamed after its new scale.
			block.transform.localScale = new Vector3(3, 1, 6);
			onlyY = Tile("Side", block.transform, Vector3.zero, brick);
			SpecialMeshUVScaler s1 = onlyY.AddComponent<SpecialMeshUVScaler>();
			s1.multiplier = 2;
			s1.tileX = false;
			neither = Tile("Top", block.transform, Vector3.zero, brick);
			SpecialMeshUVScaler s2 = neither.AddComponent<SpecialMeshUVScaler>();
			s2.multiplier = 2;
			s2.tileX = s2.tileY = false;

			// No World component is added here; World.i is expected to resolve to this object and
			// to take its Dynamic and Static children as roots.
			GameObject world = new GameObject("World");
			new GameObject("Dynamic").transform.parent = world.transform;
			new GameObject("Static").transform.parent = world.transform;
		});
		Assert.Equal(new Vector2(2, 4), onlyY.GetComponent<MeshFilter>().mesh.uv[2]);
		Assert.Equal(new Vector2(2, 2), neither.GetComponent<MeshFilter>().mesh.uv[2]);
		Assert.Equal("Rescaled to 2, 4", onlyY.GetComponent<MeshFilter>().mesh.name);

		Step();
		// Merges appear as children named "Combined mesh", one per material, and props itself gets
		// no MeshFilter.
		Renderer[] combined = props.GetComponentsInChildren<MeshRenderer>().Where(r => r.name == "Combined mesh").ToArray();
		Assert.Equal(2, combined.Length);
		Mesh bricks = combined.Single(r => r.sharedMaterial == brick).GetComponent<MeshFilter>().mesh;
		Assert.Equal(8, bricks.vertexCount);
		Assert.Equal(4, combined.Single(r => r.sharedMaterial == glass).GetComponent<MeshFilter>().mesh.vertexCount);
		Assert.True(kept.renderer.enabled);
		Assert.Null(props.GetComponent<MeshFilter>());
		// Each lightmap keeps its own merged mesh; a mesh nothing draws is passed over.
		Assert.Equal(new[] { 0, 1 }, lit.GetComponentsInChildren<MeshRenderer>().Where(r => r.enabled && r.name == "Combined mesh").Select(r => r.lightmapIndex).OrderBy(i => i));

		Assert.Equal("Dynamic", World.i.dynamicRoot.name);
		Assert.Equal("Static", World.i.staticRoot.name);
		Assert.Same(GameObject.Find("World"), World.i.gameObject);
		AssertNoErrors();
	}
}
