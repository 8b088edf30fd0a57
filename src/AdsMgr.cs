/*
 * Picks and shows ads from Unity Ads, AdMob, AppLovin and InMobi according to placement rules read
 * from XML, and reports each ad's lifecycle to analytics and to listeners. LoadAdPlacements fills
 * the placement list, and OnInitialized starts the SDKs and wires their callbacks. OnInitialized
 * also starts a coroutine that, three seconds later, measures the screen and preloads ads.
 * TriggerAds matches placements to a trigger string, checks each candidate ad type with CanShowAd
 * and starts it with ShowAd. Per-network fields remember which ad type is on screen, so the
 * asynchronous SDK callbacks can label analytics events and raise OnFullScreenAdClosed with the
 * right type and result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using CodeStage.AntiCheat.ObscuredTypes;
using UnionAssets.FLE;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Advertisements.Optional;

/// <summary>
/// Singleton-style subsystem; GetInstance hands the SubSystem base this component, and the rest of
/// the code reaches it through SubSystem&lt;AdsMgr&gt;.Instance.
/// </summary>
public class AdsMgr : SubSystem<AdsMgr>
{
	/// <summary>
	/// Signature of the shared close notification that every network's full-screen callbacks raise,
	/// carrying the ad type that was shown and how it ended.
	/// </summary>
	public delegate void FullScreenAdClosedEvent(AdType type, ShowResult results);

	/// <summary>
	/// Signature of the extra notification raised only from the Unity Ads result callback, after
	/// OnFullScreenAdClosed has run.
	/// </summary>
	public delegate void UnityAdClosedEvent(ShowResult results);

	/// <summary>
	/// Signature of the notification raised when an AdMob interstitial closes, after
	/// OnFullScreenAdClosed has been invoked for it.
	/// </summary>
	public delegate void AdMobInterstisialClosedEvent();

	/// <summary>
	/// The AdMob ids are handed to the AdMob controller's Init in OnInitialized; they are converted
	/// to plain strings at that call.
	/// </summary>
	public ObscuredString AdMobBannerAdsID;

	public ObscuredString AdMobInterstisialsAdsID;

	/// <summary>
	/// Passed to Advertisement.Initialize, but only when the platform reports Unity Ads as
	/// supported.
	/// </summary>
	public ObscuredString UnityAdsID;

	public ObscuredString ChartBoostAsID;

	/// <summary>
	/// Used for InMobi init, for every interstitial load and for banner creation, so the same id
	/// serves both InMobi formats.
	/// </summary>
	public ObscuredString InMobiID;

	/// <summary>
	/// Invoked by the AdMob close handler, the AppLovin hidden and failed events, the InMobi
	/// dismiss and failure events and the Unity Ads result callback. Each checks for null first, so
	/// having no subscriber is allowed.
	/// </summary>
	public FullScreenAdClosedEvent OnFullScreenAdClosed;

	public UnityAdClosedEvent OnUnityAdClosed;

	/// <summary>
	/// The one slot for a positioned AdMob banner. Every CreateBanner* method destroys whatever is
	/// here before it creates a new one, so at most one such banner exists at a time.
	/// </summary>
	private GoogleMobileAdBanner adMobBanner;

	/// <summary>
	/// A separate slot for the smart banner, so one smart banner and one positioned banner can be
	/// live together; the two slots are destroyed independently.
	/// </summary>
	private GoogleMobileAdBanner adMobSmartBanner;

	/// <summary>
	/// Set by ShowUnityAd before Advertisement.Show, and read by OnUnityAdResult to label analytics
	/// and to decide whether a finished ad earns a reward.
	/// </summary>
	private AdType unityAdType = AdType.UnityInterstisial;

	/// <summary>
	/// Stays 0 until the startup coroutine measures the display. TriggerAds treats anything above 7
	/// as a tablet, so calls made before the measurement follow the phone rules.
	/// </summary>
	private float screenSizeInches;

	/// <summary>
	/// Rebuilt by LoadAdPlacements and walked in list order by TriggerAds. The order matters: the
	/// first matching placement that manages to show an ad ends the walk.
	/// </summary>
	protected List<AdPlacement> adPlacements = new List<AdPlacement>();

	protected List<string> adKeywords = new List<string>();

	/// <summary>
	/// Raised from OnAdMobInterstitialClosed after OnFullScreenAdClosed; it carries no type or
	/// result.
	/// </summary>
	public AdMobInterstisialClosedEvent OnAdMobIntersisrialClosed;

	/// <summary>
	/// Set when this manager starts an AppLovin ad. The hidden and load-failed events raise
	/// OnFullScreenAdClosed only while it is set and then clear it, so a repeated event does not
	/// notify twice.
	/// </summary>
	private bool isAppLovinAdShowing;

	/// <summary>
	/// The AppLovin ad type most recently started; every AppLovin analytics event and close
	/// notification is labeled with it.
	/// </summary>
	private AdType appLovinAdType = AdType.AppLovinInterstisial;

	/// <summary>
	/// Set by the USERCLOSEDEARLY event and read by the next HIDDEN event to choose Skipped over
	/// Finished. It is cleared when an interstitial starts and after each HIDDEN event.
	/// </summary>
	private bool appLovinAdSkipped;

	/// <summary>
	/// Cleared just before an InMobi interstitial is shown and set by the incent-completed event;
	/// the dismiss handler uses it to pick Finished or Skipped and to decide on a reward.
	/// </summary>
	private bool inMobiIncentCompleted;

	/// <summary>
	/// The InMobi interstitial type last shown; it labels all later InMobi interstitial callbacks.
	/// </summary>
	private AdType inMobiInterstitialType;

	/// <summary>
	/// The InMobi banner type last created; it labels the InMobi banner callbacks.
	/// </summary>
	private AdType inMobiBannerType;

	/// <summary>
	/// A multi-line diagnostic string that GetScreenSizeInches overwrites; it reads "N/A" until the
	/// startup coroutine has run.
	/// </summary>
	public string DebugScreenInfo = "N/A";

	/// <summary>
	/// Records whether Unity Ads initialization was attempted on a supported platform;
	/// OnInitialized sets it.
	/// </summary>
	private bool unityAdEnabled;

	/// <summary>
	/// True between the AdMob loaded event and the next opened event; CanShowAd requires it for
	/// AdMobPreLoadedInterstisial.
	/// </summary>
	private bool adMobInterstitialReady;

	protected override AdsMgr GetInstance()
	{
		return this;
	}

	/// <summary>
	/// False while the user account holds a valid subscription. TriggerAds then shows nothing
	/// unless the caller passes bAlwaysAllow, but it still runs its banner cleanup.
	/// </summary>
	public bool AdsAllowed
	{
		get
		{
			return !SubSystem<UserAccountMgr>.Instance.IsSubscriptionValid;
		}
	}

	public bool UnityAdEnabled
	{
		get
		{
			return unityAdEnabled;
		}
		protected set
		{
			unityAdEnabled = value;
		}
	}

	/// <summary>
	/// Reflects only Unity Ads playback; the other networks' ads are not counted here.
	/// </summary>
	public bool IsAdShowing
	{
		get
		{
			return Advertisement.isShowing;
		}
	}

	/// <summary>
	/// Clears the placements, then reads forward to an opening "Ads" tag and processes the elements
	/// up to the matching closing tag. Keywords go to AdMob one at a time as they are read, but to
	/// AppLovin as a single array at the end. If no Ads block exists, the reader is read to its end
	/// and the list stays empty.
	/// </summary>
	public void LoadAdPlacements(DbXmlReader reader)
	{
		adPlacements.Clear();
		List<string> keywords = new List<string>();
		// A do-while so that the tag the reader already sits on is checked before the first Read;
		// a reader positioned on the opening Ads tag is handled.
		do
		{
			if (reader.tagName == "Ads" && reader.isOpeningTag)
			{
				while (reader.Read(false))
				{
					if (reader.tagName == "Ads" && !reader.isOpeningTag)
					{
						// The normal exit: at the closing Ads tag the collected keywords go to
						// AppLovin targeting and the method returns, leaving the reader just past
						// the block.
						if (keywords.Count > 0)
						{
							AppLovin.DefaultPlugin.targetingData.setKeywords(keywords.ToArray());
						}
						return;
					}
					// Keyword and Gender are taken at their closing tag, using reader.content
					// there.
					if (reader.tagName == "Keyword" && !reader.isOpeningTag)
					{
						SA_Singleton<AndroidAdMobController>.Instance.AddKeyword(reader.content);
						keywords.Add(reader.content);
					}
					else if (reader.tagName == "Gender" && !reader.isOpeningTag)
					{
						GoogleGender gender;
						// Enum.Parse throws on a name that is not a GoogleGender member, and on
						// null or empty content; any such value falls back to Unknown rather than
						// aborting the load.
						try
						{
							gender = (GoogleGender)Enum.Parse(typeof(GoogleGender), reader.content);
						}
						catch (Exception)
						{
							gender = GoogleGender.Unknown;
						}
						SA_Singleton<AndroidAdMobController>.Instance.SetGender(gender);
					}
					// A separate if rather than else-if is harmless, because a tag named
					// AdPlacement cannot also match the Keyword or Gender branches. The
					// AdPlacement constructor reads its own element from the current reader
					// position.
					if (reader.tagName == "AdPlacement" && reader.isOpeningTag)
					{
						AdPlacement obj = new AdPlacement(reader);
						adPlacements.Add(obj);
					}
				}
			}
		}
		while (reader.Read(false));
		// Reached only when the reader runs out before a closing Ads tag. Keywords gathered so far
		// are still handed to AppLovin.
		if (keywords.Count > 0)
		{
			AppLovin.DefaultPlugin.targetingData.setKeywords(keywords.ToArray());
		}
	}

	/// <summary>
	/// A null zoneId asks Unity Ads about its default zone.
	/// </summary>
	public bool IsUnityAdReady(string zoneId = null)
	{
		return Advertisement.isReady(zoneId);
	}

	public bool IsInMobiInterstitialReady()
	{
		// Compares the state string InMobi reports with "ready", ignoring case; any other state,
		// such as loading, counts as not ready.
		return string.Compare(InMobiAndroid.getInterstitialState(), "ready", true) == 0;
	}

	/// <summary>
	/// The type is stored before Show, because the result arrives later through OnUnityAdResult,
	/// which reads unityAdType. The user id is sent as gamerSid, and pause is passed to the show
	/// options unchanged.
	/// </summary>
	public void ShowUnityAd(AdType type, string zoneId = null, bool pause = true)
	{
		unityAdType = type;
		ShowOptionsExtended options = new ShowOptionsExtended();
		options.pause = pause;
		options.gamerSid = SubSystem<UserAccountMgr>.Instance.UserId.ToString();
		options.resultCallback = OnUnityAdResult;
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(unityAdType.ToString()).SetEventLabel(zoneId).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		Advertisement.Show(zoneId, options);
	}

	public bool IsAdMobInterstisialsReady
	{
		get
		{
			return adMobInterstitialReady;
		}
		protected set
		{
			adMobInterstitialReady = value;
		}
	}

	/// <summary>
	/// These three readiness checks ask the AppLovin SDK directly each time; they are not cached
	/// here.
	/// </summary>
	public bool HasAppLovinPreloaded
	{
		get
		{
			return AppLovin.HasPreloadedInterstitial();
		}
	}

	public bool IsAppLovinRewardReady
	{
		get
		{
			return AppLovin.IsIncentInterstitialReady();
		}
	}

	public bool IsAppLovinVideoReady
	{
		get
		{
			return AppLovin.IsPreloadedInterstitialVideo();
		}
	}

	/// <summary>
	/// Order of startup: AppLovin is initialized first, then the delayed coroutine is queued, then
	/// AdMob and InMobi are set up with their listeners, and Unity Ads comes last. The coroutine's
	/// first step waits three seconds, so its preloads run after everything in this method.
	/// </summary>
	protected override void OnInitialized()
	{
		base.OnInitialized();
		AppLovin.InitializeSdk();
		// Registers this GameObject's name with AppLovin, so that AppLovin's events arrive as
		// strings in onAppLovinEventReceived.
		AppLovin.SetUnityAdListener(base.name);
		Coroutine routine = StartCoroutine(Coroutine_InitializeAdServices());
		SA_Singleton<AndroidAdMobController>.Instance.Init(AdMobBannerAdsID, AdMobInterstisialsAdsID);
		// Guest accounts are flagged for child-directed treatment in AdMob requests.
		SA_Singleton<AndroidAdMobController>.Instance.TagForChildDirectedTreatment(SubSystem<UserAccountMgr>.Instance.IsGuest);
		// The AdMob controller routes its events by these exact string names; each handler updates
		// the ready flag or logs analytics.
		SA_Singleton<AndroidAdMobController>.Instance.addEventListener("on_interstitial_ad_loaded", OnAdMobInterstitialLoaded);
		SA_Singleton<AndroidAdMobController>.Instance.addEventListener("on_interstitial_ad_opened", OnAdMobInterstitialOpened);
		SA_Singleton<AndroidAdMobController>.Instance.addEventListener("on_interstitial_ad_closed", OnAdMobInterstitialClosed);
		SA_Singleton<AndroidAdMobController>.Instance.addEventListener("on_interstitial_ad_left_application", OnAdMobInterstitialLeftApplication);
		SA_Singleton<AndroidAdMobController>.Instance.addEventListener("on_ad_purchase_request", OnAdMobPurchaseRequest);
		// These handlers are attached to static InMobi events with +=, so each run of
		// OnInitialized adds another subscription.
		InMobiAndroidManager.onDismissInterstitialScreenEvent += onInMobiDismissInterstitialScreenEvent;
		InMobiAndroidManager.onInterstitialFailedEvent += onInMobiInterstitialFailedEvent;
		InMobiAndroidManager.onInterstitialInteractionEvent += onInMobiInterstitialInteractionEvent;
		InMobiAndroidManager.onInterstitialLoadedEvent += onInMobiInterstitialLoadedEvent;
		InMobiAndroidManager.onLeaveApplicationEvent += onInMobiLeaveApplicationEvent;
		InMobiAndroidManager.onShowInterstitialScreenEvent += onInMobiShowInterstitialScreenEvent;
		InMobiAndroidManager.onIncentCompletedEvent += onInMobiIncentCompletedEvent;
		InMobiAndroidManager.onBannerInteractionEvent += onInMobiBannerInteractionEvent;
		InMobiAndroidManager.onBannerRequestFailedEvent += onInMobiBannerRequestFailedEvent;
		InMobiAndroidManager.onBannerRequestSucceededEvent += onInMobiBannerRequestSucceededEvent;
		InMobiAndroidManager.onDismissBannerScreenEvent += onInMobiDismissBannerScreenEvent;
		InMobiAndroidManager.onShowBannerScreenEvent += onInMobiShowBannerScreenEvent;
		Dictionary<string, string> val = new Dictionary<string, string>();
		val.Add("age", "19");
		val.Add("gender", "GENDER_MALE");
		val.Add("education", "EDUCATION_HIGHSCHOOLORLESS");
		val.Add("maritalStatus", "MARITAL_STATUS_SINGLE");
		val.Add("hasChildren", "FALSE");
		InMobiAndroid.init(InMobiID, StringDictionaryHolder.StringMap);
		// On an unsupported platform Unity Ads is never initialized, and UnityAdEnabled records
		// that outcome for callers.
		if (Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;
			Advertisement.Initialize(UnityAdsID, false);
			UnityAdEnabled = true;
		}
		else
		{
			Debug.LogError("UnityAds platform not supported");
			UnityAdEnabled = false;
		}
	}

	/// <summary>
	/// Runs once, three seconds after initialization. It measures the screen for the tablet check
	/// and then asks each network to preload, so the PreLoaded ad types can pass CanShowAd.
	/// </summary>
	private IEnumerator Coroutine_InitializeAdServices()
	{
		yield return new WaitForSeconds(3f);
		screenSizeInches = GetScreenSizeInches();
		AppLovin.PreloadInterstitial();
		InMobiAndroid.loadInterstitial(InMobiID);
		LoadAdMobInterstitial();
		// Goes through the singleton instance, which in OnInitialized is this same component.
		SubSystem<AdsMgr>.Instance.LoadRewardAds();
	}

	public void LoadRewardAds()
	{
		AppLovin.LoadRewardedInterstitial();
	}

	/// <summary>
	/// Reads Android DisplayMetrics through JNI and returns the diagonal in inches as
	/// sqrt((widthPixels/xdpi)^2 + (heightPixels/ydpi)^2). For example, 1080x1920 at 400 dpi gives
	/// 2.7 and 4.8 inches and a diagonal of sqrt(30.33), about 5.5, a phone. 1600x2560 at 320 dpi
	/// gives 5 and 8 inches and about 9.4, a tablet. The string it builds as it goes is stored in
	/// DebugScreenInfo.
	/// </summary>
	protected float GetScreenSizeInches()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaClass displayMetricsClass = new AndroidJavaClass("android.util.DisplayMetrics");
		AndroidJavaObject displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics", new object[0]);
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager", new object[0]);
		AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay", new object[0]);
		// getMetrics fills the DisplayMetrics object passed in, so the fields are read only after
		// this call.
		defaultDisplay.Call("getMetrics", new object[1] { displayMetrics });
		float density = displayMetrics.Get<float>("density");
		int densityDpi = displayMetrics.Get<int>("densityDpi");
		int heightPixels = displayMetrics.Get<int>("heightPixels");
		int widthPixels = displayMetrics.Get<int>("widthPixels");
		float scaledDensity = displayMetrics.Get<float>("scaledDensity");
		float xdpi = displayMetrics.Get<float>("xdpi");
		float ydpi = displayMetrics.Get<float>("ydpi");
		// xdpi and ydpi are the physical pixels per inch along each axis, so dividing the pixel
		// counts gives inches; density and densityDpi go only into the debug string.
		float widthInches = (float)widthPixels / xdpi;
		float heightInches = (float)heightPixels / ydpi;
		float diagonalInches = widthInches * widthInches + heightInches * heightInches;
		diagonalInches = Mathf.Sqrt(diagonalInches);
		DebugScreenInfo = "Device Model: " + SystemInfo.deviceModel + "\nProcessor Type: " + SystemInfo.processorType + "\nGraphics Device Name: " + SystemInfo.graphicsDeviceName + "\nGraphicsDevice ID: " + SystemInfo.graphicsDeviceID + "\nGraphics Pixel Filtrate: " + SystemInfo.graphicsPixelFillrate + "\nPackageName: " + (string)VersionInfo.PackageName + "\nDensity: " + density + "\nDensityDPI: " + densityDpi + "\nHeightPixels: " + heightPixels + "\nWidthPixels: " + widthPixels + "\nScaledDensity: " + scaledDensity + "\nXDPI: " + xdpi + "\nYDPI: " + ydpi + "\nSize: " + diagonalInches + "\nD: " + (string)VersionInfo.DexHash + "\nLU: " + (string)VersionInfo.UnityLibHash + "\nM: " + (string)VersionInfo.MonoLibHash + "\nPS: " + VersionInfo.ErrorCountValue + "\nSS: " + VersionInfo.ErrorCodeValue + "\nS: ";
		// Marks the first item so that ", " appears only between items. Each value is written in
		// uppercase hex, so 255 and 16 become "FF, 10".
		bool flag = true;
		foreach (ObscuredInt item in VersionInfo.SignatureHashCodes)
		{
			if (!flag)
			{
				DebugScreenInfo += ", ";
			}
			DebugScreenInfo = DebugScreenInfo + item.ToString("X");
			flag = false;
		}
		return diagonalInches;
	}

	/// <summary>
	/// A plain membership test on the list; canLog does not affect the result.
	/// </summary>
	private bool ContainsAdType(List<AdType> list, AdType type, bool canLog = false)
	{
		if (list.Contains(type))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the list holds any of the twelve full-screen ad types, interstitial or rewarded,
	/// from any network. CanShowAd uses it so that one TriggerAds call never starts a second
	/// full-screen ad.
	/// </summary>
	public bool IsFullScreenAdType(List<AdType> list, bool canLog = false)
	{
		return 
            ContainsAdType(list, AdType.AdMobPreLoadedInterstisial, canLog) || ContainsAdType(list, AdType.AdMobInterstisial, canLog) || 
            ContainsAdType(list, AdType.AppLovinPreLoadedInterstisial, canLog) || ContainsAdType(list, AdType.AppLovinInterstisial, canLog) || 
            ContainsAdType(list, AdType.AppLovinPreLoadedVideoInterstisial, canLog) || ContainsAdType(list, AdType.AppLovinPreLoadedRewardInterstisial, canLog) || 
            ContainsAdType(list, AdType.InMobiPreLoadedInterstisial, canLog) || ContainsAdType(list, AdType.InMobiPreLoadedRewardInterstisial, canLog) || 
            ContainsAdType(list, AdType.UnityPreLoadedInterstisial, canLog) || ContainsAdType(list, AdType.UnityPreLoadedRewardInterstisial, canLog) || 
            ContainsAdType(list, AdType.UnityInterstisial, canLog) || ContainsAdType(list, AdType.UnityRewardInterstisial, canLog);
	}

	/// <summary>
	/// Walks the placements whose Trigger matches, ignoring case, and that pass the package and
	/// device filters. Each call shows at most one ad, because every successful show breaks out of
	/// the placement loop. A matching placement that shows nothing is marked skipped, and the walk
	/// moves on to the next match. Afterwards, unless bClearExistingIfNoneTrigger is false, each
	/// banner family not shown in this call is destroyed. The returned list holds the type shown,
	/// or is empty.
	/// </summary>
	public List<AdType> TriggerAds(string trigger, bool bClearExistingIfNoneTrigger = true, bool bAlwaysAllow = false)
	{
		List<AdType> shownAds = new List<AdType>();
		if (AdsAllowed || bAlwaysAllow)
		{
			if (adPlacements != null)
			{
				foreach (AdPlacement item in adPlacements)
				{
					// A placement with a Package applies only when it equals the app's package
					// name, ignoring case. A placement filtered out here is not marked skipped.
					if (!string.IsNullOrEmpty(item.Package) && string.Compare(item.Package, VersionInfo.PackageName, true) != 0)
					{
						continue;
					}
					// A device counts as a tablet above 7 inches of diagonal; placements opt in
					// separately for tablets and for phones.
					if (screenSizeInches > 7f)
					{
						if (!item.ShowOnTablets)
						{
							continue;
						}
					}
					else if (!item.ShowOnPhones)
					{
						continue;
					}
					if (string.Compare(trigger, item.Trigger, true) == 0)
					{
						// A placement that refuses to re-trigger is marked skipped without trying
						// any ad type.
						if (item.IsReTriggerAllowed)
						{
							// ChanceToShow is a fraction: 1 or more always shows, 0 or less never
							// does. Otherwise a roll in 0..100 must not exceed 100 times the
							// clamped value. For example, 0.25 shows when the roll is at most 25,
							// about one time in four. A failed roll marks the placement skipped.
							if (item.ChanceToShow >= 1f || (!(item.ChanceToShow <= 0f) && UnityEngine.Random.Range(0f, 100f) <= 100f * Mathf.Clamp01(item.ChanceToShow)))
							{
								bool hasAd = false;
								AdPlacement.FallbackData[] fallbacks = item.Fallbacks;
								// First pass: each fallback makes its own ChanceToUse roll, and
								// the first fallback that wins its roll and passes CanShowAd is
								// shown. This lets a fallback take precedence over the placement's
								// own type.
								foreach (var fallbackData in fallbacks)
								{
                                    if (fallbackData.ChanceToUse >= 1f || (!(fallbackData.ChanceToUse <= 0f) && UnityEngine.Random.Range(0f, 100f) <= 100f * Mathf.Clamp01(fallbackData.ChanceToUse)))
                                    {
                                        if (CanShowAd(shownAds, fallbackData.Type, item, fallbackData.Zone))
									{
										ShowAd(fallbackData.Type, fallbackData.Zone, fallbackData.CustomX, fallbackData.CustomY, fallbackData.BannerSize);
										shownAds.Add(fallbackData.Type);
										item.MarkTriggeredNow(IsRewardAdType(fallbackData.Type));
										hasAd = true;
										break;
									}
                                    }
								}
								// A fallback was shown, so no later placement is considered.
								if (hasAd)
								{
									break;
								}
								// Second option: the placement's own type, with no extra roll.
								if (CanShowAd(shownAds, item.Type, item, item.Zone))
								{
									ShowAd(item.Type, item.Zone, item.CustomX, item.CustomY, item.BannerSize);
									shownAds.Add(item.Type);
									item.MarkTriggeredNow(IsRewardAdType(item.Type));
									break;
								}
								// Last resort: the fallbacks again, this time without rolls, so a
								// ready fallback that lost its roll in the first pass can still be
								// used.
								bool flag2 = false;
								AdPlacement.FallbackData[] fallbacks2 = item.Fallbacks;
								foreach (AdPlacement.FallbackData fallbackData2 in fallbacks2)
								{
									if (CanShowAd(shownAds, fallbackData2.Type, item, fallbackData2.Zone))
									{
										ShowAd(fallbackData2.Type, fallbackData2.Zone, fallbackData2.CustomX, fallbackData2.CustomY, fallbackData2.BannerSize);
										shownAds.Add(fallbackData2.Type);
										item.MarkTriggeredNow(IsRewardAdType(fallbackData2.Type));
										flag2 = true;
										break;
									}
								}
								// Nothing could be shown, so the placement is marked skipped and
								// the loop continues, letting a later placement with the same
								// trigger try.
								if (!flag2)
								{
									item.MarkSkippedNow();
								}
								else
								{
									break;
								}
							}
							else
							{
								item.MarkSkippedNow();
							}
						}
						else
						{
							item.MarkSkippedNow();
						}
					}
				}
			}
		}
		// With false, banners left over from earlier calls stay on screen whatever this call
		// showed.
		if (!bClearExistingIfNoneTrigger)
		{
			return shownAds;
		}
		// Each banner family absent from this call's result is destroyed. If the call showed
		// AdMobBannerTopLeft, the smart banner and the InMobi banner go, and the new AdMob banner
		// stays. If it showed a full-screen ad or nothing, all three families are destroyed.
		if (!shownAds.Contains(AdType.AdMobSmartTop) && !shownAds.Contains(AdType.AdMobSmartBottom))
		{
			AdMobSmartBannerDestroy();
		}
		if (!shownAds.Contains(AdType.AdMobBannerTopRight) && !shownAds.Contains(AdType.AdMobBannerTopLeft) && !shownAds.Contains(AdType.AdMobBannerTopCenter) && !shownAds.Contains(AdType.AdMobBannerBottomRight) && !shownAds.Contains(AdType.AdMobBannerBottomLeft) && !shownAds.Contains(AdType.AdMobBannerBottomCenter) && !shownAds.Contains(AdType.AdMobBannerCustomXY))
		{
			BannerDestroy();
		}
		if (!shownAds.Contains(AdType.InMobiBannerTopLeft) && !shownAds.Contains(AdType.InMobiBannerTopCenter) && !shownAds.Contains(AdType.InMobiBannerTopRight) && !shownAds.Contains(AdType.InMobiBannerCentered) && !shownAds.Contains(AdType.InMobiBannerBottomLeft) && !shownAds.Contains(AdType.InMobiBannerBottomCenter) && !shownAds.Contains(AdType.InMobiBannerBottomRight))
		{
			BannerInMobiDestroy();
		}
		return shownAds;
	}

	private void BannerInMobiDestroy()
	{
		InMobiAndroid.destroyBanner();
	}

	/// <summary>
	/// The four rewarded types. The result is passed to MarkTriggeredNow, so the placement can keep
	/// separate timing for rewarded shows.
	/// </summary>
	private bool IsRewardAdType(AdType adType)
	{
		switch (adType)
		{
		case AdType.UnityPreLoadedRewardInterstisial:
		case AdType.UnityRewardInterstisial:
		case AdType.AppLovinPreLoadedRewardInterstisial:
		case AdType.InMobiPreLoadedRewardInterstisial:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Routes an ad type to the call that starts it; types not listed here do nothing. customX and
	/// customY matter only for AdMobBannerCustomXY, and bannerSize only for InMobi banners; AdMob
	/// banners always use the standard BANNER size.
	/// </summary>
	private void ShowAd(AdType adType, string zone, int customX, int customY, AdBannerSize bannerSize)
	{
		switch (adType)
		{
		case AdType.UnityPreLoadedInterstisial:
		case AdType.UnityPreLoadedRewardInterstisial:
		case AdType.UnityInterstisial:
		case AdType.UnityRewardInterstisial:
			ShowUnityAd(adType, zone, true);
			break;
		case AdType.AdMobPreLoadedInterstisial:
			ShowAdMobInterstitial();
			break;
		// Unlike the preloaded variant, this path does not need the AdMob ready flag in CanShowAd;
		// it goes through the controller's StartInterstitialAd.
		case AdType.AdMobInterstisial:
			StartAdMobInterstitial();
			break;
		case AdType.AdMobSmartTop:
			CreateSmartTop();
			break;
		case AdType.AdMobSmartBottom:
			CreateSmartBottom();
			break;
		case AdType.AdMobBannerTopRight:
			CreateBannerTopRight();
			break;
		case AdType.AdMobBannerTopLeft:
			CreateBannerTopLeft();
			break;
		case AdType.AdMobBannerTopCenter:
			CreateBannerTopCenter();
			break;
		case AdType.AdMobBannerBottomRight:
			CreateBannerBottomRight();
			break;
		case AdType.AdMobBannerBottomLeft:
			CreateBannerBottomLeft();
			break;
		case AdType.AdMobBannerBottomCenter:
			CreateBannerBottomCenter();
			break;
		case AdType.AdMobBannerCustomXY:
			CreateBannerCustomPos(customX, customY);
			break;
		case AdType.AppLovinPreLoadedInterstisial:
		case AdType.AppLovinInterstisial:
		case AdType.AppLovinPreLoadedVideoInterstisial:
			ShowAppLovinInterstitial(adType);
			break;
		case AdType.AppLovinPreLoadedRewardInterstisial:
			ShowAppLovinRewarded(adType);
			break;
		case AdType.InMobiPreLoadedInterstisial:
		case AdType.InMobiPreLoadedRewardInterstisial:
			ShowInMobiInterstitial(adType);
			break;
		case AdType.InMobiBannerTopLeft:
		case AdType.InMobiBannerTopCenter:
		case AdType.InMobiBannerTopRight:
		case AdType.InMobiBannerCentered:
		case AdType.InMobiBannerBottomLeft:
		case AdType.InMobiBannerBottomCenter:
		case AdType.InMobiBannerBottomRight:
			ShowInMobiBanner(adType, bannerSize);
			break;
		}
	}

	/// <summary>
	/// Maps the ad type to an InMobi position, defaulting to centered, and maps the size to an
	/// InMobi size. An AdBannerSize outside the four listed throws ArgumentOutOfRangeException
	/// before any banner is touched, and the exception passes out through TriggerAds.
	/// </summary>
	private void ShowInMobiBanner(AdType type, AdBannerSize bannerSize)
	{
		InMobiAdPosition val = InMobiAdPosition.CENTERED;
		switch (type)
		{
		case AdType.InMobiBannerTopLeft:
			val = InMobiAdPosition.TOP_LEFT;
			break;
		case AdType.InMobiBannerTopCenter:
			val = InMobiAdPosition.TOP_CENTER;
			break;
		case AdType.InMobiBannerTopRight:
			val = InMobiAdPosition.TOP_RIGHT;
			break;
		case AdType.InMobiBannerCentered:
			val = InMobiAdPosition.CENTERED;
			break;
		case AdType.InMobiBannerBottomLeft:
			val = InMobiAdPosition.BOTTOM_LEFT;
			break;
		case AdType.InMobiBannerBottomCenter:
			val = InMobiAdPosition.BOTTOM_CENTER;
			break;
		case AdType.InMobiBannerBottomRight:
			val = InMobiAdPosition.BOTTOM_RIGHT;
			break;
		}
		InMobiAdSize val2 = InMobiAdSize.TB_320x50;
		switch (bannerSize)
		{
		case AdBannerSize.Banner300x250:
			val2 = InMobiAdSize.BANNER_300x250;
			break;
		case AdBannerSize.Banner728x90:
			val2 = InMobiAdSize.TB_LEADER_728x90;
			break;
		case AdBannerSize.Banner468x60:
			val2 = InMobiAdSize.BANNER_468x60;
			break;
		case AdBannerSize.Banner320x50:
			val2 = InMobiAdSize.TB_320x50;
			break;
		default:
			throw new ArgumentOutOfRangeException("bannerSize");
		}
		// The previous InMobi banner is removed first, and the type is stored before creation so
		// the banner callbacks are labeled with this type.
		BannerInMobiDestroy();
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(type.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		inMobiBannerType = type;
		InMobiAndroid.createBanner(val, InMobiID, val2, 20);
	}

	/// <summary>
	/// Clears the incent flag before showing, so the dismiss handler judges only this showing.
	/// </summary>
	private void ShowInMobiInterstitial(AdType type)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(type.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		inMobiInterstitialType = type;
		inMobiIncentCompleted = false;
		InMobiAndroid.showInterstitial();
	}

	/// <summary>
	/// The state fields are set before ShowInterstitial, because AppLovin reports the display and
	/// hidden events afterwards through onAppLovinEventReceived.
	/// </summary>
	private void ShowAppLovinInterstitial(AdType adType)
	{
		isAppLovinAdShowing = true;
		appLovinAdType = adType;
		appLovinAdSkipped = false;
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		AppLovin.ShowInterstitial();
	}

	/// <summary>
	/// Passes the account's username to AppLovin before the rewarded show. The skipped flag is not
	/// cleared here.
	/// </summary>
	private void ShowAppLovinRewarded(AdType adType)
	{
		isAppLovinAdShowing = true;
		appLovinAdType = adType;
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		AppLovin.SetRewardedVideoUsername(SubSystem<UserAccountMgr>.Instance.Username);
		AppLovin.ShowRewardedInterstitial();
	}

	/// <summary>
	/// Decides whether one ad type may start now for a placement. A placement whose nonzero Store
	/// equals VersionInfo.ErrorCountValue, or whose Package differs from the app's, is rejected. A
	/// full-screen type needs no full-screen ad already in shownAds, plus network readiness for the
	/// PreLoaded variants and IsRewardAllowed for the reward variants. The two smart banners
	/// exclude each other, the positioned banners defer to HasBannerAdType, and any other type is
	/// rejected.
	/// </summary>
	private bool CanShowAd(List<AdType> shownAds, AdType adType, AdPlacement placement, string zone = null)
	{
		if ((int)placement.Store != 0 && (int)placement.Store == VersionInfo.ErrorCountValue)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(placement.Package) && string.Compare(VersionInfo.PackageName, placement.Package, true) != 0)
		{
			return false;
		}
		bool canShow;
		switch (adType)
		{
		case AdType.UnityPreLoadedInterstisial:
            canShow = !IsFullScreenAdType(shownAds, true) && IsUnityAdReady(zone);
			break;
		case AdType.UnityPreLoadedRewardInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true) && IsUnityAdReady(zone) && IsRewardAllowed(placement);
			break;
		case AdType.UnityInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true);
			break;
		case AdType.UnityRewardInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true) && IsRewardAllowed(placement);
			break;
		case AdType.AdMobPreLoadedInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true) && IsAdMobInterstisialsReady;
			break;
		case AdType.AdMobInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true);
			break;
		case AdType.AdMobSmartTop:
			canShow = !ContainsAdType(shownAds, AdType.AdMobSmartTop, true) && !ContainsAdType(shownAds, AdType.AdMobSmartBottom, true);
			break;
		case AdType.AdMobSmartBottom:
			canShow = !ContainsAdType(shownAds, AdType.AdMobSmartTop, true) && !ContainsAdType(shownAds, AdType.AdMobSmartBottom, true);
			break;
		case AdType.AdMobBannerTopRight:
			canShow = !HasBannerAdType(shownAds);
			break;
		case AdType.AdMobBannerTopLeft:
			canShow = !HasBannerAdType(shownAds);
			break;
		case AdType.AdMobBannerTopCenter:
			canShow = !HasBannerAdType(shownAds);
			break;
		case AdType.AdMobBannerBottomRight:
			canShow = !HasBannerAdType(shownAds);
			break;
		case AdType.AdMobBannerBottomLeft:
			canShow = !HasBannerAdType(shownAds);
			break;
		case AdType.AdMobBannerBottomCenter:
		case AdType.AdMobBannerCustomXY:
		case AdType.InMobiBannerTopLeft:
		case AdType.InMobiBannerTopCenter:
		case AdType.InMobiBannerTopRight:
		case AdType.InMobiBannerCentered:
		case AdType.InMobiBannerBottomLeft:
		case AdType.InMobiBannerBottomCenter:
		case AdType.InMobiBannerBottomRight:
			canShow = !HasBannerAdType(shownAds);
			break;
		case AdType.AppLovinPreLoadedInterstisial:
            canShow = !IsFullScreenAdType(shownAds, true) && HasAppLovinPreloaded;
            break;
		case AdType.AppLovinInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true);
			break;
		case AdType.AppLovinPreLoadedVideoInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true) && IsAppLovinVideoReady;
			break;
		case AdType.AppLovinPreLoadedRewardInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true) && IsAppLovinRewardReady && IsRewardAllowed(placement);
			break;
		case AdType.InMobiPreLoadedInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true) && IsInMobiInterstitialReady();
			break;
		case AdType.InMobiPreLoadedRewardInterstisial:
			canShow = !IsFullScreenAdType(shownAds, true) && IsInMobiInterstitialReady() && IsRewardAllowed(placement);
			break;
		default:
			canShow = false;
			break;
		}
		return canShow;
	}

	/// <summary>
	/// Rewards are offered only to a non-guest account whose IsSubscriptionExpired is true, and
	/// then only when the placement's reward re-trigger is ready; every other account gets false.
	/// </summary>
	private bool IsRewardAllowed(AdPlacement placement)
	{
		if (!SubSystem<UserAccountMgr>.Instance.IsGuest && SubSystem<UserAccountMgr>.Instance.IsSubscriptionExpired)
        {
            return placement.IsRewardRetriggerReady;
        }
		return false;
	}

	/// <summary>
	/// True when shownAds already holds one of the six anchored AdMob banners or one of the seven
	/// InMobi banners; the final InMobi type is checked by the return.
	/// </summary>
	private bool HasBannerAdType(List<AdType> shownAds)
	{
		if (!shownAds.Contains(AdType.AdMobBannerTopRight) && !shownAds.Contains(AdType.AdMobBannerTopCenter) && !shownAds.Contains(AdType.AdMobBannerTopLeft) && !shownAds.Contains(AdType.AdMobBannerBottomRight) && !shownAds.Contains(AdType.AdMobBannerBottomCenter) && !shownAds.Contains(AdType.AdMobBannerBottomLeft) && !shownAds.Contains(AdType.InMobiBannerTopLeft) && !shownAds.Contains(AdType.InMobiBannerTopCenter) && !shownAds.Contains(AdType.InMobiBannerTopRight) && !shownAds.Contains(AdType.InMobiBannerCentered) && !shownAds.Contains(AdType.InMobiBannerBottomLeft) && !shownAds.Contains(AdType.InMobiBannerBottomCenter))
		{
			return shownAds.Contains(AdType.InMobiBannerBottomRight);
		}
		return true;
	}

	private void OnAdMobInterstitialLoaded()
	{
		// From here until the opened event, AdMobPreLoadedInterstisial passes CanShowAd.
		IsAdMobInterstisialsReady = true;
	}

	private void OnAdMobInterstitialOpened()
	{
		// The flag is cleared as the ad opens and a new load is requested at once, so the next
		// interstitial can be ready by the time this one closes.
		IsAdMobInterstisialsReady = false;
		LoadAdMobInterstitial();
	}

	/// <summary>
	/// Every AdMob interstitial close is reported as AdMobInterstisial with Skipped, whichever
	/// AdMob type was started. Both listeners run before another load is requested.
	/// </summary>
	private void OnAdMobInterstitialClosed()
	{
		if (OnFullScreenAdClosed != null)
		{
			OnFullScreenAdClosed(AdType.AdMobInterstisial, ShowResult.Skipped);
		}
		if (OnAdMobIntersisrialClosed != null)
		{
			OnAdMobIntersisrialClosed();
		}
		LoadAdMobInterstitial();
	}

	private void OnAdMobInterstitialLeftApplication()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobInterstisial.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	/// <summary>
	/// Handles AppLovin's string events in order, and the first matching branch wins. Most branches
	/// match a substring, while the load failures, VIDEOSTOPPED and CLICKED need the exact string.
	/// A new event name that contains an earlier substring would be caught by that earlier branch.
	/// </summary>
	public void onAppLovinEventReceived(string ev)
	{
		Debug.Log("AppLovin Event Received: " + ev);
		if (ev.Contains("DISPLAYEDINTER"))
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else if (ev.Contains("DISPLAYEDREWARDED"))
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else if (ev.Contains("HIDDENINTER"))
		{
			// The completed event is logged only when no early close was seen. The close
			// notification goes out only for a show this manager started, and then the state
			// resets and the next interstitial is preloaded.
			if (!appLovinAdSkipped)
			{
				SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdCompleted").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			}
			if (isAppLovinAdShowing && OnFullScreenAdClosed != null)
			{
				OnFullScreenAdClosed(appLovinAdType, appLovinAdSkipped ? ShowResult.Skipped : ShowResult.Finished);
			}
			isAppLovinAdShowing = false;
			appLovinAdSkipped = false;
			AppLovin.PreloadInterstitial();
		}
		else if (ev.Contains("HIDDENREWARDED"))
		{
			// The same close handling as for interstitials, but the rewarded ad is reloaded
			// instead.
			if (!appLovinAdSkipped)
			{
				SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdCompleted").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			}
			if (isAppLovinAdShowing && OnFullScreenAdClosed != null)
			{
				OnFullScreenAdClosed(appLovinAdType, appLovinAdSkipped ? ShowResult.Skipped : ShowResult.Finished);
			}
			isAppLovinAdShowing = false;
			appLovinAdSkipped = false;
			AppLovin.LoadRewardedInterstitial();
		}
		else if (ev.Contains("LOADEDINTER"))
		{
		}
		else if (ev.Contains("LOADEDREWARDED"))
		{
		}
		else if (string.Equals(ev, "LOADINTERFAILED"))
		{
			// A load failure is reported as a Failed close only while a show is pending; otherwise
			// only the showing flag is cleared.
			if (isAppLovinAdShowing)
			{
				if (OnFullScreenAdClosed != null)
				{
					OnFullScreenAdClosed(appLovinAdType, ShowResult.Failed);
				}
				SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			}
			isAppLovinAdShowing = false;
		}
		else if (string.Equals(ev, "LOADREWARDEDFAILED"))
		{
			if (isAppLovinAdShowing)
			{
				if (OnFullScreenAdClosed != null)
				{
					OnFullScreenAdClosed(appLovinAdType, ShowResult.Failed);
				}
				SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			}
			isAppLovinAdShowing = false;
		}
		else if (ev.Contains("VIDEOBEGAN"))
		{
		}
		else if (string.Equals(ev, "VIDEOSTOPPED"))
		{
		}
		else if (string.Equals(ev, "CLICKED"))
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else if (ev.Contains("USERCLOSEDEARLY"))
		{
			// Only records the early close; the result is reported by the HIDDEN event that
			// follows.
			appLovinAdSkipped = true;
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdSkipped").SetEventAction(appLovinAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else if (ev.Contains("REWARDAPPROVEDINFO"))
		{
			// The event text is split on '|'. An event with fewer than three fields, or with a
			// non-numeric second field, throws here before any redemption. A reward is requested
			// only while the Marketplace_Inactive state reports active.
			char[] separator = new char[1] { '|' };
			string[] fields = ev.Split(separator);
			double.Parse(fields[1]);
			string text = fields[2];
			if (State<Marketplace_Inactive>.Instance.IsActive)
			{
				Marketplace.Instance.RequestRedeemVideoAward();
			}
		}
	}

	/// <summary>
	/// Starts an AdMob interstitial without logging the AdOpen event that StartAdMobInterstitial
	/// adds.
	/// </summary>
	public void StartInterstitialAd()
	{
		SA_Singleton<AndroidAdMobController>.Instance.StartInterstitialAd();
	}

	public void LoadAdMobInterstitial()
	{
		// The outcome arrives later through on_interstitial_ad_loaded, which sets the ready flag.
		SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}

	public void StartAdMobInterstitial()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobInterstisial.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		SA_Singleton<AndroidAdMobController>.Instance.StartInterstitialAd();
	}

	public void ShowAdMobInterstitial()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobInterstisial.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
	}

	/// <summary>
	/// Every AdMob in-app purchase request is answered with a success resolution; the request data
	/// is cast to a string and not otherwise used.
	/// </summary>
	private void OnAdMobPurchaseRequest(CEvent e)
	{
		string value = (string)e.data;
		SA_Singleton<AndroidAdMobController>.Instance.RecordInAppResolution(GADInAppResolution.RESOLUTION_SUCCESS);
	}

	/// <summary>
	/// Replaces the single positioned-banner slot with a banner at pixel coordinates. Analytics and
	/// the four handlers are attached only when the controller returns a banner; on null the slot
	/// stays empty.
	/// </summary>
	public void CreateBannerCustomPos(int x, int y)
	{
        BannerDestroy();
		// Because BannerDestroy ran first, the old banner's id is already destroyed and the field
		// is cleared, so a null result here leaves no stale banner.
		adMobBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(x, y, GADBannerSize.BANNER);
		if (adMobBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobBanner.OnClosedAction += OnCustomBannerClosed;
			adMobBanner.OnFailedLoadingAction += OnCustomBannerFailedLoading;
			adMobBanner.OnOpenedAction += OnCustomBannerOpened;
			adMobBanner.OnLeftApplicationAction += OnCustomBannerLeftApplication;
		}
	}

	/// <summary>
	/// Same slot-replacement pattern as the custom-position banner, anchored to the upper left with
	/// the standard size.
	/// </summary>
	public void CreateBannerTopLeft()
	{
		BannerDestroy();
		adMobBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.UpperLeft, GADBannerSize.BANNER);
		if (adMobBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobBannerTopLeft.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobBanner.OnClosedAction += OnTopLeftBannerClosed;
			adMobBanner.OnFailedLoadingAction += OnTopLeftBannerFailedLoading;
			adMobBanner.OnOpenedAction += OnTopLeftBannerOpened;
			adMobBanner.OnLeftApplicationAction += OnTopLeftBannerLeftApplication;
		}
	}

	/// <summary>
	/// Replaces the positioned banner with one anchored to the upper right and attaches the
	/// top-right handlers.
	/// </summary>
	public void CreateBannerTopRight()
	{
		BannerDestroy();
		adMobBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.UpperRight, GADBannerSize.BANNER);
		if (adMobBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobBannerTopRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobBanner.OnClosedAction += OnTopRightBannerClosed;
			adMobBanner.OnFailedLoadingAction += OnTopRightBannerFailedLoading;
			adMobBanner.OnOpenedAction += OnTopRightBannerOpened;
			adMobBanner.OnLeftApplicationAction += OnTopRightBannerLeftApplication;
		}
	}

	/// <summary>
	/// Replaces the positioned banner with one anchored to the upper center and attaches the
	/// top-center handlers.
	/// </summary>
	public void CreateBannerTopCenter()
	{
		BannerDestroy();
		adMobBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
		if (adMobBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobBannerTopCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobBanner.OnClosedAction += OnTopCenterBannerClosed;
			adMobBanner.OnFailedLoadingAction += OnTopCenterBannerFailedLoading;
			adMobBanner.OnOpenedAction += OnTopCenterBannerOpened;
			adMobBanner.OnLeftApplicationAction += OnTopCenterBannerLeftApplication;
		}
	}

	/// <summary>
	/// Replaces the positioned banner with one anchored to the lower left and attaches the
	/// bottom-left handlers.
	/// </summary>
	public void CreateBannerBottomLeft()
	{
		BannerDestroy();
		adMobBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerLeft, GADBannerSize.BANNER);
		if (adMobBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobBannerBottomLeft.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobBanner.OnClosedAction += OnBottomLeftBannerClosed;
			adMobBanner.OnFailedLoadingAction += OnBottomLeftBannerFailedLoading;
			adMobBanner.OnOpenedAction += OnBottomLeftBannerOpened;
			adMobBanner.OnLeftApplicationAction += OnBottomLeftBannerLeftApplication;
		}
	}

	/// <summary>
	/// Replaces the positioned banner with one anchored to the lower center and attaches the
	/// bottom-center handlers.
	/// </summary>
	public void CreateBannerBottomCenter()
	{
		BannerDestroy();
		adMobBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
		if (adMobBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobBannerBottomCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobBanner.OnClosedAction += OnBottomCenterBannerClosed;
			adMobBanner.OnFailedLoadingAction += OnBottomCenterBannerFailedLoading;
			adMobBanner.OnOpenedAction += OnBottomCenterBannerOpened;
			adMobBanner.OnLeftApplicationAction += OnBottomCenterBannerLeftApplication;
		}
	}

	/// <summary>
	/// Replaces the positioned banner with one anchored to the lower right and attaches the
	/// bottom-right handlers.
	/// </summary>
	public void CreateBannerBottomRight()
	{
		BannerDestroy();
		adMobBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerRight, GADBannerSize.BANNER);
		if (adMobBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerBottomRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobBanner.OnClosedAction += OnBottomRightBannerClosed;
			adMobBanner.OnFailedLoadingAction += OnBottomRightBannerFailedLoading;
			adMobBanner.OnOpenedAction += OnBottomRightBannerOpened;
			adMobBanner.OnLeftApplicationAction += OnBottomRightBannerLeftApplication;
		}
	}

	/// <summary>
	/// Hide, Show and Refresh act on the current positioned banner and do nothing when the slot is
	/// empty.
	/// </summary>
	public void BannerHide()
	{
		if (adMobBanner != null)
		{
			adMobBanner.Hide();
		}
	}

	public void BannerShow()
	{
		if (adMobBanner != null)
		{
			adMobBanner.Show();
		}
	}

	public void BannerRefresh()
	{
		if (adMobBanner != null)
		{
			adMobBanner.Refresh();
		}
	}

	/// <summary>
	/// Covers both AdMob slots; InMobi banners are removed only through TriggerAds or
	/// ShowInMobiBanner.
	/// </summary>
	public void DestoryAllBanners()
	{
		BannerDestroy();
		AdMobSmartBannerDestroy();
	}

	public void HideAllBanners()
	{
		BannerHide();
		SmartBannerHide();
	}

	public void RefreshAllBanners()
	{
		BannerRefresh();
		AdMobSmartBannerRefresh();
	}

	/// <summary>
	/// Destroys the banner by its id and clears the field, so repeated calls, and the Hide, Show
	/// and Refresh calls after it, are no-ops.
	/// </summary>
	public void BannerDestroy()
	{
		if (adMobBanner != null)
		{
			SA_Singleton<AndroidAdMobController>.Instance.DestroyBanner(adMobBanner.id);
			adMobBanner = null;
		}
	}

	/// <summary>
	/// The smart-banner counterpart of the positioned banners: it empties its own slot, then
	/// creates a SMART_BANNER at the top center.
	/// </summary>
	public void CreateSmartTop()
	{
		AdMobSmartBannerDestroy();
		adMobSmartBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
		if (adMobSmartBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobSmartTop.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobSmartBanner.OnClosedAction += OnSmartTopBannerClosed;
			adMobSmartBanner.OnFailedLoadingAction += OnSmartTopBannerFailedLoading;
			adMobSmartBanner.OnOpenedAction += OnSmartTopBannerOpened;
			adMobSmartBanner.OnLeftApplicationAction += OnSmartTopBannerLeftApplication;
		}
	}

	/// <summary>
	/// Same as CreateSmartTop, but at the bottom center and with the bottom handlers.
	/// </summary>
	public void CreateSmartBottom()
	{
		AdMobSmartBannerDestroy();
		adMobSmartBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
		if (adMobSmartBanner != null)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdShow").SetEventAction(AdType.AdMobSmartBottom.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			adMobSmartBanner.OnClosedAction += OnSmartBottomBannerClosed;
			adMobSmartBanner.OnFailedLoadingAction += OnSmartBottomBannerFailedLoading;
			adMobSmartBanner.OnOpenedAction += OnSmartBottomBannerOpened;
			adMobSmartBanner.OnLeftApplicationAction += OnSmartBottomBannerLeftApplication;
		}
	}

	public void SmartBannerHide()
	{
		if (adMobSmartBanner != null)
		{
			adMobSmartBanner.Hide();
		}
	}

	public void SmartBannerShow()
	{
		if (adMobSmartBanner != null)
		{
			adMobSmartBanner.Show();
		}
	}

	public void AdMobSmartBannerRefresh()
	{
		if (adMobSmartBanner != null)
		{
			adMobSmartBanner.Refresh();
		}
	}

	/// <summary>
	/// Mirrors BannerDestroy for the smart-banner slot, clearing the field so later calls are
	/// no-ops.
	/// </summary>
	public void AdMobSmartBannerDestroy()
	{
		if (adMobSmartBanner != null)
		{
			SA_Singleton<AndroidAdMobController>.Instance.DestroyBanner(adMobSmartBanner.id);
			adMobSmartBanner = null;
		}
	}

	/// <summary>
	/// Without an incent-completed event, the dismissal is logged as skipped and reported as
	/// Skipped, even for a non-reward interstitial. With one, a reward type redeems while the
	/// marketplace state is active. The next interstitial is then loaded.
	/// </summary>
	private void onInMobiDismissInterstitialScreenEvent()
	{
		if (!inMobiIncentCompleted)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdSkipped").SetEventAction(inMobiInterstitialType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else if (inMobiInterstitialType == AdType.InMobiPreLoadedRewardInterstisial && State<Marketplace_Inactive>.Instance.IsActive)
		{
			Marketplace.Instance.RequestRedeemVideoAward();
		}
		if (OnFullScreenAdClosed != null)
		{
			OnFullScreenAdClosed(inMobiInterstitialType, (!inMobiIncentCompleted) ? ShowResult.Skipped : ShowResult.Finished);
		}
		Debug.Log("onDismissInterstitialScreenEvent");
		InMobiAndroid.loadInterstitial(InMobiID);
	}

	/// <summary>
	/// A failure is reported as a Failed close; no reload is requested here.
	/// </summary>
	private void onInMobiInterstitialFailedEvent(IMErrorCode error)
	{
		if (OnFullScreenAdClosed != null)
		{
			OnFullScreenAdClosed(inMobiInterstitialType, ShowResult.Failed);
		}
		Debug.Log("onInterstitialFailedEvent: " + error);
	}

	private void onInMobiInterstitialInteractionEvent(Dictionary<string, object> data)
	{
		Debug.Log("onInterstitialInteractionEvent");
		Utils.logObject(data);
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(inMobiInterstitialType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private void onInMobiInterstitialLoadedEvent()
	{
		Debug.Log("onInterstitialLoadedEvent");
	}

	private void onInMobiLeaveApplicationEvent()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(inMobiInterstitialType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		Debug.Log("onLeaveApplicationEvent");
	}

	private void onInMobiShowInterstitialScreenEvent()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(inMobiInterstitialType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		Debug.Log("onShowInterstitialScreenEvent");
	}

	/// <summary>
	/// Sets the flag that the following dismiss event reads to report Finished and grant the
	/// reward.
	/// </summary>
	private void onInMobiIncentCompletedEvent(Dictionary<string, object> data)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdCompleted").SetEventAction(inMobiInterstitialType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		inMobiIncentCompleted = true;
		Debug.Log("onIncentCompletedEvent");
		Utils.logObject(data);
	}

	/// <summary>
	/// The InMobi banner callbacks only log analytics, labeled with the banner type stored when the
	/// banner was created.
	/// </summary>
	private void onInMobiBannerInteractionEvent(Dictionary<string, object> data)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(inMobiBannerType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private void onInMobiBannerRequestFailedEvent(IMErrorCode error)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailed").SetEventAction(inMobiBannerType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private void onInMobiBannerRequestSucceededEvent()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(inMobiBannerType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private void onInMobiDismissBannerScreenEvent()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdSkipped").SetEventAction(inMobiBannerType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private void onInMobiShowBannerScreenEvent()
	{
	}

	/// <summary>
	/// Logs AdFailedLoad or AdOpen first, then notifies OnFullScreenAdClosed and OnUnityAdClosed,
	/// then logs skipped or completed. Only a Finished result for one of the two Unity reward types
	/// requests a reward, and only while the Marketplace_Inactive state is active.
	/// </summary>
	private void OnUnityAdResult(ShowResult result)
	{
		if (result == ShowResult.Failed)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(unityAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(unityAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		if (OnFullScreenAdClosed != null)
		{
			OnFullScreenAdClosed(unityAdType, result);
		}
		if (OnUnityAdClosed != null)
		{
			OnUnityAdClosed(result);
		}
		if (result == ShowResult.Skipped)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdSkipped").SetEventAction(unityAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else if (result == ShowResult.Finished)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdCompleted").SetEventAction(unityAdType.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
			if ((unityAdType == AdType.UnityRewardInterstisial || unityAdType == AdType.UnityPreLoadedRewardInterstisial) && State<Marketplace_Inactive>.Instance.IsActive)
			{
				Marketplace.Instance.RequestRedeemVideoAward();
			}
		}
	}

	/// <summary>
	/// Static banner handlers; each logs one analytics category with a fixed ad type and ignores
	/// the banner argument, so they do not depend on the instance slots.
	/// </summary>
	private static void OnCustomBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnCustomBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnCustomBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnCustomBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopLeftBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopLeftBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopLeftBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopLeftBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobBannerCustomXY.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopRightBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobBannerTopRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopRightBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobBannerTopRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopRightBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerTopRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopRightBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobBannerTopRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopCenterBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobBannerTopCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopCenterBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobBannerTopCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopCenterBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerTopCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnTopCenterBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobBannerTopCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomLeftBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobBannerBottomLeft.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomLeftBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobBannerBottomLeft.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomLeftBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerBottomLeft.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomLeftBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobBannerBottomLeft.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomCenterBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobBannerBottomCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomCenterBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobBannerBottomCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomCenterBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerBottomCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomCenterBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobBannerBottomCenter.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomRightBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobBannerBottomRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomRightBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobBannerBottomRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomRightBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobBannerBottomRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnBottomRightBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobBannerBottomRight.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartTopBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobSmartTop.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartTopBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobSmartTop.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartTopBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobSmartTop.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartTopBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobSmartTop.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartBottomBannerClosed(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClosed").SetEventAction(AdType.AdMobSmartBottom.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartBottomBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdFailedLoad").SetEventAction(AdType.AdMobSmartBottom.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartBottomBannerOpened(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdOpen").SetEventAction(AdType.AdMobSmartBottom.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	private static void OnSmartBottomBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AdClicked").SetEventAction(AdType.AdMobSmartBottom.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}
}
