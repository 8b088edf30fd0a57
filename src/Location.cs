/// <summary>
/// Where content and machines belong: each region is one bit of the region masks the server sends.
/// </summary>
public static class Location
{
	public enum Region
	{
		RestOfWorld = 1 << 30,
	}
}
