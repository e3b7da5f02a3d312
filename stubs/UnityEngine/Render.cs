// Stand-in for Unity 4's rendering side: renderers, materials, textures, meshes, cameras, fonts, text assets and the
// immediate-mode GUI. Nothing is drawn: each keeps the values it is given; GUI labels and textures are recorded for the Player.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// This stub always returns a new Shader carrying the requested name, while Unity's
		/// Shader.Find returns null when no shader of that name exists.
		/// </summary>
		internal static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		private Color[] pixels;

		internal Texture2D() { }
		public Texture2D(int width, int height) { pixels = new Color[width * height]; }

		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		/// <summary>
		/// This stub's Apply does nothing. In Unity, Apply uploads the pixels set since the last
		/// call to the graphics card, and the texture shows them only after that.
		/// </summary>
		public void Apply() { }
	}

	public class Font : Object { }

	public class TextAsset : Object
	{
		private string content;

		internal TextAsset() { content = string.Empty; }
		internal TextAsset(string name, string text) { this.name = name; content = text; }

		public string text { get { return content; } }
	}

	public class Material : Object
	{
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;

		internal Material() { shader = Shader.Find("Diffuse"); }
		public Material(Shader shader) { this.shader = shader; }
		internal Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }

		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0); }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void CopyPropertiesFromMaterial(Material mat)
		{
			colors = new Dictionary<string, Color>(mat.colors);
			mainTexture = mat.mainTexture;
			mainTextureOffset = mat.mainTextureOffset;
			mainTextureScale = mat.mainTextureScale;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
		/// <summary>
		/// This stub's RecalculateBounds does nothing. Unity's version recomputes the mesh bounds
		/// from its vertices, and culling and bounds queries depend on it.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		private Mesh m;

		public Mesh mesh { get { if (m == null) m = new Mesh(); return m; } set { m = value; } }
	}

	public class Renderer : Component
	{
		private bool isEnabled = true;
		private Material shared;
		private bool instanced;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public Material sharedMaterial
		{
			get { if (shared == null) shared = new Material(); return shared; }
			set { shared = value; instanced = false; }
		}

		// the first use makes the renderer's own copy of its material, as in Unity
		public Material material
		{
			get
			{
				if (!instanced) { shared = new Material(sharedMaterial); instanced = true; }
				return shared;
			}
			set { shared = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		internal float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		internal float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		internal float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		// x, y in 0..1 across the camera's view, z the distance in front of it
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformDirection(position - transform.position);
			if (orthographic)
				return new Vector3(0.5f + 0.5f * p.x / (orthographicSize * aspect), 0.5f + 0.5f * p.y / orthographicSize, p.z);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Mathf.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
			return new Vector3(0.5f + 0.5f * p.x / (z * t * aspect), 0.5f + 0.5f * p.y / (z * t), p.z);
		}
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;

		public GUIStyle() { }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		// what OnGUI drew this frame, for the Player
		internal static readonly List<string> items = new List<string>();

		public static void Label(Rect position, string text, GUIStyle style) { items.Add("Label: " + text); }
		public static void DrawTexture(Rect position, Texture image) { items.Add("DrawTexture: " + (image == null ? "null" : image.name)); }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.items.Add("Label: " + text); }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}
