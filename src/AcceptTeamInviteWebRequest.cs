/*
 * Declares the failure codes for accepting a team invite. Execute takes a team id but starts no
 * request, SetupErrors keeps only the base registrations, and ParseResponse returns Succeeded
 * without reading the response.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class AcceptTeamInviteWebRequest : WebRequest
{
	public enum AcceptTeamInviteFailedReason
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
		TeamNoLongerExists = 13,
		TeamIsFull = 14,
		RequiresJoinFee = 15,
		ActiveTeamLimitReached = 16,
	};

	public AcceptTeamInviteWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();
	}

	public void Execute(int teamId)
	{
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;
		return result;
	}
}
