// Scene "UI": the UIX panels under the UI root, each with the NGUI objects its inspector fields name.
// A panel joins the scene with one line in BuildUI, e.g. `Panel<UIXErrorDialog>(root);`.
using System;
using System.Reflection;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildUI()
		{
			Transform root = Add<UIPanel>(Obj("UI Root")).transform;
		}

		/// <summary>
		/// A view (a UIX panel or a *Widget) on its own object under the parent, with an object for each
		/// inspector field it names; set then gives the values the plain objects lack.
		/// </summary>
		public static T Panel<T>(Transform parent, Action<T> set = null) where T : Component
		{
			T view = Add<T>(Obj(typeof(T).Name, parent));
			Fill(view);
			set?.Invoke(view);
			return view;
		}

		/// <summary>
		/// Each unset public field of a view part (an NGUI or UIX component) gets a child object of the
		/// field's name holding it, filled in turn; a GameObject or Transform field a bare child; a field
		/// named *Prefab an inactive object outside the tree, as a prefab asset is; an array an empty
		/// array, as the inspector gives. States and managers are never made here.
		/// </summary>
		static void Fill(Component owner)
		{
			foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = field.FieldType;
				if (field.GetValue(owner) != null)
				{
					continue;
				}
				if (type.IsArray)
				{
					field.SetValue(owner, Array.CreateInstance(type.GetElementType(), 0));
					continue;
				}
				bool part = typeof(Component).IsAssignableFrom(type) && !typeof(StateBase).IsAssignableFrom(type) && !typeof(EnhancedMonoBehavior).IsAssignableFrom(type);
				if (type != typeof(GameObject) && !part)
				{
					continue;
				}
				bool prefab = field.Name.EndsWith("Prefab", StringComparison.Ordinal);
				GameObject go = Obj(field.Name, prefab ? null : owner.transform);
				if (prefab)
				{
					go.SetActive(false);
				}
				if (type == typeof(GameObject))
				{
					field.SetValue(owner, go);
				}
				else if (type == typeof(Transform))
				{
					field.SetValue(owner, go.transform);
				}
				else
				{
					Component component = go.AddComponent(type);
					field.SetValue(owner, component);
					Fill(component);
				}
			}
		}
	}
}
