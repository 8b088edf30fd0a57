// Stand-in for the InMobi Android plug-in, as a device with the ad service would answer, without a
// network: an interstitial loads on the next frame (its state reads "ready"); shown, it appears,
// completes its incentive and is dismissed after a moment; a banner reports a successful request.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum InMobiAdPosition
{
	TOP_LEFT,
	TOP_CENTER,
	TOP_RIGHT,
	CENTERED,
	BOTTOM_LEFT,
	BOTTOM_CENTER,
	BOTTOM_RIGHT
}

public enum InMobiAdSize
{
	BANNER_300x250,
	BANNER_468x60,
	TB_320x50,
	TB_LEADER_728x90
}

public enum IMErrorCode
{
	INTERNAL_ERROR
}

public static class InMobiAndroidManager
{
	public static event Action onShowInterstitialScreenEvent;
	public static event Action onDismissInterstitialScreenEvent;
	public static event Action<IMErrorCode> onInterstitialFailedEvent;
	public static event Action onInterstitialLoadedEvent;
	public static event Action<Dictionary<string, object>> onInterstitialInteractionEvent;
	public static event Action<Dictionary<string, object>> onIncentCompletedEvent;
	public static event Action onLeaveApplicationEvent;
	public static event Action<Dictionary<string, object>> onBannerInteractionEvent;
	public static event Action<IMErrorCode> onBannerRequestFailedEvent;
	public static event Action onBannerRequestSucceededEvent;
	public static event Action onDismissBannerScreenEvent;
	public static event Action onShowBannerScreenEvent;

	static InMobiAndroidManager()
	{
		EngineHost.ApplicationEnded += () =>
		{
			onShowInterstitialScreenEvent = null;
			onDismissInterstitialScreenEvent = null;
			onInterstitialLoadedEvent = null;
			onIncentCompletedEvent = null;
			onBannerRequestSucceededEvent = null;
		};
	}

	internal static void InterstitialLoaded() { onInterstitialLoadedEvent?.Invoke(); }
	internal static void InterstitialShown() { onShowInterstitialScreenEvent?.Invoke(); }
	internal static void IncentCompleted() { onIncentCompletedEvent?.Invoke(new Dictionary<string, object>()); }
	internal static void InterstitialDismissed() { onDismissInterstitialScreenEvent?.Invoke(); }
	internal static void BannerRequestSucceeded() { onBannerRequestSucceededEvent?.Invoke(); }
}

public static class InMobiAndroid
{
	/// <summary>Seconds an interstitial stays up before it is dismissed.</summary>
	const float AdSeconds = 0.5f;

	static string s_InterstitialState = "init";

	public static void init(string appId, Dictionary<string, string> parameters) { s_InterstitialState = "init"; }

	public static string getInterstitialState() { return s_InterstitialState; }

	public static void loadInterstitial(string appId)
	{
		s_InterstitialState = "loading";
		EngineHost.Later(0f, () =>
		{
			s_InterstitialState = "ready";
			InMobiAndroidManager.InterstitialLoaded();
		});
	}

	public static void showInterstitial()
	{
		if (s_InterstitialState != "ready")
		{
			return;
		}
		s_InterstitialState = "active";
		EngineHost.Later(0f, InMobiAndroidManager.InterstitialShown);
		EngineHost.Later(AdSeconds, () =>
		{
			s_InterstitialState = "init";
			InMobiAndroidManager.IncentCompleted();
			InMobiAndroidManager.InterstitialDismissed();
		});
	}

	public static void createBanner(InMobiAdPosition position, string appId, InMobiAdSize size, int refreshInterval)
	{
		EngineHost.Later(0f, InMobiAndroidManager.BannerRequestSucceeded);
	}

	public static void destroyBanner() { }
}
