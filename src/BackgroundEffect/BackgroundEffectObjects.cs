/*
 * Extends a background scene with groups of objects. Subclasses supply the groups through Objects
 * and the timing curve through Curve. InitializeObjects gives each group a new child on the blur
 * or main layer and lets it add its meshes. After that, each LateUpdate passes the curve and the
 * BPM-scaled time to every initialized group.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BackgroundEffect
{
	[AddComponentMenu("BackgroundEffect/Scenes/BackgroundEffectObjects")]
	public class BackgroundEffectObjects : BackgroundEffect
	{
		virtual protected AnimationCurve Curve { get { return null; } }
		virtual protected ObjectList[] Objects { get { return null; } }

		[System.Serializable]
		public class ObjectList
		{
			public bool blur;

			protected Transform transform;
			protected List<MeshController> meshControllers = new List<MeshController>();
			protected List<Vector3> positions = new List<Vector3>();
			protected List<Vector3> rotations = new List<Vector3>();
			protected List<float> phase = new List<float>();

			[Header("Transform")]
			public string name = "Unknown";
			public Vector3 position = Vector3.zero;
			public Vector3 eulerAngles = Vector3.zero;
			public Vector3 scale = Vector3.one;

			/// <summary>
			/// Uses the UnityEngine.Object bool conversion, so this is true only once Initialize
			/// has received a transform that still exists.
			/// </summary>
			public bool Initialized { get { return transform; } }

			public void Initialize(Transform transform)
			{
				this.transform = transform;
				transform.position = position;
				transform.eulerAngles = eulerAngles;
				transform.localScale = scale;
			}

			/// <summary>
			/// Both are empty hooks for subclasses to fill with geometry and animation.
			/// </summary>
			virtual public void Add(BackgroundEffect scene, Vector2 area, float size, Mesh mesh, Material material) { }
			virtual public void Update(AnimationCurve curve, float time) { }
		}

		override protected void LateUpdate()
		{
			base.LateUpdate();

			var list = Objects;
			if (list == null) return;

			for (int i = 0; i < list.Length; ++i)
			{
				// Groups that have not yet been through InitializeObjects are skipped.
				if (!list[i].Initialized) continue;

				list[i].Update(Curve, Time);
			}
		}

		protected void InitializeObjects(ObjectList[] list, Vector2 area, float size, Mesh mesh, Material material)
		{
			for (int i = 0; i < list.Length; ++i)
			{
				list[i].Initialize(Utility.CreateEmpty("ObjectList " + i, transform, list[i].blur ? Manager.BlurLayer : Manager.MainLayer).transform);
				list[i].Add(this, area, size, mesh, material);
			}
		}
	}
}
