// Stand-in for the Unity 4 engine: the built-in components reached through the Unity 4 shortcuts
// (.renderer, .collider, .camera, .audio), as plain data.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Material;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

		/// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (m_Material != null && !ReferenceEquals(m_Material.m_Owner, this))
				{
					m_Material = new Material(m_Material) { m_Owner = this };
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		/// <summary>As in Unity, the first read gives this filter its own copy of the shared mesh (or a new one).</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null || !ReferenceEquals(m_Mesh.m_Owner, this))
				{
					m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Copy();
					m_Mesh.m_Owner = this;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
	}
}
