// The engine stand-in's own controls (Unity has no such class): the scene registry, the frame loop that
// sends the MonoBehaviour messages, the coroutine and Invoke scheduler, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		class Life
		{
			public bool Awoken;
			public bool Enabled;
			public bool Started;
		}

		class PendingInvoke
		{
			public MonoBehaviour Target;
			public string Method;
			public float Due;
			public float Repeat;
		}

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly Dictionary<Component, Life> s_Life = new Dictionary<Component, Life>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<string> s_PendingScenes = new List<string>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static int s_Loading;
		static List<GameObject> s_LoadedNow;
		static double s_LastFrame;

		/// <summary>Frames a second the loop is paced at; 0 runs frames back to back.</summary>
		public static float FrameRate = 60f;
		/// <summary>
		/// How many seconds the device's clock runs in a real second. At 1 (the program) the clock is the real
		/// one; above 1 (the tests) each frame is 1/FrameRate of device time, paced that many times faster.
		/// </summary>
		public static float ClockRate = 1f;
		static double s_Device;
		/// <summary>Names of the scenes loaded so far, in order.</summary>
		public static readonly List<string> LoadedScenes = new List<string>();
		/// <summary>Raised after each frame.</summary>
		public static event Action FrameEnded;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		internal static float RealTime { get { return (float)Now; } }

		/// <summary>The device's clock, in seconds.</summary>
		static double Now { get { return ClockRate > 1f ? s_Device : s_Clock.Elapsed.TotalSeconds; } }

		#region Scenes

		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
		}

		internal static void LoadLevel(string name)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_PendingScenes.Add(name);
		}

		/// <summary>Builds objects as a scene or prefab load does: Awake and OnEnable run after all are built.</summary>
		public static void Load(Action build)
		{
			List<GameObject> outer = s_LoadedNow;
			s_LoadedNow = new List<GameObject>();
			s_Loading++;
			List<GameObject> built;
			try
			{
				build();
			}
			finally
			{
				s_Loading--;
				built = s_LoadedNow;
				s_LoadedNow = outer;
			}
			if (outer != null)
			{
				outer.AddRange(built);
				return;
			}
			foreach (GameObject go in built)
			{
				if (!go.m_Destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						Wake(c);
					}
				}
			}
		}

		#endregion

		#region Frames

		/// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end of frame, scene loads.</summary>
		public static void Step()
		{
			// No FixedUpdate or physics step runs in this loop, while Unity sends FixedUpdate as
			// well.
			Application.isPlaying = true;
			Pace();
			double now = s_Clock.Elapsed.TotalSeconds;
			float delta = s_LastFrame == 0 || ClockRate > 1f ? 1f / (FrameRate > 0 ? FrameRate : 60f) : (float)(now - s_LastFrame);
			s_LastFrame = now;
			s_Device += delta;
			Time.Advance(Mathf.Min(delta, Time.maximumDeltaTime));

			foreach (Component c in Live())
			{
				if (Runs(c, out Life life) && !life.Started)
				{
					life.Started = true;
					Call(c, "Start");
				}
			}
			foreach (Component c in Live())
			{
				if (Runs(c, out Life life) && life.Started)
				{
					Call(c, "Update");
				}
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (Component c in Live())
			{
				if (Runs(c, out Life life) && life.Started)
				{
					Call(c, "LateUpdate");
				}
			}
			RunCoroutines(true);
			FlushDestroy();
			while (s_PendingScenes.Count > 0)
			{
				string scene = s_PendingScenes[0];
				s_PendingScenes.RemoveAt(0);
				LoadedScenes.Add(scene);
				// Objects from earlier scenes are not destroyed here. Unity's LoadLevel destroys
				// those not marked DontDestroyOnLoad.
				Load(s_Scenes[scene]);
			}
			FrameEnded?.Invoke();
		}

		static void Pace()
		{
			if (FrameRate <= 0 || s_LastFrame == 0)
			{
				return;
			}
			double wait = s_LastFrame + 1.0 / (FrameRate * Math.Max(ClockRate, 1f)) - s_Clock.Elapsed.TotalSeconds;
			if (wait > 0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
		}

		/// <summary>Steps frames for the given seconds of the device's clock.</summary>
		public static void RunFor(float seconds)
		{
			double end = Now + seconds;
			do
			{
				Step();
			}
			while (Now < end);
		}

		/// <summary>Steps frames until the condition holds or the seconds run out; returns the condition.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			double end = Now + seconds;
			while (!condition())
			{
				if (Now >= end)
				{
					return false;
				}
				Step();
			}
			return true;
		}

		/// <summary>Sends OnApplicationQuit, destroys every object and forgets the loaded scenes (a new start may follow).</summary>
		public static void Shutdown()
		{
			foreach (Component c in Live())
			{
				Call(c, "OnApplicationQuit");
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_Objects.Clear();
			s_Life.Clear();
			s_PendingScenes.Clear();
			s_PendingDestroy.Clear();
			s_TimedDestroy.Clear();
			s_Invokes.Clear();
			s_Coroutines.Clear();
			LoadedScenes.Clear();
			s_LastFrame = 0;
			Application.isPlaying = false;
			ApplicationEnded?.Invoke();
		}

		static List<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.activeInHierarchy)
				{
					list.AddRange(go.m_Components);
				}
			}
			return list;
		}

		static bool Runs(Component c, out Life life)
		{
			life = null;
			return c is MonoBehaviour b && !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy
				&& s_Life.TryGetValue(c, out life) && life.Awoken;
		}

		#endregion

		#region Registry and lifecycle

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
			s_LoadedNow?.Add(go);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			return s_Objects.Where(g => !g.m_Destroyed);
		}

		internal static IEnumerable<Object> AllComponentsAndObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				yield return go;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed)
					{
						yield return c;
					}
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			s_Life[c] = new Life();
			if (s_Loading == 0 && c.gameObject.activeInHierarchy)
			{
				Wake(c);
			}
		}

		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour) || c.m_Destroyed || !s_Life.TryGetValue(c, out Life life))
			{
				return;
			}
			if (!life.Awoken)
			{
				life.Awoken = true;
				Call(c, "Awake");
			}
			if (!life.Enabled && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy && !c.m_Destroyed)
			{
				life.Enabled = true;
				Call(c, "OnEnable");
			}
		}

		static void Sleep(Component c)
		{
			if (s_Life.TryGetValue(c, out Life life) && life.Enabled)
			{
				life.Enabled = false;
				Call(c, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!s_Life.ContainsKey(b) || s_Loading > 0 || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				Wake(b);
			}
			else
			{
				Sleep(b);
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (s_Loading > 0 || go.m_Destroyed || wasActive == go.activeInHierarchy)
			{
				return;
			}
			bool nowActive = go.activeInHierarchy;
			foreach (GameObject g in Hierarchy(go))
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					if (nowActive && g.activeInHierarchy)
					{
						Wake(c);
					}
					else if (!nowActive)
					{
						Sleep(c);
						if (c is MonoBehaviour m)
						{
							m.StopAllCoroutines();
						}
					}
				}
			}
		}

		static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.Children.ToArray())
			{
				foreach (GameObject g in Hierarchy(child.gameObject))
				{
					yield return g;
				}
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null))
			{
				return;
			}
			if (delay > 0f)
			{
				s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
			}
			else if (!s_PendingDestroy.Contains(obj))
			{
				s_PendingDestroy.Add(obj);
			}
		}

		static void FlushDestroy()
		{
			foreach (KeyValuePair<float, Object> timed in s_TimedDestroy.ToArray())
			{
				if (timed.Key <= Time.time)
				{
					s_TimedDestroy.Remove(timed);
					s_PendingDestroy.Add(timed.Value);
				}
			}
			Object[] now = s_PendingDestroy.ToArray();
			s_PendingDestroy.Clear();
			foreach (Object obj in now)
			{
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.Children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.m_Components.ToArray())
				{
					DestroyComponent(c);
				}
				go.m_Destroyed = true;
				go.transform.Children.Clear();
				go.transform.parent?.Children.Remove(go.transform);
				s_Objects.Remove(go);
			}
			else if (obj is Transform t)
			{
				// Destroying a Transform destroys its whole GameObject here. Unity refuses to
				// destroy a Transform and logs an error.
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject?.m_Components.Remove(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			Sleep(c);
			if (s_Life.TryGetValue(c, out Life life) && life.Awoken)
			{
				Call(c, "OnDestroy");
			}
			if (c is MonoBehaviour m)
			{
				m.StopAllCoroutines();
			}
			c.m_Destroyed = true;
			s_Life.Remove(c);
		}

		#endregion

		#region Messages

		static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (s_Methods.TryGetValue(key, out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
				if (found != null)
				{
					break;
				}
			}
			s_Methods[key] = found;
			return found;
		}

		static void Call(Component c, string message)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			MethodInfo m = Find(c.GetType(), message, 0);
			if (m != null)
			{
				Invoke(c, m, null);
			}
		}

		internal static bool CallMessage(Component c, string message, object value)
		{
			MethodInfo m = value != null ? Find(c.GetType(), message, 1) : null;
			if (m != null)
			{
				Invoke(c, m, new[] { value });
				return true;
			}
			m = Find(c.GetType(), message, 0);
			if (m != null)
			{
				Invoke(c, m, null);
				return true;
			}
			return false;
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb)
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
		{
			s_Invokes.Add(new PendingInvoke { Target = target, Method = method, Due = Time.time + time, Repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in s_Invokes.ToArray())
			{
				if (i.Target.m_Destroyed)
				{
					s_Invokes.Remove(i);
					continue;
				}
				if (i.Due > Time.time)
				{
					continue;
				}
				if (i.Repeat > 0f)
				{
					i.Due += i.Repeat;
				}
				else
				{
					s_Invokes.Remove(i);
				}
				// A name with no matching method does nothing here. Unity logs an error that the
				// method couldn't be called.
				Call(i.Target, i.Method);
			}
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner };
			co.m_Stack.Push(routine);
			owner.m_Coroutines.Add(co);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Finished || co.m_Stopped || co.m_Owner.m_Destroyed)
				{
					Finish(co);
					continue;
				}
				if ((co.m_Waiting is WaitForEndOfFrame) != endOfFrame)
				{
					continue;
				}
				if (co.m_Waiting is WaitForSeconds)
				{
					if (Time.time < co.m_ResumeAt)
					{
						continue;
					}
				}
				else if (co.m_Waiting is YieldInstruction y && y.KeepWaiting)
				{
					continue;
				}
				Advance(co);
			}
		}

		static void Advance(Coroutine co)
		{
			while (co.m_Stack.Count > 0 && !co.m_Stopped)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Stack.Clear();
					break;
				}
				if (!more)
				{
					co.m_Stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				co.m_Waiting = yielded;
				if (yielded is WaitForSeconds w)
				{
					co.m_ResumeAt = Time.time + w.m_Seconds;
				}
				return;
			}
			Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.m_Finished = true;
			co.m_Owner.m_Coroutines.Remove(co);
			s_Coroutines.Remove(co);
		}

		#endregion

		#region Instantiate

		internal static Object Clone(Object original, Transform parent)
		{
			if (original is Component comp && !(original is Transform))
			{
				GameObject go = (GameObject)Clone(comp.gameObject, parent);
				return go.GetComponent(comp.GetType());
			}
			GameObject source = original is Transform tr ? tr.gameObject : original as GameObject;
			if (source == null)
			{
				return original;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject result = null;
			Load(() =>
			{
				result = CloneObject(source, map, pairs);
				result.name = source.name + "(Clone)";
				foreach ((Component from, Component to) in pairs)
				{
					CopyFields(from, to, map);
				}
			});
			return original is Transform ? result.transform : (Object)result;
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			foreach (Component c in source.m_Components)
			{
				Component copy = c is Transform ? go.transform : go.AddComponent(c.GetType());
				map[c] = copy;
				pairs.Add((c, copy));
				if (c is Behaviour b)
				{
					((Behaviour)copy).enabled = b.enabled;
				}
			}
			Transform st = source.transform;
			go.transform.localPosition = st.localPosition;
			go.transform.localRotation = st.localRotation;
			go.transform.localScale = st.localScale;
			foreach (Transform child in st.Children)
			{
				GameObject childCopy = CloneObject(child.gameObject, map, pairs);
				childCopy.transform.SetParent(go.transform, false);
			}
			go.SetActive(source.activeSelf);
			return go;
		}

		static readonly Type[] s_EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool stub = from.GetType().Assembly == typeof(EngineHost).Assembly;
			for (Type t = from.GetType(); t != null && !s_EngineBases.Contains(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), true);
					if ((stub || serialized) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(to, Copy(f.GetValue(from), map));
					}
				}
			}
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return value;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
					{
						arr.SetValue(Copy(a.GetValue(i), map), i);
					}
					return arr;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					IList copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list)
					{
						copy.Add(Copy(item, map));
					}
					return copy;
			}
			Type type = value.GetType();
			if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					f.SetValue(copy, Copy(f.GetValue(value), map));
				}
				return copy;
			}
			return value;
		}

		#endregion
	}
}
