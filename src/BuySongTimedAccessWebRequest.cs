/// <summary>
/// Defines a timed song access request whose Execute sends nothing and whose ParseResponse reports
/// success for every tag; its failure enumeration is named BuyChartFailedReason.
/// </summary>
public class BuySongTimedAccessWebRequest : WebRequest
{
	public BuySongTimedAccessWebRequest()
	{
		
	}
	protected override void SetupErrors()
	{
		base.SetupErrors();
	}
	
	public void Execute()
	{
	}
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		return NetworkErrorType.No_Errors;
	}
	
	public enum BuyChartFailedReason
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
}
