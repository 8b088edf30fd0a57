using System;

/// <summary>
/// The moments at which the awards are checked. AwardsMgr.CheckAwards takes one or more of them.
/// </summary>
[Flags]
public enum AwardCheckTriggers
{
	OnResults = 1,
	OnRestartGameplay = 2,
	OnForceEndGameplay = 4,
	OnEnterMainMenu = 8,
	OnLoggedIn = 16,
	OnAccountCreated = 32
}
