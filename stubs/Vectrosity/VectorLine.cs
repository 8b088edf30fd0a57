// Stand-in for the Vectrosity plug-in: a 3D line as plain data (its points, the segment colours and
// the drawn range) on a GameObject of its own; nothing is drawn.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous
	}

	public enum Joins
	{
		Fill,
		Weld,
		None
	}

	public class VectorLine
	{
		Color[] m_Colors;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
		{
			this.name = name;
			points3 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			vectorObject = new GameObject(name);
			m_Colors = new Color[SegmentCount];
			SetColor(color);
		}

		public string name { get; set; }
		public Vector3[] points3 { get; set; }
		public Material material { get; set; }
		public float lineWidth { get; set; }
		public LineType lineType { get; private set; }
		public Joins joins { get; set; } = Joins.None;
		public float textureScale { get; set; }
		public bool smoothColor { get; set; }
		public int drawStart { get; set; }
		public int drawEnd { get; set; }
		public GameObject vectorObject { get; private set; }

		int SegmentCount
		{
			get
			{
				int n = points3 == null ? 0 : points3.Length;
				return lineType == LineType.Continuous ? Mathf.Max(n - 1, 0) : n / 2;
			}
		}

		public static Camera camera3D { get; private set; }

		public static void SetCamera3D(Camera camera) { camera3D = camera; }

		public void SetColor(Color color)
		{
			for (int i = 0; i < m_Colors.Length; i++)
			{
				m_Colors[i] = color;
			}
		}

		public void SetColor(Color color, int index)
		{
			if (index >= 0 && index < m_Colors.Length)
			{
				m_Colors[index] = color;
			}
		}

		/// <summary>Nothing is drawn; the segment colours follow the number of points.</summary>
		public void Draw3D()
		{
			if (m_Colors.Length != SegmentCount)
			{
				System.Array.Resize(ref m_Colors, SegmentCount);
			}
		}

		public static void Destroy(ref VectorLine line)
		{
			if (line != null)
			{
				Object.Destroy(line.vectorObject);
				line = null;
			}
		}
	}
}
