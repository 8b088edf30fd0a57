/// <summary>
/// The standing of a player account, as the server keeps it; a banned or suspended account cannot log in.
/// </summary>
public enum AccountStatus
{
	Active = 0,
	Suspended,
	Banned,
}
