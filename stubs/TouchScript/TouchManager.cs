// Stand-in for the TouchScript plug-in: the touch manager, the touches and their events. The device
// has no touch screen here: TouchManager.Touch and TouchManager.Release are the stand-in's own entry
// points, through which the host feeds one finger at a screen point (pixels, origin bottom left).
// A touch goes to the TouchScriptNGUI bridges, to the touch events, and to the gestures whose object
// it hits.
using System;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript
{
	public sealed class TouchPoint
	{
		internal TouchPoint(int id, Vector2 position)
		{
			Id = id;
			Position = position;
			PreviousPosition = position;
		}

		public int Id { get; private set; }
		public Vector2 Position { get; internal set; }
		public Vector2 PreviousPosition { get; internal set; }
		/// <summary>The nearest object with a gesture under the touch when it began, if any.</summary>
		public TouchHit Hit { get; internal set; }
	}

	public class TouchEventArgs : EventArgs
	{
		public TouchEventArgs(IList<TouchPoint> touches) { Touches = touches; }

		public IList<TouchPoint> Touches { get; private set; }
	}

	/// <summary>The NGUI bridge: it tells OnTouch when a finger goes down.</summary>
	public class TouchScriptNGUI : MonoBehaviour
	{
		public delegate void TouchEvent();

		public TouchEvent OnTouch;
	}

	public sealed class TouchManager
	{
		static int s_NextId;
		static TouchPoint s_Touch;
		static Gesture s_Target;

		public static TouchManager Instance { get; private set; } = new TouchManager();

		static TouchManager()
		{
			EngineHost.ApplicationEnded += () =>
			{
				Instance = new TouchManager();
				s_Touch = null;
				s_Target = null;
			};
		}

		public event EventHandler<TouchEventArgs> TouchesBegan;
		public event EventHandler<TouchEventArgs> TouchesMoved;
		public event EventHandler<TouchEventArgs> TouchesEnded;

		public IList<TouchPoint> ActiveTouches { get { return s_Touch == null ? new TouchPoint[0] : new[] { s_Touch }; } }

		/// <summary>Puts the finger down at the screen point, or moves it there when it is already down.</summary>
		public static void Touch(Vector2 screenPosition)
		{
			if (s_Touch != null)
			{
				s_Touch.PreviousPosition = s_Touch.Position;
				s_Touch.Position = screenPosition;
				Instance.TouchesMoved?.Invoke(Instance, new TouchEventArgs(Instance.ActiveTouches));
				return;
			}
			s_Touch = new TouchPoint(++s_NextId, screenPosition);
			s_Target = Nearest(screenPosition, out RaycastHit hit);
			s_Touch.Hit = new TouchHit(s_Target != null ? s_Target.transform : null, hit);
			foreach (TouchScriptNGUI bridge in UnityEngine.Object.FindObjectsOfType<TouchScriptNGUI>())
			{
				bridge.OnTouch?.Invoke();
			}
			Instance.TouchesBegan?.Invoke(Instance, new TouchEventArgs(Instance.ActiveTouches));
			if (s_Target != null)
			{
				s_Target.TouchBegan(hit);
			}
		}

		/// <summary>Lifts the finger: the touch ends, and a gesture it began on and still hits is recognized.</summary>
		public static void Release()
		{
			if (s_Touch == null)
			{
				return;
			}
			TouchPoint touch = s_Touch;
			Gesture target = s_Target;
			s_Touch = null;
			s_Target = null;
			Instance.TouchesEnded?.Invoke(Instance, new TouchEventArgs(new[] { touch }));
			if (target != null && target.enabled && target.gameObject.activeInHierarchy && HitTest(target, touch.Position, out RaycastHit hit))
			{
				target.TouchEnded(hit);
			}
		}

		static Gesture Nearest(Vector2 screen, out RaycastHit nearest)
		{
			nearest = new RaycastHit();
			Gesture found = null;
			foreach (Gesture g in UnityEngine.Object.FindObjectsOfType<Gesture>())
			{
				if (g.enabled && g.gameObject.activeInHierarchy && HitTest(g, screen, out RaycastHit hit) && (found == null || hit.distance < nearest.distance))
				{
					found = g;
					nearest = hit;
				}
			}
			return found;
		}

		/// <summary>
		/// Whether the screen point falls on the screen rectangle of the gesture object's collider (a box,
		/// or a unit box for other colliders), seen through the camera of the CameraLayer (or the main
		/// camera; with none, world x and y are screen pixels). Objects outside the layer's mask are missed.
		/// </summary>
		static bool HitTest(Gesture g, Vector2 screen, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Collider col = g.GetComponent<Collider>();
			if (col == null || !col.enabled)
			{
				return false;
			}
			CameraLayer layer = UnityEngine.Object.FindObjectOfType<CameraLayer>();
			if (layer != null && (layer.LayerMask & (1 << g.gameObject.layer)) == 0)
			{
				return false;
			}
			Camera cam = layer != null ? layer.GetComponent<Camera>() : Camera.main;
			BoxCollider box = col as BoxCollider;
			Vector3 center = box != null ? box.center : Vector3.zero;
			Vector3 size = box != null ? box.size : Vector3.one;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			float depth = float.MaxValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
				Vector3 world = g.transform.TransformPoint(corner);
				Vector3 p = cam != null ? cam.WorldToScreenPoint(world) : world;
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
				depth = Mathf.Min(depth, p.z);
			}
			if (screen.x < min.x || screen.x > max.x || screen.y < min.y || screen.y > max.y)
			{
				return false;
			}
			Vector3 at = new Vector3(screen.x, screen.y, depth);
			hit.point = cam != null ? cam.ScreenToWorldPoint(at) : at;
			hit.normal = cam != null ? -cam.transform.forward : Vector3.back;
			hit.distance = depth;
			hit.collider = col;
			return true;
		}
	}
}

namespace TouchScript.Hit
{
	/// <summary>What a touch hit when it began: the object and the point on it.</summary>
	public struct TouchHit
	{
		public TouchHit(Transform transform, RaycastHit raycastHit)
		{
			Transform = transform;
			RaycastHit = raycastHit;
		}

		public Transform Transform { get; private set; }
		public RaycastHit RaycastHit { get; private set; }
	}
}

namespace TouchScript.Layers
{
	/// <summary>Limits the touches on its camera to the objects on the layers of the mask.</summary>
	public class CameraLayer : MonoBehaviour
	{
		public LayerMask LayerMask { get; set; } = -1;
	}
}
