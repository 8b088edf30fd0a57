using UnityEngine;

/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
    /// <summary>
	/// This is a special web request that doesn't send a web request of its own.
	/// It posts the offline status, clears the stored credentials and profile,
	/// and then succeeds.
	/// </summary>
	public class LogoutWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			accountManager = (UserAccountMgr)behavior;
		}
		
		/// <summary>
		/// Sends no login request of its own. Only the rich presence post goes out; then local
		/// state is cleared and the task succeeds at once.
		/// </summary>
		public void Execute()
		{
			// Execute builds its URL now, while the account is still loaded, so the post carries
			// this user's id and auth.
			accountManager.SetRichPresenceStatus(RichPresenceStatus.Offline);
			accountManager.RichPresenceRequest.Execute(false);

			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "login_id", -1 );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "login_auth", string.Empty );
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "login_id", -1 );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "login_auth", string.Empty );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "account_email", string.Empty );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "account_password", string.Empty );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "account_username", string.Empty );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "account_pin", string.Empty );
		
			SubSystem<LibraryMgr>.Instance.InvalidateLibrary();
			
			SubSystem<UserAccountMgr>.Instance.PreferredDifficulty = Song.Difficulty.Easy;
			// SaveProfile(true) drops both record links, the avatar and the credentials. It then
			// writes the guest defaults, since no profile is loaded any more.
			SubSystem<UserAccountMgr>.Instance.SaveProfile( true );

			// Clear the temporary local high scores...
			SubSystem<LibraryMgr>.Instance.ClearTemporaryLocalHighScrore();
						
			// OnInitialized hooks OnLogoutSucceeded to this request's OnRequestSucceeded.
			SucceedTask( true );
		}

		protected override int ParseResponse(DbXmlReader curElem)
		{
			return Succeeded;
		}

		protected override void FailTask(bool skipSucceedAfterTask)
		{
			accountManager.StatusPending = true;
			base.FailTask(skipSucceedAfterTask);
		}
		
		protected override void ErrorTask(int overrideErrorCode, bool skipFailAfterTask)
		{
			accountManager.StatusPending = false;
			base.ErrorTask(overrideErrorCode, skipFailAfterTask);
		}
	
		protected override void SucceedTask(bool overrideSucceeded)
		{
			accountManager.StatusPending = false;
			base.SucceedTask(overrideSucceeded);
		}
	}
}
