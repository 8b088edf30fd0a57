/*
 * Pulls the logged-in user's profile with sync_profile, optionally sending a changed country flag.
 * It applies the returned server time, global rank figures, and account and platform-stats records
 * to the manager. Guests are rejected locally with GuestAccountNotAllowed and no request.
 * PrepareHighScore clears two per-response flags, and ProcessResultCode turns a successful result
 * into Unknown unless both records were applied. Success saves the profile without clearing it.
 */
using System;

/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
	/// <summary>
	/// This class provides a request to pull the profile of the logged in user
	/// from the server.  It is only valid when there is a logged in user.
	/// </summary>
	public class SyncProfileWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;

		public enum SyncProfileFailedReason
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
			
			GuestAccountNotAllowed = 13,
		}
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			accountManager = (UserAccountMgr)behavior;
		}
		
		protected override void SetupErrors()
		{
			base.SetupErrors();
			
			RegisterError( (int)SyncProfileFailedReason.GuestAccountNotAllowed, "GUEST_ACCOUNT_NOT_ALLOWED" );
		}
		
		/// <summary>
		/// Starts a sync request with the current country code of the account.
		/// </summary>
		public void Execute()
		{
			// Passing the current code means the equality check below never adds a flag parameter.
			Execute( SubSystem<UserAccountMgr>.Instance.CountryCode );
		}

		/// <summary>
		/// Starts a sync request, sending the country code if it differs from the account's.
		/// </summary>
		public void Execute( Country.Code code )
		{
			if ( SubSystem<UserAccountMgr>.Instance.IsGuest == true )
			{
				// The server would reject a guest, so fail without a server call.
				ErrorTask( (int)SyncProfileFailedReason.GuestAccountNotAllowed, true );
				return;
			}

			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "sync_profile" ) +
						 "&user_id=" + accountManager.UserId +
						 "&auth=" + ( accountManager.LoginAuth.Length > 0 ? accountManager.LoginAuth : "invalid" );
			
			// The flag is only sent when it differs from the account's own code. The value is
			// code.ToString(), the enum member's name.
			if ( SubSystem<UserAccountMgr>.Instance.CountryCode != code )
			{
				url = url + "&flag=" + code.ToString();
			}
			
			Start( url, string.Empty ); 
		}

		/// <summary>
		/// ParseResponse sets these flags and ProcessResultCode reads them.
		/// </summary>
		bool bProfileTimestampSuccess = false;
		bool bProfileRankSuccess = false;
		
        protected override int PrepareHighScore()
        {
        	// Cleared here so records from an earlier response cannot count toward this one.
        	bProfileTimestampSuccess = false;
        	bProfileRankSuccess = false;
        	
            return base.PrepareHighScore();
        }
		
		protected override int ParseResponse(DbXmlReader curElem)
		{
			int result = Succeeded;
			
			if ( curElem.tagName == "Profile" )
			{
				if ( curElem.isOpeningTag == true )
				{
					while ( curElem.Read() )
					{
						if ( curElem.tagName == "Profile" && curElem.isOpeningTag == false )
						{
							break;	
						}
						
						if ( curElem.tagName == "ServerTime" )
						{		
							if ( string.IsNullOrEmpty( curElem.content ) )
							{
								// An empty value stores DateTime.MinValue. With that value,
								// SubscriptionDaysRemaining falls back to the device's UtcNow.
								accountManager.ServerTime = DateTime.MinValue;
							}
							else
							{
								try
								{
									// The ServerTime setter also clears the cached subscription
									// validity and persists the value as LastKnownServerTime; text
									// that fails to parse stores MinValue instead.
									accountManager.ServerTime = DateTime.Parse(curElem.content);
								}
								catch ( Exception )
								{
									accountManager.ServerTime = DateTime.MinValue;
								}
							}
						}
						else if ( curElem.tagName == "GlobalRankTier" )
						{	
							try
							{
								// A value that fails to parse is ignored, keeping the stored one.
								SubSystem<UserAccountMgr>.Instance.GlobalRankTier = Convert.ToInt32( curElem.content );
							}
							catch (Exception)
							{
							}
						}
						else if ( curElem.tagName == "GlobalRank" )
						{					
							try
							{
								SubSystem<UserAccountMgr>.Instance.GlobalRank = Convert.ToInt32( curElem.content );
							}
							catch (Exception)
							{
							}
						}
						else if ( curElem.tagName == "GlobalTotalRanked" )
						{					
							try
							{
								SubSystem<UserAccountMgr>.Instance.GlobalTotalRanked = Convert.ToInt32( curElem.content );
							}
							catch (Exception)
							{
							}
						}
						else if ( curElem.tagName == "GlobalPoints" )
						{					
							try
							{
								SubSystem<UserAccountMgr>.Instance.GlobalScore = Convert.ToInt32( curElem.content );
							}
							catch (Exception)
							{
							}
						}
						else if ( curElem.tagName == "UserAccount" && curElem.isOpeningTag == true )
						{
							// A non-null return means the account element was applied; the link
							// then resolves to that record.
							DbUserAccount newUserAccount = DbRecord<DbUserAccount>.Table.UpdateRecord( curElem, new TimeStamp( false ) );
							if ( newUserAccount != null )
							{
								bProfileTimestampSuccess = true;
								accountManager.accountLink.Id = newUserAccount.Id;
							}
						}
						else if ( curElem.tagName == "UserPlatformStats" && curElem.isOpeningTag == true )
						{
							// A non-null return means the stats element was applied; the link then
							// resolves to that record.
							DbUserPlatformStats newUserPlatformStats = DbRecord<DbUserPlatformStats>.Table.UpdateRecord( curElem, new TimeStamp( false ) );
							if ( newUserPlatformStats != null )
							{
								bProfileRankSuccess = true;
								accountManager.platformStatsLink.Id = newUserPlatformStats.Id;
							}
						}
					}
				}
			}
			
			return result;
		}

		protected override int ProcessResultCode( int result )
		{
			if ( result == Succeeded )
			{
				// Either record missing, for example a Profile element with no UserPlatformStats,
				// reports Unknown instead of Succeeded.
				if ( bProfileRankSuccess == false || bProfileTimestampSuccess == false )
				{
					return (int)SyncProfileFailedReason.Unknown;
				}
			}
			
			return result;
		}
		
		protected override void SucceedTask(bool overrideSucceeded)
		{
			// Persists the refreshed records without clearing the session.
			accountManager.SaveProfile( false );
			base.SucceedTask(overrideSucceeded);
		}
	}
}
