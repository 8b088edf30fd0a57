/// <summary>
/// The outcome of a queued request, compared by reference with the handle it was given.
/// </summary>
public class RequestHandle
{
	public enum Status
	{
		Pending,
		Succeeded,
		Failed,
	}

	public Status status = Status.Pending;

	public string error = string.Empty;
}
