/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{	
	/// <summary>
	/// This class provides a check request for the terms of service.
	/// If successful, the identifier and legal text are recorded, otherwise they are cleared.
	/// </summary>
	public class CheckTermsOfServiceWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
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
			
			/// <summary>
			/// 13 is the only code specific to this check.
			/// </summary>
			NoActionRequired = 13,
		}
	
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			accountManager = (UserAccountMgr)behavior;
		}

		protected override void SetupErrors()
		{
			base.SetupErrors();			

			// A NO_ACTION_REQUIRED answer from the server ends the request as error 13, not as
			// success.
			RegisterError( (int)CheckTermsOfServiceReason.NoActionRequired, "NO_ACTION_REQUIRED" );
		}

		/// <summary>
		/// Requests the current terms of service for the user.
		/// </summary>
		/// <param name='sendExtraInfo'>
		/// Not used.
		/// </param>
		public void Execute(bool sendExtraInfo = false)
		{
			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "check_terms_of_service" ) + 
					 "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
					 "&auth=" + ( SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid" );
			
			// Cleared before the request starts. A failed check, or a response without an
			// Agreement, therefore leaves id 0 and empty text rather than the previous terms.
			accountManager.tosId = 0;
			accountManager.tosText = string.Empty;
			
			Start( url, string.Empty ); 
		}
		
		/// <summary>
		/// Reads Id and LegalText inside &lt;Agreement&gt; up to its closing tag and always returns
		/// Succeeded. A non-numeric Id throws from Convert.ToInt32.
		/// </summary>
		protected override int ParseResponse(DbXmlReader curElem)
		{
			if ( curElem.tagName == "Agreement" && curElem.isOpeningTag == true )
			{
				while ( curElem.Read() )
				{
					if ( curElem.tagName == "Agreement" && curElem.isOpeningTag == false )
					{
						break;								
					}
					else if ( curElem.tagName == "Id" && curElem.isOpeningTag == true )
					{
						accountManager.tosId = System.Convert.ToInt32( curElem.content );
					}
					else if ( curElem.tagName == "LegalText" && curElem.isOpeningTag == true )
					{
						// Only U+0093 is replaced by a plain double quote; all other characters
						// pass through unchanged.
						accountManager.tosText = curElem.content.Replace("\u0093", "\"");
					}
				}
			}

			return Succeeded;
		}
	}
}
