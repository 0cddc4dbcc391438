// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// ---- renderers ----

	// Draws its object with its materials. Nothing is drawn here; the renderer holds its state.
	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] slots = new Material[0];
		// Which slots hold this renderer's own copy (made on first read of material(s), or assigned through them).
		bool[] own = new bool[0];

		public int lightmapIndex = -1;
		public Vector4 lightmapTilingOffset = new Vector4(1, 1, 0, 0);

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set { SetSlot(0, value, false); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])slots.Clone(); }
			set
			{
				slots = value == null ? new Material[0] : (Material[])value.Clone();
				own = new bool[slots.Length];
			}
		}

		// The renderer's own copy of its first material: reading it the first time copies the shared one.
		public Material material
		{
			get
			{
				if (slots.Length == 0) SetSlot(0, new Material(Shader.Find("Diffuse")), true);
				return OwnSlot(0);
			}
			set { SetSlot(0, value, true); }
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[slots.Length];
				for (int i = 0; i < slots.Length; i++) result[i] = OwnSlot(i);
				return result;
			}
			set
			{
				slots = value == null ? new Material[0] : (Material[])value.Clone();
				own = new bool[slots.Length];
				for (int i = 0; i < own.Length; i++) own[i] = true;
			}
		}

		void SetSlot(int i, Material m, bool owned)
		{
			if (slots.Length <= i)
			{
				Array.Resize(ref slots, i + 1);
				Array.Resize(ref own, i + 1);
			}
			slots[i] = m;
			own[i] = owned;
		}

		Material OwnSlot(int i)
		{
			if (!own[i] && slots[i] != null)
			{
				Material copy = new Material(slots[i]);
				copy.name = slots[i].name + " (Instance)";
				slots[i] = copy;
			}
			own[i] = true;
			return slots[i];
		}

		// World bounds of what is drawn.
		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds()
		{
			MeshFilter f = gameObject == null ? null : gameObject.GetComponent<MeshFilter>();
			return MeshBounds(f == null ? null : f.sharedMesh);
		}

		internal Bounds MeshBounds(Mesh mesh)
		{
			if (transform == null) return new Bounds();
			if (mesh == null) return new Bounds(transform.position, Vector3.zero);
			return GeometryUtility.TransformBounds(mesh.bounds, transform.localToWorldMatrix);
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			slots = (Material[])slots.Clone();
			own = (bool[])own.Clone();
			// The copy gets copies of the materials the original owned.
			for (int i = 0; i < slots.Length; i++)
				if (own[i] && slots[i] != null) slots[i] = new Material(slots[i]) { name = slots[i].name };
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;

		internal override Bounds WorldBounds()
		{
			return MeshBounds(sharedMesh);
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			if (bones != null) bones = (Transform[])bones.Clone();
		}
	}

	// A line through the points set; kept as data.
	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[2];
		public bool useWorldSpace = true;

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, Math.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			positions[index] = position;
		}

		internal override Bounds WorldBounds()
		{
			if (positions.Length == 0) return base.WorldBounds();
			Bounds b = new Bounds(Point(0), Vector3.zero);
			for (int i = 1; i < positions.Length; i++) b.Encapsulate(Point(i));
			return b;
		}

		Vector3 Point(int i)
		{
			return useWorldSpace || transform == null ? positions[i] : transform.TransformPoint(positions[i]);
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			positions = (Vector3[])positions.Clone();
		}
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth = 1f;
		public float endWidth = 1f;
		public float time = 5f;
		public bool autodestruct;
	}

	// ---- materials, shaders, textures ----

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		public int renderQueue = 2000;

		// Shaders are found by name; any name gives a shader of that name.
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null) return null;
			// Here any name yields a shader, made on first request and remade if the cached one
			// was destroyed; Unity's Shader.Find returns null for a name no shader in the build
			// has.
			if (!known.TryGetValue(name, out s) || !s)
			{
				s = new Shader();
				s.name = name;
				// The queue is guessed from the name; in Unity it comes from the shader's Queue
				// tag.
				if (name.Contains("Transparent") || name.Contains("Particles")) s.renderQueue = 3000;
				known[name] = s;
			}
			return s;
		}
	}

	// Named shader properties with their values.
	public class Material : Object
	{
		Shader matShader;
		int queue = -1;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

		public Material(Shader shader)
		{
			matShader = shader;
			name = shader == null ? "" : shader.name;
			// The properties of the usual shaders: particle shaders tint, the others have a main color.
			if (shader != null && shader.name.StartsWith("Particles"))
				colors["_TintColor"] = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			else
				colors["_Color"] = Color.white;
			textures["_MainTex"] = null;
		}

		// A copy of another material, with its shader and property values.
		public Material(Material source)
		{
			CopyFrom(source);
			name = source.name;
		}

		void CopyFrom(Material source)
		{
			matShader = source.matShader;
			queue = source.queue;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
			matrices = new Dictionary<string, Matrix4x4>(source.matrices);
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			CopyFrom(this);
		}

		public Shader shader
		{
			get { return matShader; }
			set { matShader = value; }
		}

		public int renderQueue
		{
			get { return queue >= 0 ? queue : (matShader != null ? matShader.renderQueue : 2000); }
			set { queue = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public bool HasProperty(string propertyName)
		{
			// Only properties this material has set, plus the defaults from its constructor, count
			// here; Unity answers from the property list of the shader itself.
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName)
				|| matrices.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			if (colors.TryGetValue(propertyName, out c)) return c;
			return Color.clear;
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }

		Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

		Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

		Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		public void SetMatrix(string propertyName, Matrix4x4 value) { matrices[propertyName] = value; }

		// Activates a pass for GL drawing: nothing is drawn here.
		public bool SetPass(int pass)
		{
			// Always true, whatever the pass index; Unity returns whether that pass should be
			// rendered.
			return true;
		}
	}

	public class Texture : Object
	{
		internal int texWidth;
		internal int texHeight;

		public int width { get { return texWidth; } }
		public int height { get { return texHeight; } }
	}

	// A texture with its pixels, row by row from the bottom left.
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			texWidth = Math.Max(0, width);
			texHeight = Math.Max(0, height);
			pixels = new Color[texWidth * texHeight];
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > texWidth || y + blockHeight > texHeight)
			{
				Debug.LogError("Texture2D.GetPixels: block out of the texture");
				return new Color[0];
			}
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(pixels, (y + j) * texWidth + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, texWidth, texHeight, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				Debug.LogError("Texture2D.SetPixels: array size is wrong");
				return;
			}
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > texWidth || y + blockHeight > texHeight)
			{
				Debug.LogError("Texture2D.SetPixels: block out of the texture");
				return;
			}
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, pixels, (y + j) * texWidth + x, blockWidth);
		}

		// Uploads to the graphics card in the engine: nothing to do here.
		public void Apply()
		{
		}

		// New size; the pixels are undefined afterwards in the engine, cleared here.
		public bool Resize(int width, int height)
		{
			texWidth = Math.Max(0, width);
			texHeight = Math.Max(0, height);
			pixels = new Color[texWidth * texHeight];
			return true;
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			pixels = (Color[])pixels.Clone();
		}
	}

	// A render target; kept in a pool by GetTemporary.
	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();
		bool inUse;

		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			texWidth = width;
			texHeight = height;
			this.depth = depth;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			foreach (RenderTexture t in pool)
			{
				if (!t.inUse && t && t.texWidth == width && t.texHeight == height && t.depth == depthBuffer)
				{
					t.inUse = true;
					return t;
				}
			}
			RenderTexture rt = new RenderTexture(width, height, depthBuffer);
			rt.name = "TempBuffer " + (pool.Count + 1);
			rt.inUse = true;
			pool.Add(rt);
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (ReferenceEquals(temp, null)) return;
			temp.inUse = false;
		}
	}

	// ---- meshes ----

	public struct BoneWeight
	{
		public int boneIndex0;
		public float weight0;
	}

	// Vertex data and triangles. Array properties give and take copies, as the engine's do.
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector4[] tangs = new Vector4[0];
		Vector2[] uv1 = new Vector2[0];
		Vector2[] uv2s = new Vector2[0];
		Color[] cols = new Color[0];
		BoneWeight[] weights = new BoneWeight[0];
		Matrix4x4[] binds = new Matrix4x4[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		Bounds box;

		public Mesh()
		{
		}

		static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		public Vector3[] vertices
		{
			get { return Copy(verts); }
			set
			{
				verts = Copy(value);
				RecalculateBounds();
			}
		}

		public Vector3[] normals
		{
			get { return Copy(norms); }
			// Arrays of any length are taken by these setters; Unity rejects a normals, uv or
			// colors array whose length differs from the vertex count, with an error.
			set { norms = Copy(value); }
		}

		public Vector4[] tangents
		{
			get { return Copy(tangs); }
			set { tangs = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(uv1); }
			set { uv1 = Copy(value); }
		}

		public Vector2[] uv2
		{
			get { return Copy(uv2s); }
			set { uv2s = Copy(value); }
		}

		public Color[] colors
		{
			get { return Copy(cols); }
			set { cols = Copy(value); }
		}

		public BoneWeight[] boneWeights
		{
			get { return Copy(weights); }
			set { weights = Copy(value); }
		}

		public Matrix4x4[] bindposes
		{
			get { return Copy(binds); }
			set { binds = Copy(value); }
		}

		public int vertexCount { get { return verts.Length; } }

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set
			{
				int n = Math.Max(1, value);
				while (subMeshes.Count > n) subMeshes.RemoveAt(subMeshes.Count - 1);
				while (subMeshes.Count < n) subMeshes.Add(new int[0]);
			}
		}

		// All submeshes' triangles; setting makes one submesh.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] s in subMeshes) all.AddRange(s);
				return all.ToArray();
			}
			set
			{
				// No index is checked against the vertices; Unity refuses a triangle array that
				// refers to vertices out of range and logs an error.
				subMeshes = new List<int[]> { Copy(value) };
				RecalculateBounds();
			}
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Count)
			{
				Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
				return new int[0];
			}
			return Copy(subMeshes[submesh]);
		}

		public Bounds bounds
		{
			get { return box; }
			set { box = value; }
		}

		public void Clear()
		{
			verts = new Vector3[0];
			norms = new Vector3[0];
			tangs = new Vector4[0];
			uv1 = new Vector2[0];
			uv2s = new Vector2[0];
			cols = new Color[0];
			weights = new BoneWeight[0];
			subMeshes = new List<int[]> { new int[0] };
			box = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				box = new Bounds();
				return;
			}
			Bounds b = new Bounds(verts[0], Vector3.zero);
			for (int i = 1; i < verts.Length; i++) b.Encapsulate(verts[i]);
			box = b;
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			verts = Copy(verts);
			norms = Copy(norms);
			tangs = Copy(tangs);
			uv1 = Copy(uv1);
			uv2s = Copy(uv2s);
			cols = Copy(cols);
			weights = Copy(weights);
			binds = Copy(binds);
			List<int[]> subs = new List<int[]>();
			foreach (int[] s in subMeshes) subs.Add(Copy(s));
			subMeshes = subs;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool ownMesh;

		public Mesh sharedMesh
		{
			get { return shared; }
			set
			{
				shared = value;
				ownMesh = false;
			}
		}

		// The filter's own copy of its mesh: reading it the first time copies the shared one.
		public Mesh mesh
		{
			get
			{
				if (shared == null)
				{
					shared = new Mesh();
					ownMesh = true;
				}
				else if (!ownMesh)
				{
					string n = shared.name;
					shared = (Mesh)Instantiate(shared);
					shared.name = n + " Instance";
					ownMesh = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				ownMesh = true;
			}
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			if (ownMesh && shared != null)
			{
				string n = shared.name;
				shared = (Mesh)Instantiate(shared);
				shared.name = n;
			}
		}
	}

	// ---- cameras and lights ----

	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public bool orthographic;
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;
		float[] cullDistances = new float[32];
		float customAspect = -1f;
		bool customProjection;
		Matrix4x4 projection;

		public Camera()
		{
			cameras.Add(this);
		}

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in cameras)
				{
					if (c && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		protected internal override void AfterClone()
		{
			base.AfterClone();
			cullDistances = (float[])cullDistances.Clone();
			cameras.Add(this);
		}

		protected internal override void OnDestroyed()
		{
			base.OnDestroyed();
			cameras.Remove(this);
		}

		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set
			{
				if (value == null || value.Length != 32)
				{
					Debug.LogError("Array needs to contain exactly 32 floats for layerCullDistances.");
					return;
				}
				cullDistances = (float[])value.Clone();
			}
		}

		// The camera draws over the whole screen, or its target texture.
		float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// Width over height of the view, unless set.
		public float aspect
		{
			get
			{
				if (customAspect > 0f) return customAspect;
				float h = pixelHeight;
				return h > 0f ? pixelWidth / h : 1f;
			}
			set { customAspect = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection) return projection;
				if (orthographic)
				{
					float w = orthographicSize * aspect;
					return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set
			{
				projection = value;
				customProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			customProjection = false;
		}

		// Camera space looks down -z, as OpenGL; scale of the transform is ignored.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 pose = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
				return Matrix4x4.Scale(new Vector3(1, 1, -1)) * pose.inverse;
			}
		}

		// Rendering happens outside this stand-in.
		public void Render()
		{
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}

	// ---- immediate drawing: nothing is drawn here ----

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture)
		{
		}

		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
		}
	}

	public static class GL
	{
		public const int QUADS = 7;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
	}

	// Editor drawing aids: colour and matrix are kept, the drawing calls do nothing.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class GeometryUtility
	{
		// The six planes around the camera's view, normals inward: left, right, bottom, top, near, far.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
		}

		public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
		{
			Matrix4x4 m = worldToProjectionMatrix;
			Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
			Vector4[] rows = { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 6; i++)
			{
				Vector3 n = new Vector3(rows[i].x, rows[i].y, rows[i].z);
				float len = n.magnitude;
				planes[i] = new Plane(n, len > 0f ? rows[i].w / len : rows[i].w);
			}
			return planes;
		}

		// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
				if (p.GetDistanceToPoint(c) + r < 0f) return false;
			}
			return true;
		}

		// World box around a local box under a matrix.
		internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
		{
			Vector3 c = m.MultiplyPoint3x4(local.center);
			Vector3 e = local.extents;
			Vector3 ext = new Vector3(
				Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
				Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
				Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
			return new Bounds(c, ext * 2f);
		}
	}
}
