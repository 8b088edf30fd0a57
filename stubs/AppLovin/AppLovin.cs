// Stand-in for the AppLovin plug-in, as a device with the ad service would answer, without a
// network. Its native events reach the game as AppLovin's do: as a string sent to the method
// onAppLovinEventReceived of the GameObject named in SetUnityAdListener, on a later frame.
// Preloads succeed on the next frame; a shown ad displays, plays for a moment and is hidden; a
// rewarded ad approves its reward before it is hidden.
using UnityEngine;

public class AppLovinTargetingData
{
	public void setKeywords(string[] keywords) { }
}

public class AppLovin
{
	/// <summary>Seconds an ad plays before it is hidden.</summary>
	const float AdSeconds = 0.5f;

	static string s_Listener;
	static bool s_InterstitialLoaded;
	static bool s_RewardedLoaded;

	public static AppLovin DefaultPlugin { get; } = new AppLovin();

	static AppLovin()
	{
		EngineHost.ApplicationEnded += () =>
		{
			s_Listener = null;
			s_InterstitialLoaded = false;
			s_RewardedLoaded = false;
		};
	}

	public AppLovinTargetingData targetingData { get; } = new AppLovinTargetingData();

	public static void InitializeSdk()
	{
		s_InterstitialLoaded = false;
		s_RewardedLoaded = false;
	}

	public static void SetUnityAdListener(string gameObjectName) { s_Listener = gameObjectName; }
	public static void SetRewardedVideoUsername(string username) { }

	public static bool HasPreloadedInterstitial() { return s_InterstitialLoaded; }
	public static bool IsPreloadedInterstitialVideo() { return false; }
	public static bool IsIncentInterstitialReady() { return s_RewardedLoaded; }

	public static void PreloadInterstitial()
	{
		EngineHost.Later(0f, () =>
		{
			s_InterstitialLoaded = true;
			Send("LOADEDINTER");
		});
	}

	public static void LoadRewardedInterstitial()
	{
		EngineHost.Later(0f, () =>
		{
			s_RewardedLoaded = true;
			Send("LOADEDREWARDED");
		});
	}

	public static void ShowInterstitial()
	{
		s_InterstitialLoaded = false;
		EngineHost.Later(0f, () => Send("DISPLAYEDINTER"));
		EngineHost.Later(AdSeconds, () => Send("HIDDENINTER"));
	}

	public static void ShowRewardedInterstitial()
	{
		if (!s_RewardedLoaded)
		{
			EngineHost.Later(0f, () => Send("LOADREWARDEDFAILED"));
			return;
		}
		s_RewardedLoaded = false;
		EngineHost.Later(0f, () => Send("DISPLAYEDREWARDED"));
		EngineHost.Later(AdSeconds, () =>
		{
			Send("REWARDAPPROVEDINFO|1|coins");
			Send("HIDDENREWARDED");
		});
	}

	static void Send(string ev)
	{
		GameObject listener = s_Listener != null ? GameObject.Find(s_Listener) : null;
		if (listener != null)
		{
			listener.SendMessage("onAppLovinEventReceived", ev, SendMessageOptions.DontRequireReceiver);
		}
	}
}
