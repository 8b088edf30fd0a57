/*
 * Asks the server whether the signed-in user may play a chart's song, sending the song file name
 * and receipt code. A success is turned into MissingOrCorruptContent when the local song or chart
 * state calls for it. Execute does nothing while m_chart is set, and SucceedTask and ErrorTask
 * both reset m_chart to ChartHolder.Chart when the task ends.
 */
using UnityEngine;
using Game;

public class ValidateSongWebRequest : WebRequest
{
	public enum ValidateSongFailedReason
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
		AccountRequired = 13,
		SubscriptionRequired = 14,
		SubscriptionExpired = 15,
		PurchaseRequired = 16,
		RestrcitedAccess = 17,
		MissingOrCorruptContent = 18,
		OfflineValidationFailed = 19,
		OnlineValidationRequired = 20,
		DeviceNotAssociated = 21,
		PendingToS = 22,
		PendingEULA = 23,
		PendingToSAndEULA = 24,
		/// <summary>
		/// The names from here on are aliases that share the values above; for example,
		/// SongUnavailable and BundleSongUnavailable are both 17 and compare equal.
		/// </summary>
		SongUnavailable = RestrcitedAccess,
		ChartUnavailable = OfflineValidationFailed,
		ChartOutdated = OnlineValidationRequired,
		BundleSongUnavailable = RestrcitedAccess,
		OfflineSongUnavailable = OfflineValidationFailed,
		InsufficientCoins = PurchaseRequired,
		MustSubscribe = SubscriptionRequired,
		NoLongerSubscribed = SubscriptionExpired,
		NotLoggedIn = AccountRequired,
		ErrorMustLogin = SessionInvalid,
		ChargingDisabled = MissingOrCorruptContent,
	};

	private Chart m_chart = null;

	public ValidateSongWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();

		// Literal codes 13 to 24 match the enum values above, tying each server string to its
		// failure code.
		RegisterError(13, "ACCOUNT_REQUIRED");
		RegisterError(14, "SUBSCRIPTION_REQUIRED");
		RegisterError(15, "SUBSCRIPTION_EXPIRED");
		RegisterError(16, "PURCHASE_REQUIRED");
		RegisterError(17, "RESTRCITED_ACCESS");
		RegisterError(18, "MISSING_OR_CORRUPT_CONTENT");
		RegisterError(19, "OFFLINE_VALIDATION_FAILED");
		RegisterError(20, "ONLINE_VALIDATION_REQUIRED");
		RegisterError(21, "DEVICE_NOT_ASSOCIATED");
		RegisterError(22, "PENDING_TOS");
		RegisterError(23, "PENDING_EULA");
		RegisterError(24, "PENDING_TOS_AND_EULA");
	}

	public void Execute(Chart chart)
	{
		// A call made while m_chart is set is dropped with no error and is not queued.
		if(m_chart.NotNull()) { return; }

		// A null chart fails the task with code 1, Aborted, as a manual stop; ErrorTask then sets
		// m_chart.
		if(chart.Null()) { ErrorTask(1, true); return; }
		m_chart = chart;

		Song song = chart.LinkedSong;

		// An empty file name, receipt code or auth is sent as the text invalid.
		string urlRequest = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("validate_song") +
										"&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
										"&auth=" + (SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid") +
										"&song=" + (song.FileName.Length > 0 ? song.FileName : "invalid") +
										"&receipt_code=" + (!string.IsNullOrEmpty(song.ReceiptCode) ? song.ReceiptCode : "invalid");
		Start(urlRequest, StringHolder.Text);
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;

		return result;
	}

	override protected int ProcessResultCode(int result)
	{
		if(result == Succeeded)
		{
			// Success becomes MissingOrCorruptContent, code 18, when the linked song reports
			// IsSourceReady or the chart reports NeedsRedownload.
			if(m_chart.LinkedSong.IsSourceReady || m_chart.NeedsRedownload) { result = (int)ValidateSongFailedReason.MissingOrCorruptContent; }
		}
		return base.ProcessResultCode(result);
	}

	override protected void SucceedTask(bool success)
	{
		m_chart = ChartHolder.Chart;
		base.SucceedTask(success);
	}

	override protected void ErrorTask(int error, bool manualStop)
	{
		m_chart = ChartHolder.Chart;
		base.ErrorTask(error, manualStop);
	}
}
