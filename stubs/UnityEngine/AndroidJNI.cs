// Stand-in for the Unity 4 engine's Android bridge (AndroidJavaClass, AndroidJavaObject): a plain device
// with the few Java objects the game asks for. The activity answers its package name, its application
// info (the native library folder is lib/ beside the program, holding blank libunity.so and
// libmono.so), a package manager whose package carries no signatures, and a window manager whose display
// fills DisplayMetrics from Screen. Anything else throws, as a missing Java member does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;
		readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();
		readonly Dictionary<string, Func<object[], object>> m_Methods = new Dictionary<string, Func<object[], object>>();

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			if (className == "android.util.DisplayMetrics")
			{
				foreach (string field in new[] { "density", "scaledDensity", "xdpi", "ydpi" })
				{
					m_Fields[field] = 0f;
				}
				foreach (string field in new[] { "densityDpi", "heightPixels", "widthPixels" })
				{
					m_Fields[field] = 0;
				}
			}
			else
			{
				throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
			}
		}

		internal AndroidJavaObject(string className)
		{
			m_ClassName = className;
		}

		internal AndroidJavaObject Field(string name, object value)
		{
			m_Fields[name] = value;
			return this;
		}

		internal AndroidJavaObject Method(string name, Func<object[], object> body)
		{
			m_Methods[name] = body;
			return this;
		}

		public T Get<T>(string fieldName)
		{
			if (!m_Fields.TryGetValue(fieldName, out object value))
			{
				throw new InvalidOperationException("java.lang.NoSuchFieldError: " + m_ClassName + "." + fieldName);
			}
			return (T)value;
		}

		public void Set<T>(string fieldName, T value)
		{
			Get<T>(fieldName);
			m_Fields[fieldName] = value;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)Invoke(methodName, args);
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		object Invoke(string methodName, object[] args)
		{
			if (!m_Methods.TryGetValue(methodName, out Func<object[], object> body))
			{
				throw new InvalidOperationException("java.lang.NoSuchMethodError: " + m_ClassName + "." + methodName);
			}
			return body(args ?? new object[0]);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
			if (className == "com.unity3d.player.UnityPlayer")
			{
				Field("currentActivity", AndroidDevice.Activity());
			}
		}

		public T GetStatic<T>(string fieldName)
		{
			return Get<T>(fieldName);
		}
	}

	static class AndroidDevice
	{
		const string PackageName = "com.example.game";

		internal static AndroidJavaObject Activity()
		{
			AndroidJavaObject applicationInfo = new AndroidJavaObject("android.content.pm.ApplicationInfo")
				.Field("nativeLibraryDir", Path.Combine(Application.dataPath, "lib"));
			AndroidJavaObject packageInfo = new AndroidJavaObject("android.content.pm.PackageInfo")
				.Field("signatures", new AndroidJavaObject[0]);
			AndroidJavaObject packageManager = new AndroidJavaObject("android.content.pm.PackageManager")
				.Method("getPackageInfo", args => packageInfo);
			AndroidJavaObject display = new AndroidJavaObject("android.view.Display")
				.Method("getMetrics", args =>
				{
					AndroidJavaObject metrics = (AndroidJavaObject)args[0];
					metrics.Set("density", Screen.dpi / 160f);
					metrics.Set("scaledDensity", Screen.dpi / 160f);
					metrics.Set("densityDpi", (int)Screen.dpi);
					metrics.Set("xdpi", Screen.dpi);
					metrics.Set("ydpi", Screen.dpi);
					metrics.Set("widthPixels", Screen.width);
					metrics.Set("heightPixels", Screen.height);
					return null;
				});
			AndroidJavaObject windowManager = new AndroidJavaObject("android.view.WindowManager")
				.Method("getDefaultDisplay", args => display);
			return new AndroidJavaObject("android.app.Activity")
				.Method("getPackageName", args => PackageName)
				.Method("getApplicationInfo", args => applicationInfo)
				.Method("getPackageManager", args => packageManager)
				.Method("getWindowManager", args => windowManager);
		}
	}
}
