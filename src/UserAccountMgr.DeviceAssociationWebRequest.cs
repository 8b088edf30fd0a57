/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
	/// <summary>
	/// This class provides a request to associate the device with the logged in account.
	/// </summary>
	public class DeviceAssociationWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;

		public enum DeviceAssociationFailedReason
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
			
			TooManyRequests = 13,
		}
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			// Execute reads UserId and LoginAuth through accountManager, so Init must be called
			// first.
			accountManager = (UserAccountMgr)behavior;
		}

		protected override void SetupErrors()
		{
			base.SetupErrors();
			
			// Adds the server's too-many-requests code to the base error table.
			RegisterError( (int)DeviceAssociationFailedReason.TooManyRequests, "DEVICE_ASSOCIATION_FAILED_TOO_MANY_REQUESTS" );
		}
		
		public void Execute()
		{
			// The user id, the auth ("invalid" when empty), and Unity's device identifier, model
			// and OS strings are appended without escaping.
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "associate_device" ) +
				"&user_id=" + accountManager.UserId +
				"&auth=" + ( accountManager.LoginAuth.Length > 0 ? accountManager.LoginAuth : "invalid" ) +
				"&device_id=" + UnityEngine.SystemInfo.deviceUniqueIdentifier +
				"&device_model=" + UnityEngine.SystemInfo.deviceModel +
				"&device_os=" + UnityEngine.SystemInfo.operatingSystem;
			
			Start( url, string.Empty );
		}
	}
}
