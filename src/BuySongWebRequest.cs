/// <summary>
/// Buys a song from the server. Execute remembers the song, builds a buy_song query from the song's
/// file name, the user id and the auth value, and starts the request. ParseResponse is then handed
/// tags from the reply: a Receipt tag's content is stored on the remembered song, and a
/// UserPlatformStats tag updates the stats record. The failure and error paths drop the remembered
/// song before passing control to the base class.
/// </summary>
public class BuySongWebRequest : WebRequest
{
	private Song _songPurchased = null;
	
	public BuySongWebRequest()
	{
		
	}
	protected override void SetupErrors()
	{
		base.SetupErrors();
		RegisterError((int)BuySongFailedReason.InsufficientFunds, "INSUFFICIENT_FUNDS");
		RegisterError((int)BuySongFailedReason.ItemNotAvaliable, "ITEM_NOT_AVALIABLE");
		RegisterError((int)BuySongFailedReason.AlreadyOwned, "ALREADY_OWNED");
	}
	
	
	public void Execute(Song s)
	{
		// Kept so that ParseResponse can attach the receipt code to this song.
		_songPurchased = s;
		
		string urlArgs = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("buy_song");
		urlArgs += "&song=" + s.FileName;
		urlArgs += "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId;
		// An empty LoginAuth is sent as the literal "invalid", so the auth parameter always has a
		// value.
		urlArgs += "&auth=" + ((SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0) ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid");
		
		Start(urlArgs, KeepAliveEquivalent.Important);
	}
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		if (reader.tagName == "Receipt")
		{
			// opening tag
			if (reader.isOpeningTag)
			{
				if(_songPurchased.NotNull())
				{
					_songPurchased.ReceiptCode = reader.content;
				}
			}
		}
		
		if (reader.tagName == "UserPlatformStats")
		{
			// opening tag
			if (reader.isOpeningTag)
			{
				// A null result from UpdateRecord is treated as a malformed reply and reported as
				// Server_Format.
				DbUserPlatformStats user_platform_stats = DbUserPlatformStats.Table.UpdateRecord(reader, new TimeStamp(false));
				if (user_platform_stats == null)
				{
					return NetworkErrorType.Server_Format;
				}
			}
		}
		
		return NetworkErrorType.No_Errors;
	}
	
	protected override void FailTask(bool was_user_initiated)
	{
		// ParseResponse checks NotNull, so once this is cleared a Receipt tag no longer writes to
		// any song.
		_songPurchased = null;
		base.FailTask(was_user_initiated);
	}	
	
	protected override void ErrorTask(int type, bool is_main_thread_exception)
	{
		_songPurchased = null;
		base.ErrorTask(type, is_main_thread_exception);
	}
	
	public enum BuySongFailedReason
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
		/// <summary>
		/// Codes 13 to 15 extend the shared set and are the ones SetupErrors maps to server error
		/// strings.
		/// </summary>
		InsufficientFunds = 13,
		ItemNotAvaliable = 14,
		AlreadyOwned = 15,
	}
}
