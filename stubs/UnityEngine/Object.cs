// Stand-in for the Unity 4 engine (UnityEngine.Object): the base of every engine object, with Unity's
// "destroyed equals null" comparison, Instantiate, Destroy and the scene searches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;
		readonly int m_Id = s_NextId++;
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name ?? GetType().Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return m_Id; }

		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = IsAlive(a), bAlive = IsAlive(b);
			if (!aAlive || !bAlive)
			{
				return aAlive == bAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = EngineHost.Clone(original, null);
			Transform t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}


		#endregion

		#region Destroy

		public static void Destroy(Object obj) { EngineHost.Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, unlike Unity, which refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { EngineHost.Destroy(obj, 0f); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where the target survives the next scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		#endregion

		#region Find

		public static Object[] FindObjectsOfType(Type type)
		{
			Object[] found = EngineHost.AllComponentsAndObjects().Where(o => type.IsInstanceOfType(o)).ToArray();
			Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return typed;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineHost.AllComponentsAndObjects().OfType<T>().ToArray();
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

		#endregion
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideAndDontSave = 13
	}
}
