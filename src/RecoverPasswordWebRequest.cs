/// <summary>
/// Asks the server to recover an account by email. Execute builds a recover_account query and
/// starts it, and ParseResponse accepts any reply as success. The invalid-email error string is
/// mapped to code 13.
/// </summary>
public class RecoverPasswordWebRequest : WebRequest
{
	public RecoverPasswordWebRequest()
	{
	}
	
	protected override void SetupErrors()
	{
		base.SetupErrors();
		RegisterError((int)RecoverPasswordFailedReason.InvalidEmail, "RECOVER_PASSWORD_INVALID_EMAIL");
	}
	
	
	public void Execute(string email)
	{
		string urlArgs = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("recover_account");
		// A null or empty email leaves the parameter out entirely. Otherwise the email is
		// percent-escaped, so a space becomes "%20".
		urlArgs += ((string.IsNullOrEmpty(email) == false) ? "&email=" + System.Uri.EscapeDataString(email) : string.Empty);
		
		Start(urlArgs, KeepAliveEquivalent.Important);
	}
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		return NetworkErrorType.No_Errors;
	}
	
	public enum RecoverPasswordFailedReason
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
		InvalidEmail = 13,
	}
}
