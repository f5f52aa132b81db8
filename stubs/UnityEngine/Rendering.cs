// Stand-in for the Unity engine: rendering objects (textures, materials, shaders, renderers, meshes, cameras) that hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		DXT1 = 10,
		DXT5 = 12
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		Default = 7
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Texture : Object
	{
		internal int m_Width = 2;
		internal int m_Height = 2;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			this.format = format;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}

		public TextureFormat format { get; private set; }

		public Color GetPixel(int x, int y)
		{
			// Out-of-range coordinates give Color.clear here; Unity clamps or repeats them
			// according to wrapMode.
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return Color.clear;
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(Color[] colors) { if (colors != null && colors.Length == m_Pixels.Length) m_Pixels = (Color[])colors.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>
		/// Accepts any non-empty data without decoding it or resizing the texture. Unity decodes
		/// PNG or JPG data into the texture and returns false when it can't.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		/// <summary>
		/// Always an empty array, where Unity returns the encoded PNG bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		public void Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color[width * height]; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		/// <summary>
		/// Always true, where Unity reports false until the texture has been created.
		/// </summary>
		public bool IsCreated() { return true; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// every shader name exists: a blank shader of that name
		public static Shader Find(string name)
		{
			// Unity returns null for a name it can't find, so code checking for a missing shader
			// never sees one here.
			lock (s_Shaders)
			{
				Shader s;
				if (!s_Shaders.TryGetValue(name, out s))
				{
					s = new Shader();
					s.m_Name = name;
					s_Shaders[name] = s;
				}
				return s;
			}
		}

		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object
	{
		Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public Material() { shader = Shader.Find(string.Empty); }

		public Material(Shader shader)
		{
			this.shader = shader;
			m_Name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			if (source != null)
			{
				m_Name = source.m_Name;
				shader = source.shader;
				m_Properties = new Dictionary<string, object>(source.m_Properties);
				renderQueue = source.renderQueue;
			}
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string key, T fallback)
		{
			object v;
			return m_Properties.TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}

		/// <summary>
		/// Always true, where Unity answers from the material's shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return true; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { m_Properties[propertyName] = color; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
		public int GetInt(string propertyName) { return Get(propertyName, 0); }
		public void SetInt(string propertyName, int value) { m_Properties[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetVector(string propertyName, Vector4 vector) { m_Properties[propertyName] = vector; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { m_Properties[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Properties[propertyName + "_ST_offset"] = offset; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST_scale", Vector2.one); }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Properties[propertyName + "_ST_scale"] = scale; }
		public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) m_Properties = new Dictionary<string, object>(mat.m_Properties); }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These getters hand back the stored arrays themselves, so editing an element changes this
		/// mesh and any shallow copy sharing the array. Unity's getters return copies.
		/// </summary>
		public Vector3[] vertices { get; set; }
		public int[] triangles { get; set; }
		public Vector2[] uv { get; set; }
		public Color[] colors { get; set; }
		public Color32[] colors32 { get; set; }
		public Vector3[] normals { get; set; }
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices != null ? vertices.Length : 0; } }

		public Mesh()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
			normals = new Vector3[0];
		}

		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; normals = new Vector3[0]; }
		/// <summary>
		/// Both do nothing, so bounds and normals keep whatever was last assigned; Unity computes
		/// them from the vertices.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = sharedMesh != null ? (Mesh)sharedMesh.CloneShallow() : new Mesh();
					sharedMesh = m_Mesh;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_SharedMaterials = new Material[0];
		bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// In Unity, isVisible means seen by some camera; here it only checks enabled and active in
		/// the hierarchy.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; }
		public int sortingLayerID { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		/// <summary>
		/// Zero-size at the transform's position, where Unity's bounds enclose the rendered
		/// geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material sharedMaterial
		{
			get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
			set { m_SharedMaterials = new Material[] { value }; m_Instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get
			{
				// Unity returns an empty array for a renderer with no materials; here a default
				// material is added and kept.
				if (m_SharedMaterials.Length == 0)
					m_SharedMaterials = new Material[] { new Material() };
				return (Material[])m_SharedMaterials.Clone();
			}
			set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		// the renderer's own copies of its materials (made on first use, as Unity does)
		public Material material
		{
			get
			{
				if (m_SharedMaterials.Length == 0)
				{
					m_SharedMaterials = new Material[] { new Material() };
					// missing art: a placeholder's material carries a blank texture
					if (gameObject != null && gameObject.m_IsBlank)
						m_SharedMaterials[0].mainTexture = new Texture2D();
				}
				Instance();
				return m_SharedMaterials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				if (m_SharedMaterials.Length == 0)
					m_SharedMaterials = new Material[] { new Material() };
				Instance();
				return (Material[])m_SharedMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		void Instance()
		{
			if (m_Instanced)
				return;
			m_Instanced = true;
			for (int i = 0; i < m_SharedMaterials.Length; i++)
				m_SharedMaterials[i] = m_SharedMaterials[i] != null ? new Material(m_SharedMaterials[i]) : new Material();
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public bool useWorldSpace { get; set; }
		public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public Color startColor { get; set; }
		public Color endColor { get; set; }

		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public class Camera : Behaviour
	{
		public Camera()
		{
			fieldOfView = 60f;
			nearClipPlane = 0.3f;
			farClipPlane = 1000f;
			orthographicSize = 5f;
			cullingMask = -1;
			rect = new Rect(0f, 0f, 1f, 1f);
		}

		// the first enabled camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (Component c in World.EnumerateActiveComponents(typeof(Camera)))
				{
					Camera cam = (Camera)c;
					if (cam.enabled && cam.CompareTag("MainCamera"))
						return cam;
				}
				return null;
			}
		}

		/// <summary>
		/// Unity's current is the camera rendering at that moment and null outside rendering; here
		/// it is always main.
		/// </summary>
		public static Camera current { get { return main; } }

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Component c in World.EnumerateActiveComponents(typeof(Camera)))
					if (((Camera)c).enabled)
						list.Add((Camera)c);
				return list.ToArray();
			}
		}

		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public float depth { get; set; }
		public int cullingMask { get; set; }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; }
		/// <summary>
		/// The setter ignores its value, so aspect always follows Screen; Unity lets scripts
		/// override it.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		// A simple view: the camera looks along its forward axis and the visible area at distance z is
		// 2*halfHeight(z) high; no perspective skew beyond that.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : Mathf.Max(0.0001f, distance) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.TransformPoint(local);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 origin = transform.position;
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(origin, far - origin);
		}

		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }

		public void Render() { }
	}
}
