/*
 * Base component for one background scene. LoadAsync records each material's starting color. The
 * Color setter then tints from those stored values, and cleanup restores them. Enabled shows or
 * hides the object and switches the matching post effects the opposite way. Meshes and controllers
 * made through the Create methods are tracked and destroyed by Unload or OnDestroy, and a clock
 * advances by frame time scaled by BPM.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BackgroundEffect
{
	[AddComponentMenu("BackgroundEffect/BackgroundEffect")]
	public class BackgroundEffect : MonoBehaviour
	{
		public Material[] materials;

		[Header("Base")]
		public Color defaultColor = Color.white;
		private List<Mesh> meshes = new List<Mesh>();
		private List<MeshController> meshControllers = new List<MeshController>();
		private bool enable;
		private float bpm = 1;

		private float time;
		private int budget;
		/// <summary>
		/// Indexed in parallel with materials by the Color setter and OnDestroy, so LoadAsync has
		/// to run before either of them.
		/// </summary>
		private Color[] cachedColors;

		[Header("Effects")]
		public bool blur;
		public bool lightblur;
		public bool bloom;
		public bool lightbloom;
		public bool motionblur;
		public bool sunshafts;

		/// <summary>
		/// Acts only on a real change. Turning the effect on re-applies defaultColor. Each post
		/// effect whose flag is set here is switched off while this scene is on and back on when it
		/// is off; post effects without a flag are left alone.
		/// </summary>
		virtual public bool Enabled
		{
			get { return enable; }
			set
			{
				if (enable != value)
				{
					enable = value;
					gameObject.SetActive(enable);

					if (enable)
					{
						Color = defaultColor;
					}

					bool value_off = !enable;

					if (blur) PostEffects.Blur = value_off;
					if (lightblur) PostEffects.LightBlur = value_off;
					if (bloom) PostEffects.Bloom = value_off;
					if (lightbloom) PostEffects.LightBloom = value_off;
					if (motionblur) PostEffects.MotionBlur = value_off;
					if (sunshafts) PostEffects.SunShafts = value_off;
				}
			}
		}

		virtual public Color Color
		{
			get { return defaultColor; }
			set
			{
				defaultColor = value;
				for (int i = 0; i < materials.Length; ++i)
				{
					if (materials[i].HasProperty("_TintColor"))
					{
						// The new alpha is multiplied by the stored alpha. For example, value.a 1
						// with a stored 0.5 gives 0.5, so each material keeps its own
						// transparency.
						materials[i].SetColor("_TintColor", new Color(value.r, value.g, value.b, value.a * cachedColors[i].a));
					}
					else
					{
						materials[i].color = new Color(value.r, value.g, value.b, value.a * cachedColors[i].a);
					}
				}
			}
		}

		virtual public float BPM { get { return bpm; } set { bpm = value; } }
		/// <summary>
		/// Sum of triangle index counts from CreateMeshController; Manager.SetScene compares it to
		/// PolygonsBudget.
		/// </summary>
		public int Budget { get { return budget; } }

		protected float Time { get { return time; } }
		/// <summary>
		/// A BPM of 0 freezes Time and anything driven by it.
		/// </summary>
		protected float DeltaTime { get { return UnityEngine.Time.deltaTime * BPM; } }

		virtual public IEnumerator LoadAsync()
		{
			cachedColors = new Color[materials.Length];

			for (int i = 0; i < materials.Length; ++i)
			{
				if (materials[i].HasProperty("_TintColor"))
				{
					cachedColors[i] = materials[i].GetColor("_TintColor");
				}
				else
				{
					cachedColors[i] = materials[i].color;
				}
			}

			yield return null;
		}

		public void Unload()
		{
			// Runs the same cleanup as destruction but leaves the component in place.
			OnDestroy();
		}

		/// <summary>
		/// Create fully managable mesh.
		/// All created meshes will be destroyed when 
		/// component destroyed. Use this method for giving
		/// control under meshes for the system.
		/// </summary>
		public Mesh CreateMesh()
		{
			var r = new Mesh();
			meshes.Add(r);
			return r;
		}

		/// <summary>
		/// Create fully managable mesh with model.
		/// All created meshes will be destroyed when 
		/// component destroyed.
		/// </summary>
		public MeshController CreateMeshController(Mesh mesh, Material material, Transform parent = null)
		{
			// This adds the index count, which is three per triangle, so a 12-triangle mesh adds
			// 36.
			budget += mesh.triangles.Length;

			// The new object takes the parent's layer when a parent is given, otherwise this
			// object's layer.
			var gameObject = Utility.CreateEmpty(mesh.name, parent, parent != null ? parent.gameObject.layer : this.gameObject.layer);
			var r = gameObject.AddComponent<MeshController>();
			r.Initialize(mesh, material);
			meshControllers.Add(r);
			return r;
		}

		virtual protected void OnDestroy()
		{
			for (int i = 0; i < materials.Length; ++i)
			{
				if (materials[i].HasProperty("_TintColor"))
				{
					materials[i].SetColor("_TintColor", cachedColors[i]);
				}
				else
				{
					materials[i].color = cachedColors[i];
				}
			}

			for (int i = 0; i < meshControllers.Count; ++i)
			{
				// Each controller is released before its component is destroyed.
				meshControllers[i].Release();
				GameObject.DestroyImmediate(meshControllers[i]);
				meshControllers[i] = null;
			}

			meshControllers.Clear();

			for (int i = 0; i < meshes.Count; ++i)
			{
				GameObject.DestroyImmediate(meshes[i]);
				meshes[i] = null;
			}

			meshes.Clear();
		}

		virtual protected void LateUpdate()
		{
			time += DeltaTime;
		}
	}
}
