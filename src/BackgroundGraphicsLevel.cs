/// <summary>
/// The detail of the gameplay background, stored as an int in the prefs. Off and Disabled are the
/// same level: no background is loaded.
/// </summary>
public enum BackgroundGraphicsLevel
{
	Disabled = 0,
	Off = Disabled,
	Low = 1,
	Medium = 2,
	High = 3,
	VeryHigh = 4,
}
