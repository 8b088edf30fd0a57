// Stand-in for Stan's Assets Google Mobile Ad plug-in (AdMob on Android), as a device with the ad
// service would answer, without a network: an interstitial that is loaded reports loaded on the next
// frame; one that is shown opens on the next frame and closes when it has played; banners are made,
// shown, hidden and destroyed by id and report nothing unless someone taps them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleMobileAdBanner
{
	internal GoogleMobileAdBanner(int id) { this.id = id; }

	public Action<GoogleMobileAdBanner> OnOpenedAction;
	public Action<GoogleMobileAdBanner> OnClosedAction;
	public Action<GoogleMobileAdBanner> OnFailedLoadingAction;
	public Action<GoogleMobileAdBanner> OnLeftApplicationAction;

	public int id { get; private set; }
	public bool IsOnScreen { get; private set; } = true;

	public void Show() { IsOnScreen = true; }
	public void Hide() { IsOnScreen = false; }
	public void Refresh() { }
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	const string InterstitialLoaded = "on_interstitial_ad_loaded";
	const string InterstitialOpened = "on_interstitial_ad_opened";
	const string InterstitialClosed = "on_interstitial_ad_closed";
	/// <summary>Seconds an interstitial plays before it closes.</summary>
	const float AdSeconds = 0.5f;

	readonly Dictionary<int, GoogleMobileAdBanner> m_Banners = new Dictionary<int, GoogleMobileAdBanner>();
	int m_NextBannerId;
	bool m_InterstitialLoaded;
	bool m_ShowWhenLoaded;

	public void Init(string bannersUnitId, string interstisialUnitId) { }
	public void TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { }
	public void AddKeyword(string keyword) { }
	public void SetGender(GoogleGender gender) { }
	public void RecordInAppResolution(GADInAppResolution resolution) { }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return AddBanner(new GoogleMobileAdBanner(++m_NextBannerId));
	}

	public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size)
	{
		return AddBanner(new GoogleMobileAdBanner(++m_NextBannerId));
	}

	GoogleMobileAdBanner AddBanner(GoogleMobileAdBanner banner)
	{
		m_Banners[banner.id] = banner;
		return banner;
	}

	public void DestroyBanner(int id) { m_Banners.Remove(id); }

	/// <summary>The banners the device shows now (what a test sees on the screen).</summary>
	public int BannersOnScreen { get { return m_Banners.Values.Count(b => b.IsOnScreen); } }

	public void LoadInterstitialAd()
	{
		EngineHost.Later(0f, () =>
		{
			m_InterstitialLoaded = true;
			dispatch(InterstitialLoaded);
			if (m_ShowWhenLoaded)
			{
				m_ShowWhenLoaded = false;
				ShowInterstitialAd();
			}
		});
	}

	/// <summary>Loads an interstitial and shows it as soon as it is loaded.</summary>
	public void StartInterstitialAd()
	{
		m_ShowWhenLoaded = true;
		LoadInterstitialAd();
	}

	/// <summary>Shows the loaded interstitial; without one nothing happens.</summary>
	public void ShowInterstitialAd()
	{
		if (!m_InterstitialLoaded)
		{
			return;
		}
		m_InterstitialLoaded = false;
		EngineHost.Later(0f, () => dispatch(InterstitialOpened));
		EngineHost.Later(AdSeconds, () => dispatch(InterstitialClosed));
	}
}
