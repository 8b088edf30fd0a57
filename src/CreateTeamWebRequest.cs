/*
 * Declares the shared failure codes for creating a team. Execute takes a team name but starts no
 * request, and ParseResponse returns Succeeded without reading the response.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class CreateTeamWebRequest : WebRequest
{
	public enum CreateTeamFailedReason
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
	};

	public CreateTeamWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();
	}

	public void Execute(string teamName)
	{
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;
		return result;
	}
}
