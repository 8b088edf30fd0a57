/// <summary>
/// Defines a team sync request. Execute ignores its team id and sends nothing, ParseResponse
/// reports success for every tag, and SetupErrors registers only the base error set.
/// </summary>
public class SyncTeamWebRequest : WebRequest
{
    public SyncTeamWebRequest()
    {
    }
    protected override void SetupErrors()
    {
        base.SetupErrors();
    }


    public void Execute(int teamId)
    {
    }


    protected override int ParseResponse(DbXmlReader reader)
    {
        return NetworkErrorType.No_Errors;
    }

    public enum SyncTeamFailedReason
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
