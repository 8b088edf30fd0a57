using UnityEngine;

namespace BackgroundEffect
{
	/// <summary>
	/// Singleton template for Unity3d and C#.
	/// </summary>
	[AddComponentMenu("BackgroundEffect/Singleton")]
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		/// <summary>
		/// The instance store the address of this object.
		/// </summary>
		static T instance;
		
		/// <summary>
		/// Gets the instance of this singleton object.
		/// </summary>
		/// <value>The instance.</value>
		public static T Instance {
			get {
				// Unity's == also treats a destroyed object as null. The search can still return
				// null if no active object of this type exists.
				if(instance == null) {
					Debug.LogWarning("Instance of " + typeof(T).Name + " is missing, searching in the scene (Calling from Awake or OnEnable?).");
					instance = FindObjectOfType(typeof(T)) as T;
				}
				
				return instance;
			}
		}
		
		/// <summary>
		/// Gets self. (Only being called when singleton object is instantiating.)
		/// </summary>
		/// <value>self.</value>
		protected static T self {
			// Unlike Instance, never searches and never warns; null when no instance is enabled.
			get { return instance; }
		}
		
		/// <summary>
		/// Registers this singleton object. If override, please remember to register it.
		/// </summary>
		protected virtual void OnEnable() {
			// The most recently enabled instance replaces any earlier one.
			instance = (T)this;
		}
		
		/// <summary>
		/// Unregisters this singleton object. If override, please remember to unregister it.
		/// </summary>
		protected virtual void OnDisable() {
			// Until another instance is enabled, self returns null and Instance searches again.
			instance = null;
		}
	}
}
