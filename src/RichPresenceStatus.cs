/// <summary>
/// What the user is doing, as posted to the server for friends to see.
/// </summary>
public enum RichPresenceStatus
{
	NoChange = -1,
	Offline = 0,
	Online = 1,
	InMeuns = 2,
	SelectingASong = 3,
	Playing = 4,
	ViewingResults = 5,
}
