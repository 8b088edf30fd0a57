// Stand-in for the Android Native plug-in's singleton base: Instance finds the component in the
// scenes, or makes an object that holds it. As in the plug-in, it is an event dispatcher.
using UnionAssets.FLE;
using UnityEngine;

public abstract class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
	static T s_Instance;

	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = Object.FindObjectOfType<T>();
				if (s_Instance == null)
				{
					s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return s_Instance;
		}
	}
}
