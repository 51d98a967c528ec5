// Stand-in for the Unity engine (UnityEngine): rendering and lighting types. Nothing is drawn:
// they keep what is set.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public enum FogMode
	{
		Linear = 1,
		ExponentialSquared = 3,
	}

	public enum ColorSpace
	{
	}

	public enum LightmapsMode
	{
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader here, made on first request and kept for later calls under that
		/// name. Unity's Shader.Find gives null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public Shader shader;
		public Color color = Color.white;

		// For a material that a view's JSON describes.
		Material() : this(Shader.Find("Diffuse"))
		{
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
		}

		internal Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>
		/// Only names set through SetFloat, SetVector or SetTexture (or copied from a source
		/// material) count here. Unity instead asks whether the material's shader declares the
		/// property.
		/// </summary>
		public bool HasProperty(string propertyName)
		{
			return m_Properties.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value)
		{
			m_Properties[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			m_Properties[propertyName] = vector;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_Properties[propertyName] = texture;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		internal Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public void SetPixels(Color[] colors)
		{
			m_Pixels = (Color[])colors.Clone();
		}

		// Reads the screen, which is never drawn: the pixels read are black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height)
						m_Pixels[(destY + y) * width + destX + x] = Color.black;
		}

		/// <summary>
		/// Empty in this stub, while Unity uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply()
		{
		}

		// No image encoder: the data is empty.
		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}
	}

	public class Font : Object
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// The getter gives the shared mesh itself, where Unity makes and returns the filter's own
		/// copy of it on first access.
		/// </summary>
		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material m_Material;

		public bool enabled = true;
		public bool receiveShadows = true;
		public int sortingOrder;
		public Material sharedMaterial;

		// Unity gives each renderer its own copy of the shared material on first access.
		public Material material
		{
			get
			{
				if ((object)m_Material == null)
					sharedMaterial = m_Material = (object)sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Diffuse"));
				return m_Material;
			}
			set { sharedMaterial = m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		// Nothing is skinned: the mesh is left as it is.
		public void BakeMesh(Mesh mesh)
		{
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float m_Aspect = -1f;

		// Width over height of the screen unless set.
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in EngineLoop.FindComponents<Camera>())
					if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float shadowStrength = 1f;
		public LightShadows shadows;
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft,
	}

	public class Projector : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspectRatio = 1f;
		public float orthographicSize = 10f;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = Color.gray;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float haloStrength;
		public static float flareStrength;
		public static float flareFadeSpeed;
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public sealed class LightProbes : Object
	{
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode;
		public static ColorSpace bakedColorSpace;
		public static LightProbes lightProbes;
	}
}
