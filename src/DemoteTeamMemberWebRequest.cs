/*
 * Declares failure codes for demoting a team member, adding three privilege codes after the shared
 * ones. SetupErrors registers no strings for them, Execute starts no request, and ParseResponse
 * returns Succeeded without reading the response.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class DemoteTeamMemberWebRequest : WebRequest
{
	public enum DemoteTeamMemberFailedReason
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
		RequiresElevatedPrivileges = 13,
		CannotDemoteTeamOwner = 14,
		CannotDemoteLower = 15,
	};

	public DemoteTeamMemberWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();
	}

	public void Execute(int teamId, int userId)
	{
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;
		return result;
	}
}
