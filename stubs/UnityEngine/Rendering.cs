// Stand-in for the Unity engine (UnityEngine namespace, Unity 4 API shape): meshes, materials,
// textures, fonts, text meshes and cameras. Nothing is drawn: each keeps what is set on it, and
// Host.Dump prints what would be on screen from it. A texture made from file bytes takes its size from
// the PNG or JPEG header; bytes that are no image give Unity's 8x8 error texture.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
		public Color[] colors { get; set; }

		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void Optimize() { }

		// Width, height and depth of the box around the vertices.
		internal Vector3 Size()
		{
			if (vertices == null || vertices.Length == 0) return Vector3.zero;
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) {
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			return Vector3.Sub(max, min);
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		private bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public Material sharedMaterial { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
			mainTextureScale = Vector2.one;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		private Color[] m_pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			m_pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = color;
		}

		public void Apply() { }

		internal static bool IsImage(byte[] data)
		{
			return Size(data, 0) > 0;
		}

		// The texture for image file bytes, sized from the header.
		internal static Texture2D FromBytes(byte[] data, string name)
		{
			int w = Size(data, 0), h = Size(data, 1);
			Texture2D tex = w > 0 && h > 0 ? new Texture2D(w, h, TextureFormat.RGBA32, false) : new Texture2D(8, 8, TextureFormat.RGBA32, false);
			tex.name = name;
			return tex;
		}

		// Width (which 0) or height (which 1) from a PNG IHDR or a JPEG start-of-frame; 0 if neither.
		private static int Size(byte[] d, int which)
		{
			if (d == null) return 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') {
				int at = which == 0 ? 16 : 20;
				return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8) {
				int i = 2;
				while (i + 9 < d.Length && d[i] == 0xFF) {
					int marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						return which == 0 ? (d[i + 7] << 8) | d[i + 8] : (d[i + 5] << 8) | d[i + 6];
					}
					i += 2 + len;
				}
			}
			return 0;
		}
	}

	public class Font : Object
	{
		public Material material { get; set; }

		// A font from a file: its glyph texture is not built, a plain one stands for it.
		internal static Font FromFile(string name)
		{
			Font font = new Font();
			font.name = name;
			font.material = new Material(Shader.Find("Font Material"));
			font.material.mainTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false);
			font.material.mainTexture.name = name;
			return font;
		}
	}

	public class TextMesh : Component
	{
		private string m_text = string.Empty;

		public string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
		public Font font { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public float characterSize { get; set; }
		public float lineSpacing { get; set; }
	}

	public class Camera : Behaviour
	{
		private static Camera m_main;

		// The scene's main camera, made with its GameObject on first use.
		public static Camera main
		{
			get {
				if (m_main == null || m_main.m_destroyed) {
					m_main = (Camera)new GameObject("Main Camera").AddComponent(typeof(Camera));
				}
				return m_main;
			}
		}

		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public enum CameraClearFlags
	{
		Depth = 3,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
	}

	public enum TextureWrapMode
	{
		Clamp = 1,
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
	}

	// The game casts its own anchor numbers to these, so all nine are here in Unity's order.
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight,
	}

	public enum TextAlignment
	{
		Left, Center, Right,
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
	}
}
