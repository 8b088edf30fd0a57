/*
 * Logs in with the manager's stored email and password. It then walks the returned Profile element
 * to refresh the account and platform-stats records, the global rank figures, song receipts and
 * per-chart best scores in the user data store. Two flags note whether the UserAccount and
 * UserPlatformStats records were applied; PrepareHighScore clears them, and ProcessResultCode
 * turns an otherwise successful result into Unknown when either is missing. Success clears
 * StatusPending and saves the profile, an error clears it, and a failure sets it.
 */
using UnityEngine;
using System;

/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
	/// <summary>
	/// This class provides a request to login with the stored email and password,
	/// and reads the profile returned by the server.
	/// </summary>
	public class LoginWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
		public enum LoginFailedReason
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
			
			InvalidLoginOrPassword = 13,
			InvalidUsernameOrPin = 14,
			Banned = 15,
			Suspended = 16,
		}
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			accountManager = (UserAccountMgr)behavior;
		}
		
		protected override void SetupErrors()
		{
			base.SetupErrors();			
			
			RegisterError( (int)LoginFailedReason.InvalidUsernameOrPin, "LOGIN_FAILED_INVALID_USERNAME_OR_PIN" );
			RegisterError( (int)LoginFailedReason.InvalidLoginOrPassword, "LOGIN_FAILED_INVALID_LOGIN_OR_PASSWORD" );
			RegisterError( (int)LoginFailedReason.Banned, "LOGIN_FAILED_BANNED" );
			RegisterError( (int)LoginFailedReason.Suspended, "LOGIN_FAILED_SUSPENDED" );
		}
		
		public void Execute()
		{
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "login" );
			
			string escapedEmail = System.Uri.EscapeDataString( accountManager.Email );
			string escapedPassword = System.Uri.EscapeDataString( accountManager.Password );
			
			string loginUrl = System.String.Concat( 
				url, "&email=", escapedEmail, "&password=", escapedPassword );
			
			Start( loginUrl, string.Empty ); 
		}

		/// <summary>
		/// ParseResponse sets these flags and ProcessResultCode reads them.
		/// </summary>
		bool bLoginSuccess = false;
		bool bSubscriptSuccess = false;
		
        protected override int PrepareHighScore()
        {
        	// Resetting here stops a previous response's records from counting toward this one.
        	bLoginSuccess = false;
        	bSubscriptSuccess = false;
        	
            return base.PrepareHighScore();
        }
		
		protected override int ParseResponse(DbXmlReader curElem)
		{
			int result = Succeeded;
			
			// Only a Profile element is handled. Any other tag returns Succeeded with the flags
			// untouched, and ProcessResultCode then turns that into Unknown.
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
						
						if ( curElem.tagName == "UserAccount" && curElem.isOpeningTag == true )
						{
							// A non-null return means the element was applied to the table.
							// Storing its Id on the link makes accountLink.record resolve to it.
							DbUserAccount newUserAccount = DbRecord<DbUserAccount>.Table.UpdateRecord( curElem, new TimeStamp( false ) );
							if ( newUserAccount != null )
							{
								bLoginSuccess = true;
								accountManager.accountLink.Id = newUserAccount.Id;
							}
						}
						else if ( curElem.tagName == "UserPlatformStats" && curElem.isOpeningTag == true )
						{
							DbUserPlatformStats newUserPlatformStats = DbRecord<DbUserPlatformStats>.Table.UpdateRecord( curElem, new TimeStamp( false ) );
							if ( newUserPlatformStats != null )
							{
								bSubscriptSuccess = true;
								accountManager.platformStatsLink.Id = newUserPlatformStats.Id;
							}
						}
						else if ( curElem.tagName == "GlobalRankTier" )
						{	
							// A rank value that fails to parse is ignored, so the previously
							// stored value stays.
							try
							{
								SubSystem<UserAccountMgr>.Instance.GlobalRankTier = Convert.ToInt32( curElem.content );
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
						else if ( curElem.tagName == "Receipts" )
						{
							// Reads every Song entry up to the closing Receipts tag and stores
							// each one that has both an Id and a ReceiptCode; id 17 goes to
							// "SongReceipt_17".
							while ( curElem.Read() )
							{
								if ( curElem.tagName == "Receipts" && curElem.isOpeningTag == false )
								{
									break;	
								}
								
								if ( curElem.tagName == "Song" && curElem.isOpeningTag == true )
								{	
									bool id_tag = false;
									bool receipt_tag = false;
									
									int id_value = -1;
									string receipt_value = "invalid";
									
									while ( curElem.Read() )
									{
										if ( curElem.tagName == "Song" && curElem.isOpeningTag == false )
										{
											break;								
										}
										else if ( curElem.tagName == "Id" && curElem.isOpeningTag == true )
										{
											id_tag = true;
											// This parse has no try block, so a non-numeric Id
											// raises FormatException out of ParseResponse.
											id_value = System.Convert.ToInt32( curElem.content );
										}
										else if ( curElem.tagName == "ReceiptCode" && curElem.isOpeningTag == true )
										{
											receipt_tag = true;
											receipt_value = curElem.content;
										}
									}
				
									if ( id_tag && receipt_tag )
									{
										SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "SongReceipt_" + id_value, receipt_value );
									}
								}
							}
						}
						else if ( curElem.tagName == "UserHighScores" )
						{
							// HighScore entries are only matched once a UserId has been read; the
							// children of earlier entries pass through this loop with no effect.
							bool user_id_tag = false;
							
							int user_id_value = -1;
							
							while ( curElem.Read() )
							{
								if ( curElem.tagName == "UserHighScores" && curElem.isOpeningTag == false )
								{
									break;							
								}
								else if ( curElem.tagName == "UserId" && curElem.isOpeningTag == true )
								{
									user_id_tag = true;
									user_id_value = System.Convert.ToInt32( curElem.content );
								}
								else if ( curElem.tagName == "HighScore" && curElem.isOpeningTag == true && user_id_tag )
								{
									bool id_tag = false;
									bool points_tag = false;
									bool gradeValue_tag = false;
									bool version_tag = false;
									bool scoreVersion_tag = false;
									
									int id_value = -1;
									uint points_value = 0;
									uint gradeValue_value = 0;
									uint version_value = 0;
									uint scoreVersion_value = 0;
									
									while ( curElem.Read() )
									{
										if ( curElem.tagName == "HighScore" && curElem.isOpeningTag == false )
										{
											break;							
										}
										else if ( curElem.tagName == "ChartId" && curElem.isOpeningTag == true )
										{
											id_tag = true;
											id_value = System.Convert.ToInt32( curElem.content );
										}
										else if ( curElem.tagName == "Points" && curElem.isOpeningTag == true )
										{
											points_tag = true;
											points_value = System.Convert.ToUInt32( curElem.content );
										}
										else if ( curElem.tagName == "BestGrade" && curElem.isOpeningTag == true )
										{
											gradeValue_tag = true;
											gradeValue_value = System.Convert.ToUInt32( curElem.content );
										}
										else if ( curElem.tagName == "Version" && curElem.isOpeningTag == true )
										{
											version_tag = true;
											version_value = System.Convert.ToUInt32( curElem.content );
										}
										else if ( curElem.tagName == "ScoringVersion" && curElem.isOpeningTag == true )
										{
											scoreVersion_tag = true;
											scoreVersion_value = System.Convert.ToUInt32( curElem.content );
										}
									}
									
									// Entries missing any of the five fields are dropped.
									if ( id_tag && points_tag && gradeValue_tag && version_tag && scoreVersion_tag )
									{
										DbChart curSong = DbTable<DbChartTable, DbChart>.Instance.FindRecord( id_value );
										// The score is only applied when the chart exists locally
										// and its version equals the server's ScoringVersion.
										if ( curSong != null && curSong.version == scoreVersion_value )
										{
											DbSong nameSong = curSong.ParentSong.record;
											if ( nameSong != null )
											{
												// Keys take the form
												// "BestGrade_<FileName>_<difficulty>_<version>", and
												// the song is also marked played by its file name.
												SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "BestGrade_" + nameSong.FileName + "_" + curSong.difficulty + "_" + curSong.version, (int)gradeValue_value );
												SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "Played_" + nameSong.FileName, 1 );
												SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "BestPoints_" + nameSong.FileName + "_" + curSong.difficulty + "_" + curSong.version, (int)points_value );
												// Only the version key adds the user id, as
												// "Version_<FileName>_<difficulty>_<version>_<userId>".
												SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "Version_" + nameSong.FileName + "_" + curSong.difficulty + "_" + curSong.version + "_" + user_id_value, (int)version_value );
											}
										}
									}
								}
							}
						}
					}
				}
			}
			
			return result;
		}
		
		protected override int ProcessResultCode(int result)
		{
			// A response with a UserAccount but no UserPlatformStats parses as Succeeded, yet it
			// is reported as Unknown here. Non-success codes pass through unchanged.
			if ( result == Succeeded )
			{
				if ( bLoginSuccess == false )
				{
					return (int)LoginFailedReason.Unknown;
				}
				else if ( bSubscriptSuccess == false )
				{
					return (int)LoginFailedReason.Unknown;
				}
			}
			
			return result;			
		}
		
		protected override void FailTask(bool skipSucceedAfterTask)
		{
			// A failure leaves StatusPending true, while an error clears it.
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
			// SaveProfile without clear persists the new ids, auth, xp, coins, level and
			// subscription data before the base success handling.
			accountManager.SaveProfile();
			base.SucceedTask(overrideSucceeded);
		}
	}
}
