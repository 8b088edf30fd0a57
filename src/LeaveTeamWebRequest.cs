/// <summary>
/// Defines a team-leave request whose Execute ignores teamId and sends nothing, and whose
/// ParseResponse reports success for any tag; only base errors are registered.
/// </summary>
public class LeaveTeamWebRequest : WebRequest
{
	public LeaveTeamWebRequest()
	{
		
	}
	protected override void SetupErrors()
	{
		base.SetupErrors();
	}
	
	
	public void Execute(int teamId)
	{
	}
	
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		return NetworkErrorType.No_Errors;
	}
	
	public enum LeaveTeamFailedReason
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
		OwnerCanNotLeave = 13,
	}
}
