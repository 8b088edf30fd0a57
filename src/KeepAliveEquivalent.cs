/// <summary>
/// The second argument of Start for a request that is always downloaded.
/// </summary>
public static class KeepAliveEquivalent
{
	public static readonly string Important = string.Empty;
}
