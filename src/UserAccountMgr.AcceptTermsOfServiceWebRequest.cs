/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{	
	/// <summary>
	/// This class provides an accept request for the terms of service last received from the server.
	/// </summary>
	public class AcceptTermsOfServiceWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
		/// <summary>
		/// Codes 1 to 9 and 12 carry the same numbers in every request class of UserAccountMgr;
		/// keep them in step when editing one of them.
		/// </summary>
		public enum CheckTermsOfServiceReason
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
		/// Sends the acceptance of the current terms of service id for the user.
		/// </summary>
		/// <param name='sendExtraInfo'>
		/// Not used.
		/// </param>
		public void Execute(bool sendExtraInfo = false)
		{
			// An empty auth is sent as "invalid" so the parameter always has a value. TosId is
			// whatever the last terms check stored, or 0 when that check read no Id.
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "accept_terms_of_service" ) + 
					 "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
					 "&auth=" + ( SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid" ) +
					 "&agreement_id=" + SubSystem<UserAccountMgr>.Instance.TosId;
			
			Start( url, string.Empty ); 
		}
	}
}
