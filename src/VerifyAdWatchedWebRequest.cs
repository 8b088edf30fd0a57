/// <summary>
/// Reports a watched ad to the server. Execute sends a verify_ad_watched query that carries only
/// the user id and the auth value, and ParseResponse updates the platform stats record from the
/// reply. The quota and validation failures map to codes 13 and 14.
/// </summary>
public class VerifyAdWatchedWebRequest : WebRequest
{
	public VerifyAdWatchedWebRequest()
	{
		
	}
	
	protected override void SetupErrors()
	{
		base.SetupErrors();
		RegisterError((int)VerifyAdWatchedFailedReason.ExceedsQuota, "EXCEEDS_QUOTA");
		RegisterError((int)VerifyAdWatchedFailedReason.UnableToValidate, "UNABLE_TO_VALIDATE");
	}
	
	public void Execute()
	{
		// An empty LoginAuth is sent as "invalid", so the auth parameter always has a value.
		string urlArgs = string.Format
		(
			"{0}" +
			"&user_id={1}" +
			"&auth={2}"
			,SubSystem<ConnectionMgr>.Instance.UrlRequestAction("verify_ad_watched")
			,SubSystem<UserAccountMgr>.Instance.UserId
			,(SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0) ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid"
		);
		
		Start(urlArgs, KeepAliveEquivalent.Important);
	}
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		if (reader.tagName == "UserPlatformStats")
		{
			// opening tag
			if (reader.isOpeningTag)
			{
				// A null record is reported as Server_Format. Any other tag is ignored and counts
				// as success.
				var user_platform_stats = DbUserPlatformStats.Table.UpdateRecord(reader, new TimeStamp(false));
				if (user_platform_stats == null)
				{
					return NetworkErrorType.Server_Format;
				}
			}
		}
		
		return NetworkErrorType.No_Errors;
	}
	
	public enum VerifyAdWatchedFailedReason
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
		ExceedsQuota = 13,
		UnableToValidate = 14,
	}
}
