using UnityEngine;

/// <summary>
/// What the server and the content files are told about the platform the game runs on.
/// </summary>
public static class PlatformInfo
{
	/// <summary>
	/// Platforms and stores, as the server names them in offers, ad placements and visual offsets.
	/// </summary>
	public enum Type
	{
		Unknown = 0,
		Editor = 1,
		iOS = 2,
		Amazon = 3,
		GooglePlay = 4,
	}

	public const string Device = "android";

	public const string ASSET_BUNDLE_SUFFIX = "android";

	public const Type SCREEN_TYPE = Type.GooglePlay;

	public static string DEVICE_NAME
	{
		get
		{
			return SystemInfo.deviceModel;
		}
	}
}
