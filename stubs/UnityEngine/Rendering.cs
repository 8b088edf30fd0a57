// Stand-in for the Unity 4 engine: meshes, materials, shaders, sprites and cameras as plain data.
// Nothing is drawn; the camera projects points as a perspective or orthographic camera would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv1 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		internal MeshFilter m_Owner;

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
		public Vector2[] uv1 { get { return (Vector2[])m_Uv1.Clone(); } set { m_Uv1 = Copy(value); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
		public Color32[] colors32 { get { return m_Colors.Select(c => (Color32)c).ToArray(); } set { m_Colors = value == null ? new Color[0] : value.Select(c => (Color)c).ToArray(); } }
		/// <summary>
		/// No check here that indices stay below the vertex count, unlike Unity, which rejects
		/// out-of-range triangles.
		/// </summary>
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = Copy(value); } }
		public Bounds bounds { get; set; }

		static T[] Copy<T>(T[] values) { return values == null ? new T[0] : (T[])values.Clone(); }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_Uv = new Vector2[0];
			m_Uv1 = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) / 2f, max - min);
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which reorders the mesh data for rendering.
		/// </summary>
		public void Optimize() { }

		internal Mesh Copy()
		{
			return new Mesh
			{
				name = name, m_Vertices = m_Vertices, m_Normals = m_Normals, m_Tangents = m_Tangents, m_Uv = m_Uv, m_Uv1 = m_Uv1,
				m_Colors = m_Colors, m_Triangles = m_Triangles, bounds = bounds
			};
		}
	}

	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader, even for an unknown name, unlike Unity, which returns null
		/// then.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>A material holds its shader and the named colour, texture and offset properties set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		internal Renderer m_Owner;

		public Material(Shader shader)
		{
			this.shader = shader;
			m_Colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			return m_Colors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName) || propertyName == "_MainTex";
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public Color GetColor(string propertyName) { return m_Colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0); }
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return m_Textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return m_Offsets.TryGetValue(propertyName, out Vector2 o) ? o : Vector2.zero; }
	}

	public sealed class Sprite : Object
	{
	}

	/// <summary>
	/// A camera at its transform, looking along its forward axis, with Unity's screen convention
	/// (pixels, origin bottom left, z the distance in front of the camera).
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}

		public static Camera[] allCameras
		{
			get { return FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x, y;
			if (orthographic)
			{
				x = local.x / (orthographicSize * aspect);
				y = local.y / orthographicSize;
			}
			else
			{
				float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
				float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
				x = local.x * f / (aspect * z);
				y = local.y * f / z;
			}
			return new Vector3((x + 1f) / 2f * pixelWidth, (y + 1f) / 2f * pixelHeight, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = position.x / pixelWidth * 2f - 1f;
			float y = position.y / pixelHeight * 2f - 1f;
			Vector3 local;
			if (orthographic)
			{
				local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, position.z);
			}
			else
			{
				float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
				local = new Vector3(x * aspect * position.z / f, y * position.z / f, position.z);
			}
			return transform.position + transform.rotation * local;
		}
	}
}
