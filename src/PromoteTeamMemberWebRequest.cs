/// <summary>
/// Defines a team-member promotion request. Execute takes a team id and a user id but sends
/// nothing, and ParseResponse reports success for every tag. Enumeration codes 13 to 15 are not
/// registered in SetupErrors.
/// </summary>
public class PromoteTeamMemberWebRequest : WebRequest
{
	public PromoteTeamMemberWebRequest()
	{
	}
	protected override void SetupErrors()
	{
		base.SetupErrors();
	}
	
	
	public void Execute(int teamId,
	                    int userId)
	{
	}
	
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		return NetworkErrorType.No_Errors;
	}
	
	public enum PromoteTeamMemberFailedReason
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
		CannotPromoteTeamOwner = 14,
		CannotPromoteHigher = 15,
	}
}
