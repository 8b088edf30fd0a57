/// <summary>
/// Size of a banner ad in pixels, as the server names it in an ad placement's BannerSize tags.
/// </summary>
public enum AdBannerSize
{
	None,
	Banner320x50,
	Banner300x250,
	Banner468x60,
	Banner728x90
}
