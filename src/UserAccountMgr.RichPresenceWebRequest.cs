/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
	/// <summary>
	/// This class provides a rich presence request to provide the backend
	/// with the user status and, optionally, the last event.
	/// </summary>
	public class RichPresenceWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
		public enum RichPresenceFailedReason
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
		}
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			accountManager = (UserAccountMgr)behavior;
		}
		
		protected override void SetupErrors()
		{
			base.SetupErrors();
		}

		/// <summary>
		/// The status is sent as its integer value. last_event is added only when bPostLastEvent is
		/// true and a notice is set.
		/// </summary>
		public void Execute( bool bPostLastEvent )
		{
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "rich_presence" ) + 
				 "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
				 "&auth=" + ( SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid" ) +
				 "&last_status=" + (int)accountManager.richPresenceStatus;

   			if ( bPostLastEvent )
   			{
				if ( !string.IsNullOrEmpty( accountManager.lastEventNotice ) )
				{
					url = url + "&last_event=" + accountManager.lastEventNotice;
				}
			}
   			
			Start( url, string.Empty );
		}
	}
}
