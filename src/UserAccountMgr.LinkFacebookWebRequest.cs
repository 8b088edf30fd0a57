/*
 * Sends a link_facebook request tying the logged-in account to the social manager's originalId. On
 * success it copies that id into the loaded account record before the base success handling runs.
 */
using System;

/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
    /// <summary>
	/// This class provides a linking request of an account
	/// with their facebook credentials.
	/// </summary>
	public class LinkFacebookWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
		public enum LinkFacebookFailReason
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

		public void Execute()
		{
			// Substitutes "invalid" for an empty auth, and for a null or empty facebook id.
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "link_facebook" ) + 
						 "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
						 "&auth=" + ( SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid" ) +
						 "&facebook_id=" + ( !String.IsNullOrEmpty( SubSystem<SocialMgr>.Instance.originalId ) ? SubSystem<SocialMgr>.Instance.originalId : "invalid" );
			
			Start( url, string.Empty ); 
		}
		
		protected override void SucceedTask(bool overrideSucceeded)
		{
			// IsProfileLoaded is what guarantees accountLink.record is non-null. Without a loaded
			// profile, only the base success handling runs.
			if ( accountManager.IsProfileLoaded ) 
			{
				accountManager.accountLink.record.FacebookUserId = SubSystem<SocialMgr>.Instance.originalId;
			}
			
			// The record is updated before the base call, so anything the base success handling
			// triggers sees the new FacebookUserId.
			base.SucceedTask(overrideSucceeded);
		}
	}
}
