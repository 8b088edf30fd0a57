/*
 * A WebRequest subclass that declares numbered failure reasons for a chart-played call. Its
 * ParseResponse returns WebRequest.Succeeded without reading the XML, and OnDestroy only calls the
 * base class.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChartPlayedWebRequest : WebRequest
{
	public enum ChartPlayedWebRequestFailedReason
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
	}

	override protected void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public void Execute()
	{

	}
	
	override protected int ParseResponse(DbXmlReader xml_reader)
	{
		int result = WebRequest.Succeeded;
		
		return result;
	}
}
