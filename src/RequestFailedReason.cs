/// <summary>
/// The failure codes that every request shares; a request's own codes start at 13.
/// </summary>
public enum RequestFailedReason
{
	Aborted = 1,
	NoConnection = 2,
	NoServer = 3,
	ServerClosed = 4,
	ServerDatabase = 5,
	ServerFormat = 6,
	InvalidParameters = 7,
	SessionInvalid = 8,
	ClientUpdateRequired = 9,

	VictimOfPiracy = 11,

	Unknown = 12,
}
