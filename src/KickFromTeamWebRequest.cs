/*
 * Declares failure codes for removing a user from a team, with codes 13 to 16 beyond the shared
 * set. SetupErrors registers no strings for them, Execute starts no request, and ParseResponse
 * returns Succeeded.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class KickFromTeamWebRequest : WebRequest
{
	public enum KickFromTeamFailedReason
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
		Unknown = 12,
		UserNotOnTeam = 13,
		RequiresElevatedPrivileges = 14,
		CannotKickTeamOwner = 15,
		CannotKickTeamOfficer = 16,
	};

	public KickFromTeamWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();
	}

	public void Execute(int userId)
	{
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;
		return result;
	}
}
