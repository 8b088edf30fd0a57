using UnityEngine;

namespace BackgroundEffect
{
	public static class Utility
	{
		/// <summary>
		/// A new empty object with the name, under the parent (none when null), on the layer.
		/// </summary>
		public static GameObject CreateEmpty(string name, Transform parent, int layer)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.layer = layer;
			if (parent != null)
			{
				gameObject.transform.parent = parent;
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				gameObject.transform.localScale = Vector3.one;
			}
			return gameObject;
		}
	}
}
