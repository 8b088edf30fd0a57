using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class DbMonoBehavior : MonoBehaviour
{
    public static T[] FindSceneObjectsOfType<T>() where T : Component
    {
    	T[] components = FindObjectsOfType<T>();
        return components;
    }
}
