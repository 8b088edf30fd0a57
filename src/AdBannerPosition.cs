using UnityEngine;

/// <summary>
/// Where an ad banner sits on screen. CustomXY covers any spot not among the six fixed ones.
/// </summary>
public enum AdBannerPosition {
	TopRight,
	TopLeft,
	TopCenter,
	BottomRight,
	BottomLeft,
	BottomCenter,
	CustomXY
}
