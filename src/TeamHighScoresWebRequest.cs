/// <summary>
/// Defines a team high-score request. Execute takes a team id and a result count but sends nothing,
/// and ParseResponse reports success for every tag.
/// </summary>
public class TeamHighScoresWebRequest : WebRequest
{
	public TeamHighScoresWebRequest()
	{
		
	}
	protected override void SetupErrors()
	{
		base.SetupErrors();
	}
	
	
	public void Execute(uint teamId,
	                    uint numResults)
	{
	}
	
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		return NetworkErrorType.No_Errors;
	}
	
	public enum TeamHighScoresFailedReason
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
