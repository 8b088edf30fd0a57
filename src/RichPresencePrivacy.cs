/// <summary>
/// Who may see a player's online status; an account starts at Friends.
/// </summary>
public enum RichPresencePrivacy
{
	Nobody = 0,
	Friends = 1,
	Everyone = 2,
}
