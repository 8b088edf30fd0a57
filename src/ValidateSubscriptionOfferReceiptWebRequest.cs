/// <summary>
/// Sends a store receipt for a subscription offer to the server. Execute builds a
/// buy_subscription_offer query from the offer id, the receipt, the user id and the auth value, and
/// starts it. ParseResponse acts only on an opening Profile tag and then advances the reader
/// through the child tags itself. It stores the parsed server time on UserAccountMgr and updates
/// the platform stats record. Tags outside Profile are ignored, and the reply counts as success
/// unless the stats update fails.
/// </summary>
public class ValidateSubscriptionOfferReceiptWebRequest : WebRequest
{
	public ValidateSubscriptionOfferReceiptWebRequest()
	{
		
	}
	
	protected override void SetupErrors()
	{
		base.SetupErrors();
		RegisterError((int)ValidateSubscriptionOfferFailedReason.OfferNotAvailable, "OFFER_NOT_AVAILABLE");
		RegisterError((int)ValidateSubscriptionOfferFailedReason.InvalidReceipt, "INVALID_RECEIPT");
		RegisterError((int)ValidateSubscriptionOfferFailedReason.UnableToValidateReceipt, "UNABLE_TO_VALIDATE_RECEIPT");
	}
	
	public void Execute(string offerId, string receipt)
	{
		var local_receipt = receipt;
		
		// An empty offer id or receipt becomes an empty parameter, while an empty LoginAuth is
		// replaced by "invalid".
		string urlArgs = string.Format
		(
			"{0}" +
			"&offer_id={1}" +
			"&receipt={2}" +
			"&user_id={3}" +
			"&auth={4}"
			,SubSystem<ConnectionMgr>.Instance.UrlRequestAction("buy_subscription_offer")
			,string.IsNullOrEmpty(offerId) == false ? offerId :  string.Empty
			,string.IsNullOrEmpty(local_receipt) == false ? local_receipt : string.Empty
			,SubSystem<UserAccountMgr>.Instance.UserId
			,(SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0) ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid"
		);
		
		Start(urlArgs, KeepAliveEquivalent.Important);
	}
	
	protected override int ParseResponse (DbXmlReader reader)
	{
		// <Profile>
		//   <ServerTime>2013-04-25T02:05:42</ServerTime>
		// </Profile>
		
		if (reader.tagName == "Profile")
		{
			if (reader.isOpeningTag)
			{
				// Reading stops at the closing Profile tag or when the reader runs out of input.
				while (reader.Read())
				{
					if (reader.tagName == "Profile" && reader.isOpeningTag == false)
					{
						break;
					}
					if (reader.tagName == "ServerTime")
					{		
						// A blank or unparseable time leaves ServerTime at DateTime.MinValue and
						// does not fail the request.
						if (string.IsNullOrEmpty(reader.content))
						{
							SubSystem<UserAccountMgr>.Instance.ServerTime = System.DateTime.MinValue;
						}
						else
						{
							try
							{
								SubSystem<UserAccountMgr>.Instance.ServerTime = System.DateTime.Parse(reader.content);
							}
							catch
							{
								SubSystem<UserAccountMgr>.Instance.ServerTime = System.DateTime.MinValue;
							}
						}
					}
					else if (reader.tagName == "UserPlatformStats")
					{
						// opening tag
						if (reader.isOpeningTag)
						{
							var user_platform_stats = DbUserPlatformStats.Table.UpdateRecord(reader, new TimeStamp(false));
							if (user_platform_stats == null)
							{
								// Returning here leaves the remaining Profile tags unread and
								// reports the reply as malformed.
								return NetworkErrorType.Server_Format;
							}
						}
					}
				}
			}
		}
		
		return NetworkErrorType.No_Errors;
	}
	
	public enum ValidateSubscriptionOfferFailedReason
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
		/// Codes 13 to 15 match the strings registered in SetupErrors.
		/// </summary>
		OfferNotAvailable = 13,
		InvalidReceipt = 14,
		UnableToValidateReceipt = 15,
	}
}
