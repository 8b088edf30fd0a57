using UnityEngine;

namespace BackgroundEffect
{
	/// <summary>
	/// Note : PostEffects must be added on your camera.
	/// PostEffects singleton provide static methods to enable\disable the behaviours of built in post effects.
	/// </summary>
	[AddComponentMenu("BackgroundEffect/PostEffects")]
	public class PostEffects : Singleton<PostEffects>
	{
		/// <summary>
		/// Any image effect behaviour can be assigned here; only its enabled flag is changed.
		/// </summary>
		public MonoBehaviour blur;
		
		public MonoBehaviour lightblur;
		
		public MonoBehaviour bloom;
		
		public MonoBehaviour lightbloom;
		
		public MonoBehaviour motionblur;
		
		public MonoBehaviour sunshafts;
		
		/// <summary>
		/// Use Blur built-in post effect image filter.
		/// </summary>
		/// <value>true</value>
		/// <c>false</c>
		public static bool Blur {
			// Uses self, not Instance, so there is no scene search. A PostEffects must be enabled
			// and this field assigned, or the setter throws. The properties are write-only.
			set { Singleton<PostEffects>.self.blur.enabled = value; }
		}
		
		/// <summary>
		/// Use LightBlur built-in post effect image filter.
		/// </summary>
		/// <value>true</value>
		/// <c>false</c>
		public static bool LightBlur {
			set { Singleton<PostEffects>.self.lightblur.enabled = value; }
		}
		
		/// <summary>
		/// Use Bloom built-in post effect image filter.
		/// </summary>
		/// <value>true</value>
		/// <c>false</c>
		public static bool Bloom {
			set { Singleton<PostEffects>.self.bloom.enabled = value; }
		}
		
		/// <summary>
		/// Use LightBloom built-in post effect image filter.
		/// </summary>
		/// <value>true</value>
		/// <c>false</c>
		public static bool LightBloom {
			set { Singleton<PostEffects>.self.lightbloom.enabled = value; }
		}
		
		/// <summary>
		/// Use MotionBlur built-in post effect image filter.
		/// </summary>
		/// <value>true</value>
		/// <c>false</c>
		public static bool MotionBlur {
			set { Singleton<PostEffects>.self.motionblur.enabled = value; }
		}
		
		/// <summary>
		/// Use SunShafts built-in post effect image filter.
		/// </summary>
		/// <value>true</value>
		/// <c>false</c>
		public static bool SunShafts {
			set { Singleton<PostEffects>.self.sunshafts.enabled = value; }
		}
	}
}
