/// <summary>
/// Which network shows an ad and in what form. The names are the ones the server sends in an ad
/// placement's Type and TypeFallbackN tags.
/// </summary>
public enum AdType
{
	None,
	UnityInterstisial,
	UnityRewardInterstisial,
	UnityPreLoadedInterstisial,
	UnityPreLoadedRewardInterstisial,
	AdMobInterstisial,
	AdMobPreLoadedInterstisial,
	AdMobSmartTop,
	AdMobSmartBottom,
	AdMobBannerTopRight,
	AdMobBannerTopLeft,
	AdMobBannerTopCenter,
	AdMobBannerBottomRight,
	AdMobBannerBottomLeft,
	AdMobBannerBottomCenter,
	AdMobBannerCustomXY,
	AppLovinInterstisial,
	AppLovinPreLoadedInterstisial,
	AppLovinPreLoadedVideoInterstisial,
	AppLovinPreLoadedRewardInterstisial,
	InMobiPreLoadedInterstisial,
	InMobiPreLoadedRewardInterstisial,
	InMobiBannerTopLeft,
	InMobiBannerTopCenter,
	InMobiBannerTopRight,
	InMobiBannerCentered,
	InMobiBannerBottomLeft,
	InMobiBannerBottomCenter,
	InMobiBannerBottomRight
}
