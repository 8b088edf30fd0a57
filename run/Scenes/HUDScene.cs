// Scene "HUD": the gameplay presentation. A camera tagged MainCamera on the touch layer, the gameplay
// camera, the playspace with its combo label (hidden in the tutorial), the background effects with their
// styles and cameras, and the prefab assets the game instantiates (the note skins with their tap, path node,
// position indicator and effect prefabs). A prefab asset is an object outside the scene: here it sits
// under an inactive holder, so it never runs, and its clones come out as active as the prefab itself is.
// GameplayMgr and BackgroundEffectMgr (scene SubSystems) hold references into this scene: they are set
// as it loads.
using BackgroundEffect;
using TouchScript.Layers;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		/// <summary>The layer TouchScript's camera layer takes touches on (InputMgr masks the main camera's layer to it).</summary>
		public const int TouchLayer = 9;

		static void BuildHUD()
		{
			Transform root = Obj("HUD").transform;

			GameObject main = Obj("Main Camera", root);
			main.tag = "MainCamera";
			main.layer = TouchLayer;
			Add<Camera>(main, c => Orthographic(c, 0f));
			Add<CameraLayer>(main);

			GameObject gameplayCamera = Obj("Gameplay Camera", root);
			gameplayCamera.layer = TouchLayer;
			Add<Camera>(gameplayCamera, c => Orthographic(c, 1f));
			Add<GameplayCamera>(gameplayCamera);

			GameObject playspaceObject = Obj("Playspace", root);
			playspaceObject.layer = TouchLayer;
			Playspace playspace = Add<Playspace>(playspaceObject, p =>
			{
				p.AutoPlay = false;
				p.TutorialPlay = false;
				p.PerfectWindowTime = 0.1f;
				p.GoodHitWindowTime = 0.2f;
				p.EarlyLateHitWindowTime = 0.6f;
				p.HoldGraceWindowTime = 0.15f;
				p.HalfWidth = 8f;
				p.HalfHeight = 4.5f;
				p.LimitNotes = 5;
			});
			GameObject comboObject = Obj("ComboIndicator", playspace.transform);
			UILabel comboLabel = Add<UILabel>(comboObject);
			playspace.ComboIndicator = Add<ComboIndicator>(comboObject, c =>
			{
				c.label = comboLabel;
				c.TopBounds = playspace.HalfHeight;
				c.BottomBounds = -playspace.HalfHeight;
				c.SideBounds = playspace.HalfWidth;
			});
			Add<DisableIfTutorial>(playspaceObject, d => d.Target = comboObject);

			Camera[] backgroundCameras = BuildBackgroundEffects(root);
			Add<VideoTexture>(Obj("VideoTexture", root));

			Transform prefabs = Obj("Prefabs", root).transform;
			prefabs.gameObject.SetActive(false);
			NoteParts parts = BuildNoteParts(prefabs);
			GameObject note = BuildNote(prefabs, "DEFAULT_SKIN", parts);

			GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
			gameplay.GamePlayspace = playspace;
			gameplay.NotePrefab = note;
			gameplay.NoteSkins = new[] { note, BuildNote(prefabs, "INVERTED_SKIN", parts), BuildNote(prefabs, "CELL_SKIN", parts) };
			SubSystem<BackgroundEffectMgr>.Instance.FullScreenFXCameras = backgroundCameras;
			SubSystem<BackgroundEffectMgr>.Instance.Styles = new[] { Style(Manager.Scene.RedCubes), Style(Manager.Scene.Hexagons) };
		}

		/// <summary>A camera at z -10 looking along z that sees the playspace's 16 by 9 units.</summary>
		static void Orthographic(Camera camera, float depth)
		{
			camera.transform.position = new Vector3(0f, 0f, -10f);
			camera.orthographic = true;
			camera.orthographicSize = 4.5f;
			camera.farClipPlane = 1000f;
			camera.depth = depth;
		}

		/// <summary>
		/// The background effect manager with its two scenes (in the order of its Scene values:
		/// objects, particles), its cameras (off until a background plays), the post effects on its
		/// main camera and the mesh builder. Gives the cameras for BackgroundEffectMgr.
		/// </summary>
		static Camera[] BuildBackgroundEffects(Transform root)
		{
			Transform effects = Obj("BackgroundEffects", root).transform;
			GameObject mainObject = Obj("Background Camera", effects);
			Camera mainCamera = Add<Camera>(mainObject, c => Background(c, Manager.MainLayer, -2f));
			Add<PostEffects>(mainObject);
			Camera blurCamera = Add<Camera>(Obj("Background Blur Camera", effects), c => Background(c, Manager.BlurLayer, -1f));
			Add<MeshBuilder>(Obj("MeshBuilder", effects));

			GameObject managerObject = Obj("Manager", effects);
			GameObject objects = Obj("Objects", managerObject.transform);
			objects.layer = Manager.MainLayer;
			Add<BackgroundEffectObjects>(objects, o => o.materials = new[] { new Material(Shader.Find("Unlit/Color")) });
			Add<MeshController>(Obj("Mesh", objects.transform));
			objects.SetActive(false);
			GameObject particles = Obj("Particles", managerObject.transform);
			particles.layer = Manager.MainLayer;
			Add<BackgroundEffectParticles>(particles, p => p.materials = new[] { new Material(Shader.Find("Particles/Additive")) });
			Add<ParticleSystem>(Obj("ParticleSystem", particles.transform), s => s.loop = true);
			particles.SetActive(false);
			Add<Manager>(managerObject, m =>
			{
				m.mainCamera = mainCamera;
				m.blurCamera = blurCamera;
			});
			return new[] { mainCamera, blurCamera };
		}

		/// <summary>A background style a chart names after its scene, at every level of detail, also picked at random.</summary>
		static BackgroundEffectStyle Style(Manager.Scene scene)
		{
			return new BackgroundEffectStyle
			{
				Name = scene.ToString(),
				Background = scene,
				LowLOD = true,
				MediumLOD = true,
				HighLOD = true,
				VeryHighLOD = true
			};
		}

		static void Background(Camera camera, int layer, float depth)
		{
			camera.transform.position = new Vector3(0f, 0f, -10f);
			camera.cullingMask = 1 << layer;
			camera.depth = depth;
			camera.enabled = false;
		}

		/// <summary>The prefabs every note skin shares.</summary>
		sealed class NoteParts
		{
			public Tap Tap;
			public PathNode PathNode;
			public PositionIndicator PositionIndicator;
			public GameObject MissFX, TooSoonFX, EarlyFX, LateFX, GoodHitFX, PerfectHitFX, PerfectFX, PerfectPlusFX, HitLocatorFX;
			public GameObject RightHandFX, LeftHandFX;
		}

		static NoteParts BuildNoteParts(Transform prefabs)
		{
			NoteParts parts = new NoteParts();

			GameObject tap = Obj("Tap", prefabs);
			tap.layer = TouchLayer;
			parts.Tap = Add<Tap>(tap, t =>
			{
				t._meshFilter = Quad(tap, "Tap");
				t.SingleTap = new Texture2D(128, 128) { name = "SingleTap" };
				t.HoldTap = new Texture2D(128, 128) { name = "HoldTap" };
				t.MultiTap = new Texture2D(128, 128) { name = "MultiTap" };
				t.SingleTapBackgroundMat = Textured(t.SingleTap);
				t.HoldTapBackgroundMat = Textured(t.HoldTap);
				t.MultiTapBackgroundMat = Textured(t.MultiTap);
			});

			GameObject pathNode = Obj("PathNode", prefabs);
			pathNode.layer = TouchLayer;
			parts.PathNode = Add<PathNode>(pathNode, p =>
			{
				p._meshFilter = Quad(pathNode, "PathNode");
				p.PathNodeMat = new Material(Shader.Find("Unlit/Transparent")) { name = "PathNode" };
				p.PathUnderlayMat = new Material(Shader.Find("Unlit/Transparent")) { name = "PathUnderlay" };
			});
			pathNode.SetActive(false);

			GameObject indicator = Obj("PositionIndicator", prefabs);
			indicator.layer = TouchLayer;
			Quad(indicator, "PositionIndicator");
			parts.PositionIndicator = Add<PositionIndicator>(indicator);

			parts.MissFX = Emitter(prefabs, "MissFX");
			parts.TooSoonFX = Emitter(prefabs, "TooSoonFX");
			parts.EarlyFX = Emitter(prefabs, "EarlyFX");
			parts.LateFX = Emitter(prefabs, "LateFX");
			parts.GoodHitFX = Emitter(prefabs, "GoodHitFX");
			parts.PerfectHitFX = Emitter(prefabs, "PerfectHitFX");
			parts.PerfectFX = Emitter(prefabs, "PerfectFX");
			parts.PerfectPlusFX = Emitter(prefabs, "PerfectPlusFX");
			parts.HitLocatorFX = Emitter(prefabs, "HitLocatorFX");
			parts.RightHandFX = Hand(prefabs, "HitRightHandFX", 1f);
			parts.LeftHandFX = Hand(prefabs, "HitLeftHandFX", -1f);
			return parts;
		}

		/// <summary>
		/// A note skin: the note (its background quad and type indicator under the scalable part, its
		/// collision box, its follow trail) with the skin's preview, the shared prefabs and the
		/// background materials of its three kinds. No NoteTouch: the playspace routes the touches.
		/// </summary>
		static GameObject BuildNote(Transform prefabs, string skin, NoteParts parts)
		{
			GameObject preview = Obj(skin + " Preview", prefabs);
			Add<NoteSkinPreview>(preview, p => p.Title = skin);

			GameObject note = Obj("Note " + skin, prefabs);
			note.layer = TouchLayer;
			Transform scalable = Obj("Scalable", note.transform).transform;
			GameObject background = Obj("Background", scalable);
			MeshFilter backgroundMesh = Quad(background, "NoteBackground");
			GameObject typeObject = Obj("TypeIndicator", scalable);
			SpriteRenderer typeRenderer = Add<SpriteRenderer>(typeObject);
			TypeIndicator type = Add<TypeIndicator>(typeObject, t =>
			{
				t.Renderer = typeRenderer;
				t.HoldSprite = new Sprite { name = "HoldIndicator" };
				t.FollowSprite = new Sprite { name = "FollowIndicator" };
			});
			GameObject collision = Obj("CollisionSphere", note.transform);
			collision.layer = TouchLayer;
			BoxCollider collider = Add<BoxCollider>(collision);

			GameObject trail = Obj("Trail", note.transform);
			Add<SplineRenderer.SplineRenderer>(trail, s => s.materials = new[] { Tinted("Trail") });
			Add<SplineRenderer.ElectroRenderer>(trail, e => e.alphaCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f));

			Add<Note>(note, n =>
			{
				n.SkinPreview = preview;
				n.SingleTapBackground = new Texture2D(128, 128) { name = "SingleTapBackground" };
				n.HoldTapBackground = new Texture2D(128, 128) { name = "HoldTapBackground" };
				n.MultiTapBackground = new Texture2D(128, 128) { name = "MultiTapBackground" };
				n.SingleTapBackgroundMat = Textured(n.SingleTapBackground);
				n.HoldTapBackgroundMat = Textured(n.HoldTapBackground);
				n.MultiTapBackgroundMat = Textured(n.MultiTapBackground);
				n.MovingTrailColor = Color.white;
				n.FollowTrailColor = Color.white;
				n.MissFXPrefab = parts.MissFX;
				n.TooSoonFXPrefab = parts.TooSoonFX;
				n.EarlyFXPrefab = parts.EarlyFX;
				n.LateFXPrefab = parts.LateFX;
				n.GoodHitFXPrefab = parts.GoodHitFX;
				n.PerfectHitFXPrefab = parts.PerfectHitFX;
				n.PerfectFXPrefab = parts.PerfectFX;
				n.PerfectPlusFXPrefab = parts.PerfectPlusFX;
				n.HitLocatorFXPrefab = parts.HitLocatorFX;
				n.HitRightHandFXPrefab = parts.RightHandFX;
				n.HitLeftHandFXPrefab = parts.LeftHandFX;
				n.Background = background;
				n.BackgroundTransfrom = background.transform;
				n.TapPrefab = parts.Tap;
				n.PathNodePrefab = parts.PathNode;
				n.PositionIndicatorPrefab = parts.PositionIndicator;
				n.TypeIndicatorObj = type;
				n.ScalableTransfrom = scalable;
				n.CollisionSphere = collider;
				n._meshFilter = backgroundMesh;
			});
			return note;
		}

		/// <summary>A unit quad made by PlanePrimitive when the object wakes, with a transparent material.</summary>
		static MeshFilter Quad(GameObject go, string name)
		{
			MeshFilter filter = Add<MeshFilter>(go);
			Add<MeshRenderer>(go, r => r.sharedMaterial = Tinted(name));
			Add<PlanePrimitive>(go, p => p.generateVertexColors = true);
			return filter;
		}

		static Material Tinted(string name)
		{
			Material material = new Material(Shader.Find("Particles/Alpha Blended")) { name = name };
			material.SetColor("_TintColor", Color.white);
			return material;
		}

		static Material Textured(Texture2D texture)
		{
			Material material = Tinted(texture.name);
			material.mainTexture = texture;
			return material;
		}

		/// <summary>A hit effect: an emitter a tap moves to where it plays and emits again.</summary>
		static GameObject Emitter(Transform prefabs, string name)
		{
			GameObject fx = Obj(name, prefabs);
			Add<ParticleEmitter>(fx);
			return fx;
		}

		/// <summary>The tutorial's hand over a tap, with a press burst that removes itself when it ends.</summary>
		static GameObject Hand(Transform prefabs, string name, float side)
		{
			GameObject hand = Obj(name, prefabs);
			Add<TutorialHandFX>(hand, h =>
			{
				h.StartOffset = new Vector3(side * 0.5f, -0.5f, -0.1f);
				h.EndOffset = new Vector3(0f, 0f, -0.1f);
				h.PressAnim = new AnimationClip { name = "Press" };
				h.ReleaseAnim = new AnimationClip { name = "Release" };
			});
			GameObject burst = Obj("Burst", hand.transform);
			ParticleSystem particles = Add<ParticleSystem>(burst, s =>
			{
				s.duration = 0.25f;
				s.startLifetime = 0.25f;
			});
			Add<AutoDestructParticle>(burst, a => a.particleSys = particles);
			return hand;
		}
	}
}
