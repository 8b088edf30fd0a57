/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
	/// <summary>
	/// This class provides a request to validate the session of the logged in user
	/// for this device.
	/// </summary>
	public class ValidateSessionWebRequest : WebRequest
	{
		private UserAccountMgr accountManager;
		/// <summary>
		/// Set by each non-guest Execute and read by SucceedTask; the guest path returns before
		/// assigning it, so the earlier value stays.
		/// </summary>
		private bool bTrackAsLogin = false;
		
		public enum ValidateSessionFailedReason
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
			
			VictimOfPiracy = 11,
			
			Unknown = 12,
			
			GuestAccount = 13,
			DeviceNotAssociated = 14,
			
			PendingToS = 15,
			PendingEULA = 16,
			PendingToSAndEULA = 17,
		}
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			accountManager = (UserAccountMgr)behavior;
		}
		
		protected override void SetupErrors()
		{
			base.SetupErrors();
			
			// Registers the guest, device and pending ToS/EULA codes, so callers can tell which
			// agreement still needs accepting.
			RegisterError( (int)ValidateSessionFailedReason.GuestAccount, "GUEST_ACCOUNT" );
			RegisterError( (int)ValidateSessionFailedReason.DeviceNotAssociated, "DEVICE_NOT_ASSOCIATED" );
			
			RegisterError( (int)ValidateSessionFailedReason.PendingToS, "PENDING_TOS" );
			RegisterError( (int)ValidateSessionFailedReason.PendingEULA, "PENDING_EULA" );
			RegisterError( (int)ValidateSessionFailedReason.PendingToSAndEULA, "PENDING_TOS_AND_EULA" );
		}
		
		public void Execute( bool bTrackAsLogin )
		{
			if ( accountManager.IsGuest == true )
			{
				// The server would reject a guest, so fail without a server call.
				ErrorTask( (int)ValidateSessionFailedReason.GuestAccount, true );
				return;
			}

			this.bTrackAsLogin = bTrackAsLogin;

			// track_as_login=1 is only sent when requested; the device fields are appended without
			// escaping.
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "validate_session" ) + 
						 "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
						 "&auth=" + ( SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid" ) +
						 "&device_id=" + UnityEngine.SystemInfo.deviceUniqueIdentifier +
						 "&device_model=" + UnityEngine.SystemInfo.deviceModel +
						 "&device_os=" + UnityEngine.SystemInfo.operatingSystem +
						 ( bTrackAsLogin ? "&track_as_login=1" : string.Empty );
			
			Start( url, string.Empty ); 
		}
		
		protected override int ParseResponse(DbXmlReader curElem)
		{
			// The reply body carries nothing to read, so the outcome depends only on the base
			// result handling.
			return Succeeded;
		}
		
		protected override void SucceedTask(bool overrideSucceeded)
		{
			if ( bTrackAsLogin )
			{
	    		// Runs the login-success path when tracked as login: it clears
	    		// IsCreatingNewAccount, fetches the avatar, sets the Online status and raises
	    		// OnLogin, all before the base success handling.
	    		accountManager.DoLoginRequestSucceeded( true );
			}
			
			base.SucceedTask(overrideSucceeded);
		}
	}
}
