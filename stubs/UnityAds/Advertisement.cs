// Stand-in for the Unity Ads plug-in, as a device with the ad service would answer, without a
// network: once initialised, ads are ready from the next frame; an ad shown plays for a moment and
// finishes, and the result callback gets Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>Seconds an ad plays before it finishes.</summary>
		const float AdSeconds = 0.5f;

		static bool s_Ready;

		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android; } }
		public static bool allowPrecache { get; set; }
		public static bool isShowing { get; private set; }

		static Advertisement()
		{
			EngineHost.ApplicationEnded += () =>
			{
				s_Ready = false;
				isShowing = false;
			};
		}

		public static void Initialize(string appId, bool testMode)
		{
			isShowing = false;
			s_Ready = false;
			EngineHost.Later(0f, () => s_Ready = true);
		}

		/// <summary>A null zone asks about the default zone; every zone is ready once the service is.</summary>
		public static bool isReady(string zoneId = null) { return s_Ready && !isShowing; }

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (!isReady(zoneId))
			{
				EngineHost.Later(0f, () => options?.resultCallback?.Invoke(ShowResult.Failed));
				return;
			}
			isShowing = true;
			EngineHost.Later(AdSeconds, () =>
			{
				isShowing = false;
				options?.resultCallback?.Invoke(ShowResult.Finished);
			});
		}
	}
}

namespace UnityEngine.Advertisements.Optional
{
	public class ShowOptionsExtended : ShowOptions
	{
		public string gamerSid { get; set; }
	}
}
