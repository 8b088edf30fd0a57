/// <summary>
/// Result codes that the per-element parse of a request returns.
/// </summary>
public static class NetworkErrorType
{
	public const int No_Errors = WebRequest.Succeeded;

	public const int Server_Format = (int)RequestFailedReason.ServerFormat;
}
