/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
	/// <summary>
	/// This class provides a verify request for new account credentials.
	/// This request does not create the account, but rather tests to see if 
	/// these values will work at the point of the call.
	/// </summary>
	public class CheckNewAccountCredentialsWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
		/// <summary>
		/// 13 to 17 are the registration failures this check can report; SetupErrors maps each one
		/// to its text key.
		/// </summary>
		public enum CheckNewAccountCredentialsReason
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
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			accountManager = (UserAccountMgr)behavior;
		}
		
		protected override void SetupErrors()
		{
			base.SetupErrors();			
			
			RegisterError( (int)CheckNewAccountCredentialsReason.UsernameTaken, "REGISTRATION_FAILED_NAME_TAKEN" );
			RegisterError( (int)CheckNewAccountCredentialsReason.EmailTaken, "REGISTRATION_FAILED_EMAIL_TAKEN" );
			RegisterError( (int)CheckNewAccountCredentialsReason.PasswordFormat, "REGISTRATION_FAILED_PASSWORD_FORMAT" );
			RegisterError( (int)CheckNewAccountCredentialsReason.BannedUsernameSubString, "REGISTRATION_FAILED_BANNED_USER_SUB_STRING" );
			RegisterError( (int)CheckNewAccountCredentialsReason.EmailFormat, "REGISTRATION_FAILED_EMAIL_FORMAT" );
		}
		
		/// <summary>
		/// Only tests the values; no account is made. Each value is percent-escaped so characters
		/// such as &amp; or = cannot break the query. A success sets IsCreatingNewAccount through
		/// the handler added in OnInitialized.
		/// </summary>
		public void Execute( string email, string username, string password )
		{
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "check_register_credentials" ) + 
						 "&username=" + System.Uri.EscapeDataString( username ) +
			             "&email=" + System.Uri.EscapeDataString( email ) +	
						 "&password=" + System.Uri.EscapeDataString( password );
			
			Start( url, string.Empty ); 
		}
	}
}
