/*
 * Loads the logged-in user's avatar into the owning manager's _loadedAvatar, either from a
 * per-user PNG cache file in the persistent data path or from a get_avatar server request.
 * Execute(true) only reads the cache file and never starts a request. On a server reply,
 * PostResultProcessing treats any finished response without "<Result>" that carries a texture as
 * the image, caches it as PNG and succeeds. Any other reply is parsed as the usual XML result.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// This file is included as part of UserAccountMgr.
/// </summary>
public partial class UserAccountMgr
{
    /// <summary>
	/// This class provides a request to get the avatar of the logged in user,
	/// and caches it on the device.
	/// </summary>
	public class AvatarImgWebRequest : WebRequest
	{
		protected UserAccountMgr accountManager;
		
		public enum AvatarImgFailedReason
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
			
			AccessDenied = 13,
			FileNotFound = 14,
		}
		
		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			// accountManager is read by Execute and PostResultProcessing, so Init must run before
			// either.
			accountManager = (UserAccountMgr)behavior;
		}
		
		protected override void SetupErrors()
		{
			base.SetupErrors();			
			
			// Adds the two avatar-specific server codes on top of the base errors.
			RegisterError( (int)AvatarImgFailedReason.AccessDenied, "ACCESS_DENIED" );
			RegisterError( (int)AvatarImgFailedReason.FileNotFound, "FILE_NOT_FOUND" );
		}
		
		public void Execute(bool useCached = false)
		{
			if ( useCached == true )
			{
				try
				{
					// The cache name uses the user id, so user 42 reads ".../avatar42.png" and the
					// guest id -1 reads "avatar-1.png".
					string cacheMarshalPoint = Application.persistentDataPath + "/avatar" + accountManager.UserId + ".png";
					if ( File.Exists( cacheMarshalPoint ) == true )
					{
						byte[] cachedData = File.ReadAllBytes( cacheMarshalPoint );
						// The 4x4 size is a placeholder; LoadImage resizes the texture to the
						// PNG's dimensions.
						accountManager._loadedAvatar = new Texture2D( 4, 4, TextureFormat.DXT5, false );
						accountManager._loadedAvatar.LoadImage( cachedData );
					}
				}	
				catch ( Exception )
				{
				}
				
				// Returns without calling Start, so the cached path sends no request; an
				// unreadable or missing file leaves the previous avatar in place.
				return;
			}

			string url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction( "get_avatar" ) + 
						 "&user_id=" + accountManager.UserId +
						 "&auth=" + ( accountManager.LoginAuth.Length > 0 ? accountManager.LoginAuth : "invalid" );

			Start( url, string.Empty ); 
		}

        protected override int PostResultProcessing(WWW www, string url)
        {
            int result = Succeeded;
                        
            if (www.isDone == true)
            {
                // A body containing "<Result>" is an XML status reply, such as an error, so only
                // other bodies are tried as an image.
                if ( !www.text.Contains( "<Result>" ) )
                {
                	if ( www.texture != null )
                	{
                	    accountManager._loadedAvatar = www.texture;
                	    
                		try
                		{
                			// The avatar is already assigned before this point, so a failed encode
                			// or write only loses the cache copy.
                			byte[] cachedData = www.texture.EncodeToPNG();
                			File.WriteAllBytes( Application.persistentDataPath + "/avatar" + accountManager.UserId + ".png", cachedData );
                		}	
                		catch ( Exception )
                		{
                		}
                		
                		// Reports success directly and returns, skipping the XML parsing below.
                		SucceedTask( url != null );
                		return result;
                	}
                }
            }
            
            // Error replies, and replies with no texture, fall through to the XML overload, which
            // defers to the base parsing.
            DbXmlReader xmlReader = new DbXmlReader(www.text);
            result = PostResultProcessing(xmlReader);

            return result;
        }

		protected override int PostResultProcessing(DbXmlReader curElem)
		{
			return base.PostResultProcessing( curElem );
		}
	}
}
