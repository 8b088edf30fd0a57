/// <summary>
/// Sends a store receipt for a coin offer to the server. Execute formats a buy_coin_offer query
/// from the offer id, the receipt, the user id and the auth value, and starts it. ParseResponse
/// updates the platform stats record when that tag arrives and ignores every other tag. Three
/// receipt errors are registered as codes 13 to 15.
/// </summary>
public class ValidateCoinOfferReceiptWebRequest : WebRequest
{
	public ValidateCoinOfferReceiptWebRequest()
	{
		
	}
	
	protected override void SetupErrors()
	{
		base.SetupErrors();
		RegisterError((int)ValidateBuyCoinOfferFailedReason.OfferNotAvailable, "OFFER_NOT_AVAILABLE");
		RegisterError((int)ValidateBuyCoinOfferFailedReason.InvalidReceipt, "INVALID_RECEIPT");
		RegisterError((int)ValidateBuyCoinOfferFailedReason.UnableToValidateReceipt, "UNABLE_TO_VALIDATE_RECEIPT");
	}
	
	public void Execute(string offerId, string receipt)
	{
		var local_receipt = receipt;
		
		// A null or empty offer id or receipt is sent as an empty parameter. Auth behaves
		// differently: an empty LoginAuth falls back to "invalid".
		string urlArgs = string.Format
		(
			"{0}" +
			"&offer_id={1}" +
			"&receipt={2}" +
			"&user_id={3}" +
			"&auth={4}"
			,SubSystem<ConnectionMgr>.Instance.UrlRequestAction("buy_coin_offer")
			,string.IsNullOrEmpty(offerId) == false ? offerId :  string.Empty
			,string.IsNullOrEmpty(local_receipt) == false ? local_receipt : string.Empty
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
				// A null record is treated as a malformed reply and reported as Server_Format.
				var user_platform_stats = DbUserPlatformStats.Table.UpdateRecord(reader, new TimeStamp(false));
				if (user_platform_stats == null)
				{
					return NetworkErrorType.Server_Format;
				}
			}
		}
		
		return NetworkErrorType.No_Errors;
	}
	
	public enum ValidateBuyCoinOfferFailedReason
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
		InvalidReceipt = 14,
		UnableToValidateReceipt = 15,
	}
}
