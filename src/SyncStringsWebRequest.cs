/*
 * Starts a sync_strings request that carries only the action, with no user id or auth. It reports
 * Succeeded without reading any element of the response.
 */
using System;
using UnityEngine;
using Game;

using Random = UnityEngine.Random;

public class SyncStringsWebRequest : WebRequest
{
	public enum SyncStringsFailedReason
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

	public SyncStringsWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();
	}

	public void Execute()
	{
		string urlRequest = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("sync_strings");
		Start(urlRequest, StringHolder.Text);
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;
		return result;
	}
}
