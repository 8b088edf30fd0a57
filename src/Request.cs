using UnityEngine;

/// <summary>
/// A download queued by its owner, which polls it, counts down its timeout and sets its handle.
/// </summary>
public class Request
{
	public WWW www { get; set; }

	public RequestHandle handle { get; private set; }

	/// <summary>
	/// Seconds left before the request counts as timed out.
	/// </summary>
	public float Timeout = 30.0f;

	public Request()
	{
		handle = new RequestHandle();
	}
}
