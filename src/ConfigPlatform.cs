/// <summary>
/// The kind of build a boot object is configured for.
/// </summary>
public enum ConfigPlatform
{
	Mobile,
	Arcade
}
