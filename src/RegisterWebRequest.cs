/// <summary>
/// Registers a new account. Execute escapes the username, email and password into a register query,
/// adds the newsletter flag and the terms and EULA ids held by UserAccountMgr, and starts the
/// request. ParseResponse accepts any reply as success. Five registration errors, covering a taken
/// name or email, format problems and banned substrings, are mapped to codes 13 to 17.
/// </summary>
public class RegisterWebRequest : WebRequest
{
	public RegisterWebRequest()
	{
		
	}
	protected override void SetupErrors()
	{
		base.SetupErrors();
		RegisterError((int)RegisterFailedReason.UsernameTaken, "REGISTRATION_FAILED_NAME_TAKEN");
		RegisterError((int)RegisterFailedReason.EmailTaken, "REGISTRATION_FAILED_EMAIL_TAKEN");
		RegisterError((int)RegisterFailedReason.PasswordFormat, "REGISTRATION_FAILED_PASSWORD_FORMAT");
		RegisterError((int)RegisterFailedReason.BannedUsernameSubString, "REGISTRATION_FAILED_BANNED_USER_SUB_STRING");
		RegisterError((int)RegisterFailedReason.EmailFormat, "REGISTRATION_FAILED_EMAIL_FORMAT");
	}
	
	
	public void Execute(string email, string username, string password, bool newsletter)
	{
		string urlArgs = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("register");
		urlArgs += "&username=" + EscapeArg(username);
		urlArgs += "&email=" + EscapeArg(email);
		urlArgs += "&password=" + EscapeArg(password);
		urlArgs += "&newsletter=" + (newsletter ? "1" : "0");
		// These ids come from UserAccountMgr and not from the caller, so the request sends
		// whatever values it holds at call time.
		urlArgs += "&terms_id=" + SubSystem<UserAccountMgr>.Instance.TosId;
		urlArgs += "&eula_id=" + SubSystem<UserAccountMgr>.Instance.EulaId;
		
		Start(urlArgs, KeepAliveEquivalent.Important);
	}
	
	/// <summary>
	/// Null or empty input becomes an empty string, so EscapeDataString is never given null and the
	/// parameter is still sent with no value. For example, a null username yields "&amp;username=".
	/// </summary>
	private static string EscapeArg(string value)
	{
		return string.IsNullOrEmpty(value) ? string.Empty : System.Uri.EscapeDataString(value);
	}
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		return NetworkErrorType.No_Errors;
	}
	
	public enum RegisterFailedReason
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
		UsernameTaken = 13,
		EmailTaken = 14,
		PasswordFormat = 15,
		BannedUsernameSubString = 16,
		EmailFormat = 17,
	}
}
