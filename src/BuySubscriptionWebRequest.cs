/// <summary>
/// Buys a subscription offer. Execute formats a buy_subscription query from the user id, the offer
/// id and the auth value, and then starts it. ParseResponse acts only on an opening Profile tag and
/// then walks the child tags itself until the closing Profile tag. Along the way it stores the
/// parsed server time on UserAccountMgr and updates the platform stats record. Three purchase
/// errors are registered on top of the base set.
/// </summary>
public class BuySubscriptionWebRequest : WebRequest
{
	public BuySubscriptionWebRequest()
	{
		
	}
	
	protected override void SetupErrors()
	{
		base.SetupErrors();
		RegisterError((int)BuySubscriptionFailedReason.OfferNotAvailable, "OFFER_NOT_AVAILABLE");
		RegisterError((int)BuySubscriptionFailedReason.InsufficientFunds, "INSUFFICIENT_FUNDS");
		RegisterError((int)BuySubscriptionFailedReason.ItemNotAvaliable, "ITEM_NOT_AVALIABLE");
	}
	
	public void Execute(string offerId)
	{
		// A null or empty offerId is sent as "invalid", and so is an empty LoginAuth, so every
		// parameter carries a value.
		string urlArgs = string.Format
		(
			"{0}" +
			"&user_id={1}" +
			"&offer_id={2}" +
			"&auth={3}"
			,SubSystem<ConnectionMgr>.Instance.UrlRequestAction("buy_subscription")
			,SubSystem<UserAccountMgr>.Instance.UserId
			,(string.IsNullOrEmpty(offerId) == false) ? offerId : "invalid"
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
			// opening and closing tag
			if (reader.isOpeningTag)
			{
				// The loop advances the shared reader itself. It stops at the closing Profile tag
				// or when Read returns false.
				while (reader.Read())
				{
					if (reader.tagName == "Profile" && reader.isOpeningTag == false)
					{
						break;
					}
					if (reader.tagName == "ServerTime")
					{		
						// If the time is missing or unparseable, ServerTime is set to
						// DateTime.MinValue and the request does not fail; blank content and a
						// string that Parse rejects both give MinValue.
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
					if (reader.tagName == "UserPlatformStats")
					{
						// opening tag
						if (reader.isOpeningTag)
						{
							DbUserPlatformStats user_platform_stats = DbUserPlatformStats.Table.UpdateRecord(reader, new TimeStamp(false));
							if (user_platform_stats == null)
							{
								// A null stats record ends parsing in the middle of Profile and
								// reports Server_Format.
								return NetworkErrorType.Server_Format;
							}
						}
					}
				}
			}
		}
		
		return NetworkErrorType.No_Errors;
	}
	
	public enum BuySubscriptionFailedReason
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
		OfferNotAvailable = 13,
		InsufficientFunds = 14,
		ItemNotAvaliable = 15,
	}
}
