/*
 * Keeps every BackgroundEffect found under this object and turns on one of them at a time. The
 * Scene value is used directly as an index into the child array. LoadAll must finish, and its
 * callback has usually called SetScenes, before SetScene, CycleScene or NextScene are used. LOD
 * drives the derived budget and precision values. Each frame, Update removes the two background
 * layers from any other camera's culling mask.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;

namespace BackgroundEffect
{
	[AddComponentMenu("BackgroundEffect/Manager")]
	public class Manager : Singleton<Manager>
	{		
		public enum LevelOfDetail
		{
			None = -1,
			MobileLow = 1,
			MobileNormal = 2,
			MobileHigh = 3,
			Standalone = 4
		}
		/// <summary>
		/// Each value is used as an index into the children found in Awake, so the order here must
		/// match the hierarchy order. Last marks the wrap point for CycleScene.
		/// </summary>
		public enum Scene
		{
			None = -1,
			RedCubes,
			Hexagons,
			Octagons,
			Rectangles,
			Donuts,
			FilledOctagons,
			RedWhiteCubes,
			OrbitCubes,
			Waves,
			Caution,
			Lines,
			Octahedrons,
			VolumeCircle,
			MovingOctahedrons,
			OrthoCircle,
			PinkDonuts,
			Spheres,
			Tunnel,
			Nebula,
			Bright,
			Cubes,
			CautionLowQuality,
			Last,
		}
        public delegate void OnLoad();

		public Camera blurCamera;
		public Camera mainCamera;

		private LevelOfDetail lod = LevelOfDetail.None;
		private Scene selection = Scene.None;
		private BackgroundEffect selectionBackgroundEffect;

		private Scene[] scenes;
		private BackgroundEffect[] BackgroundEffects;

		public static LevelOfDetail LOD { get { return Singleton<Manager>.Instance.lod; } set { Singleton<Manager>.Instance.lod = value; } }
		/// <summary>
		/// A quartic in the LOD value, halved with integer arithmetic. MobileLow (1) gives 60000/2
		/// = 30000, MobileNormal (2) gives 90000, MobileHigh (3) gives 300000 and Standalone (4)
		/// gives 1050000.
		/// </summary>
		public static int PolygonsBudget { get { var KoeffLODPolygonsGrow = (int)LOD; return (int)(23500 * KoeffLODPolygonsGrow * KoeffLODPolygonsGrow * KoeffLODPolygonsGrow * KoeffLODPolygonsGrow - 105000 * KoeffLODPolygonsGrow * KoeffLODPolygonsGrow * KoeffLODPolygonsGrow + 192500 * KoeffLODPolygonsGrow * KoeffLODPolygonsGrow - 75000 * KoeffLODPolygonsGrow + 24000) / 2;} }
        /// <summary>
        /// This is 2 raised to the LOD value, for example 4 points per meter at MobileNormal.
        /// </summary>
        public static float PointsPerMeter { get { return Mathf.Pow(2, (int)LOD); } }
		/// <summary>
		/// LOD squared over 12, clamped to the range 0 to 1. MobileHigh gives 9/12 = 0.75, and
		/// Standalone gives 16/12, which clamps to 1.
		/// </summary>
		public static float PrecisionLerp { get { return Mathf.Clamp01((int)LOD * (int)LOD / 12.0f); } }
		/// <summary>
		/// Height is the main camera's distance from the world origin. Width is that distance times
		/// the aspect ratio times 1.5.
		/// </summary>
		public static Vector2 CameraArea { get { var magnitude = self.mainCamera.transform.position.magnitude; return new Vector2(magnitude * self.mainCamera.aspect * 1.5f, magnitude); } }
		/// <summary>
		/// Layers 30 and 31 hold background geometry and are kept out of other cameras by Update.
		/// </summary>
		public static int BlurLayer { get { return 30; } }
		public static int MainLayer { get { return 31; } }

		public static Scene Selection { get { return self.selection; } }
		public static BackgroundEffect SelectionScene { get { return self.selectionBackgroundEffect; } }
		[Obsolete("Use SelectionScene (this method will be removed in the future builds)")]
		public static BackgroundEffect CurrentScene { get { return self.selectionBackgroundEffect; } }

		/// <summary>
		/// Runs on the singleton's coroutine host, so onLoad fires frames later, not before this
		/// call returns.
		/// </summary>
		public static void LoadAll(OnLoad onLoad)
		{
			self.StartCoroutine(self.LoadAsyncAll(onLoad));
		}

		/// <summary>
		/// Each effect restores its material colors and destroys the meshes and controllers it
		/// created.
		/// </summary>
		public static void UnloadAll()
		{
			for (int i = 0; i < self.BackgroundEffects.Length; ++i)
			{
				self.BackgroundEffects[i].Unload();
			}
		}

		[Obsolete("Use SetScene by enum (this method will be removed in the future builds)")]
		public static void SetScene(string name)
		{
			if (self.selectionBackgroundEffect != null)
			{
				self.selectionBackgroundEffect.Enabled = false;
				self.selectionBackgroundEffect = null;
				self.selection = Scene.None;
			}

			for (int i = 0; i < self.BackgroundEffects.Length; ++i)
			{
				// There is no break, so if several children share a name, the last match becomes
				// the selection.
				if (self.BackgroundEffects[i].name == name)
				{
					self.BackgroundEffects[i].Enabled = true;
					self.selectionBackgroundEffect = self.BackgroundEffects[i];
					self.selection = (Scene)i;
				}
			}
		}

		/// <summary>
		/// The current scene is disabled first. If selection is None or beyond the child count, no
		/// index matches and no scene stays enabled.
		/// </summary>
		public static void SetScene(Scene selection)
		{
			if (self.selectionBackgroundEffect != null)
			{
				self.selection = Scene.None;
				self.selectionBackgroundEffect.Enabled = false;
				self.selectionBackgroundEffect = null;
			}

			for (int i = 0; i < self.BackgroundEffects.Length; ++i)
			{
				if (i == (int)selection)
				{
					self.selection = selection;
					self.selectionBackgroundEffect = self.BackgroundEffects[i];
					self.selectionBackgroundEffect.Enabled = true;

					// The budget check only logs a message; the scene stays enabled either way.
					if (self.selectionBackgroundEffect.Budget > Manager.PolygonsBudget)
					{
						Debug.Log("Budget for " + selection + " run out of setted capacity (" + self.selectionBackgroundEffect.Budget + "/" + Manager.PolygonsBudget + "), try to lower LOD level.");
					}
				}
			}
		}

		/// <summary>
		/// Sets the pool that NextScene draws from. Passing null fills it with every index from 0
		/// up to the child count minus 1.
		/// </summary>
		public static void SetScenes(Scene[] scenes = null)
		{
			if (scenes == null)
			{
				scenes = new Scene[self.BackgroundEffects.Length];

				for (int i = 0; i < scenes.Length; ++i)
				{
					scenes[i] = (Scene)i;
				}
			}

			self.scenes = scenes;
		}

		public static void NextScene()
		{
			// Draws until it finds a scene other than the current one. If the pool holds only the
			// current scene, the loop gives up after 1000 draws and nothing changes.
			int retryCount = 1000;
			while(retryCount-- > 0)
			{
				var randomId = self.scenes[(int)(UnityEngine.Random.value * self.scenes.Length)];
				if(randomId != self.selection)
				{
					Manager.SetScene(randomId);
					break;
				}
			}
		}

		/// <summary>
		/// Steps forward through the enum. For example, CautionLowQuality plus 1 is Last, which
		/// wraps to RedCubes, and None plus 1 is RedCubes directly.
		/// </summary>
		public static void CycleScene()
		{
			++self.selection;
			if (self.selection == Scene.Last) self.selection = Scene.RedCubes;
			SetScene(self.selection);
		}

		/// <summary>
		/// Stepping back from RedCubes reaches None, which wraps around to CautionLowQuality.
		/// </summary>
		public static void BackCycleScene()
		{
			--self.selection;
			if (self.selection == Scene.None) self.selection = Scene.CautionLowQuality;
			SetScene(self.selection);
		}

		/// <summary>
		/// Effects load one after another, because each inner coroutine is awaited. The loop then
		/// waits five end-of-frame points before calling onLoad.
		/// </summary>
		public IEnumerator LoadAsyncAll(OnLoad onLoad = null)
		{
			for (int i = 0; i < BackgroundEffects.Length; ++i)
			{
				yield return StartCoroutine(BackgroundEffects[i].LoadAsync());
			}

			for (int i = 0; i < 5; ++i)
			{
				yield return new WaitForEndOfFrame();
			}

			if (onLoad != null)
			{
				onLoad();
			}
		}

		void Awake()
		{
			// Passing true includes inactive children, so effects that start disabled are still
			// registered.
			BackgroundEffects = GetComponentsInChildren<BackgroundEffect>(true);
		}

		void Update()
		{
			var cameras = Camera.allCameras;
			for (int i = 0; i < cameras.Length; ++i)
			{
				if (cameras[i] == blurCamera) continue;
				if (cameras[i] == mainCamera) continue;
				// A mask of -1 (Everything) becomes everything except layers 30 and 31. Other
				// masks lose both bits only when the main layer bit is set.
				if (cameras[i].cullingMask == -1) cameras[i].cullingMask = ~((1 << MainLayer) | (1 << BlurLayer));
				else if ((cameras[i].cullingMask & (1 << MainLayer)) != 0) cameras[i].cullingMask &= ~((1 << (MainLayer & 31)) | (1 << (BlurLayer & 31)));
			}
		}
	}
}
