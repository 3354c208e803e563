// Stand-in for UnityEngine's rendering types: Renderer and its kinds, MeshFilter, Mesh, TextMesh,
// Material, Shader, Texture, Sprite, Font, ParticleSystem. Data holders: nothing is drawn. A
// renderer's bounds are its mesh's box (a unit cube when it has no mesh) placed by its transform;
// a material slot with nothing in it holds a blank material.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[1];
		int m_SortingLayerID;
		string m_SortingLayerName = "Default";
		int m_SortingOrder;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = gameObject.GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				Bounds local = mesh != null && mesh.vertexCount > 0 ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return WorldSpace.Box(transform, local);
			}
		}

		/// <summary>
		/// Here material and sharedMaterial are the same slot object and no copy is made, so a
		/// change shows on every renderer sharing it; in Unity, reading material gives this
		/// renderer its own copy.
		/// </summary>
		public Material material
		{
			get { return Slots()[0]; }
			set
			{
				Material[] slots = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
				slots[0] = value;
				m_Materials = slots;
			}
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		public Material[] materials
		{
			get { return (Material[])Slots().Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material[] sharedMaterials
		{
			get { return materials; }
			set { materials = value; }
		}

		/// <summary>
		/// The layer id and name are kept apart and neither follows the other when set, unlike
		/// Unity, where both name one layer.
		/// </summary>
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		// The slots with blanks in the empty ones. The array is replaced, never changed in place, so
		// copies of this renderer that share it are not affected.
		Material[] Slots()
		{
			if (m_Materials.Length > 0 && Array.IndexOf(m_Materials, null) < 0)
				return m_Materials;
			Material[] slots = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
			for (int i = 0; i < slots.Length; i++)
				if (slots[i] == null)
					slots[i] = new Material((Shader)null);
			m_Materials = slots;
			return slots;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		float m_Time = 5F;

		public float time { get { return m_Time; } set { m_Time = value; } }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		/// <summary>
		/// mesh gives the shared mesh itself, with no copy, where Unity's mesh getter makes this
		/// filter its own copy.
		/// </summary>
		public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	// Arrays go in and come out as copies. Setting the vertices sets the bounds around them.
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		public Mesh()
		{
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			// No index is checked against the vertices here; Unity refuses a triangle array with
			// an index past the vertex count and logs an error.
			set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; }
		}

		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				lo = Vector3.Min(lo, v);
				hi = Vector3.Max(hi, v);
			}
			m_Bounds = new Bounds((lo + hi) * 0.5F, hi - lo);
		}

		// Each vertex normal is the normalized sum of its triangles' face normals (clockwise front faces).
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				sums[a] += face;
				sums[b] += face;
				sums[c] += face;
			}
			for (int i = 0; i < sums.Length; i++)
				sums[i] = sums[i].normalized;
			m_Normals = sums;
		}
	}

	public sealed class TextMesh : Component
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		internal Shader()
		{
		}

		// The shader of that name; the same object each time it is asked for.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}

		public static void WarmupAllShaders()
		{
		}
	}

	// Properties by name: color is "_Color", mainTexture is "_MainTex".
	public class Material : Object
	{
		Shader m_Shader;
		int m_RenderQueue = 2000;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			name = source.name;
		}

		internal Material() : this((Shader)null)
		{
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		// A color never set is white.
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		public float GetFloat(string propertyName)
		{
			float f;
			return m_Floats.TryGetValue(propertyName, out f) ? f : 0F;
		}

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
	}

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;
		TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
		FilterMode m_FilterMode = FilterMode.Bilinear;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
	}

	public class Sprite : Object
	{
		internal Texture2D m_Texture;
		internal Rect m_Rect;

		internal Sprite()
		{
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
	}

	public sealed class Font : Object
	{
		public Font()
		{
		}
	}

	// Remembers what it was told: playing, emission, start color. No particles exist.
	public sealed class ParticleSystem : Component
	{
		bool m_IsPlaying;
		bool m_EnableEmission = true;
		Color m_StartColor = Color.white;

		public bool isPlaying { get { return m_IsPlaying; } }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

		public void Play() { m_IsPlaying = true; }
		/// <summary>
		/// withChildren is ignored; in Unity, true also plays the child systems.
		/// </summary>
		public void Play(bool withChildren) { m_IsPlaying = true; }
		public void Stop() { m_IsPlaying = false; }
		public void Emit(int count) { }

		/// <summary>
		/// Empty here, so isPlaying stays as it was, while Unity's Simulate advances the system and
		/// leaves it paused.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
		}
	}
}
