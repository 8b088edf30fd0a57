using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// This is a sub-system that keeps the user's Facebook and Twitter sessions: signing in and out,
/// the Facebook user and friends, publish permissions, and sharing results to either service.
/// </summary>
public class SocialMgr : SubSystem<SocialMgr>
{
	/// <summary>
	/// How a result is shared: to Twitter (with or without the prompt), to Facebook, to every service
	/// whose auto-share the user enabled, or through the device's own sharing.
	/// </summary>
	public enum ShareMethod
	{
		Twitter,
		TwitterNoPrompt,
		FacebookNoPrompt,
		AllAutoShareEnabled,
		Other
	}

	public delegate void LoginFinishedEvent(bool succeeded);
	public delegate void PostCompleteEvent(bool succeeded);

	public event LoginFinishedEvent OnFacebookLoginFinished;
	public event LoginFinishedEvent OnTwitterLoginFinished;
	public event PostCompleteEvent OnFacebookPostComplete;
	public event PostCompleteEvent OnTwitterPostComplete;

	/// <summary>
	/// The permissions asked of Facebook at login: the profile, the friends who play, and posting.
	/// </summary>
	public string FacebookPermissions = "public_profile,user_friends,publish_actions";

	/// <summary>
	/// The game's page on Facebook, opened by the like button.
	/// </summary>
	public string FacebookPageUrl = "https://www.facebook.com/rhythmgame.example";

	/// <summary>
	/// Facebook id of the user signed in to Facebook, or null when nobody is.
	/// </summary>
	public string originalId;

	/// <summary>
	/// Name of the user signed in to Facebook.
	/// </summary>
	public string facebookAuthUsername = string.Empty;

	/// <summary>
	/// Facebook ids of the user's Facebook friends who play, to be added as friends in the game;
	/// null until they have been loaded.
	/// </summary>
	public List<string> piendsToAdd;

	protected Dictionary<string, FacebookUserInfo> facebookFriends = new Dictionary<string, FacebookUserInfo>();

	protected bool facebookLoginInProgress;
	protected bool facebookUserDataLoading;
	protected bool twitterLoggedIn;
	protected bool twitterLoginInProgress;
	protected TwitterSNSListener twitterListener;

	protected override void OnInitialized()
	{
		base.OnInitialized();

		twitterListener = gameObject.GetComponent<TwitterSNSListener>();
		if (twitterListener == null)
		{
			twitterListener = gameObject.AddComponent<TwitterSNSListener>();
		}
		twitterListener.OnTwitterLoginStatusChanged = HandleTwitterLoginStatusChanged;
		twitterListener.OnTwitterPostComplete = HandleTwitterPostComplete;
	}

	protected override SocialMgr GetInstance()
	{
		return this;
	}

	#region Facebook
	/// <summary>
	/// Facebook is offered on the mobile platforms.
	/// </summary>
	public bool isFacebookSupported
	{
		get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	public bool IsFacebookLoggedIn
	{
		get { return FB.IsLoggedIn && !string.IsNullOrEmpty(originalId); }
	}

	public bool IsFacebookLoginInProgress
	{
		get { return facebookLoginInProgress; }
	}

	/// <summary>
	/// Posting was asked for at login, so a signed-in user may be posted for.
	/// </summary>
	public bool CurrentUserFacebookPublishPermissions
	{
		get { return IsFacebookLoggedIn; }
	}

	public string FacebookStatusText
	{
		get { return GetStatusText(IsFacebookLoggedIn, facebookLoginInProgress, facebookAuthUsername); }
	}

	public void FacebookLogin()
	{
		if (facebookLoginInProgress || !isFacebookSupported)
		{
			return;
		}
		facebookLoginInProgress = true;
		FB.Login(FacebookPermissions, OnFacebookLoginResult);
	}

	public void FacebookLogout()
	{
		FB.Logout();
		originalId = null;
		facebookAuthUsername = string.Empty;
		piendsToAdd = null;
		facebookFriends.Clear();
	}

	/// <summary>
	/// Loads the signed-in user's name and Facebook friends who play, once per sign-in.
	/// </summary>
	public void LoadFacebookUserDataAsNeeded()
	{
		if (!IsFacebookLoggedIn || facebookUserDataLoading || piendsToAdd != null)
		{
			return;
		}
		facebookUserDataLoading = true;
		FB.API("me?fields=name", HttpMethod.GET, OnFacebookUserLoaded);
	}

	/// <summary>
	/// The Facebook friend with this id, or null if it is not among the friends loaded.
	/// </summary>
	public FacebookUserInfo GetFacebookFriendById(string facebookId)
	{
		FacebookUserInfo friend;
		if (facebookId != null && facebookFriends.TryGetValue(facebookId, out friend))
		{
			return friend;
		}
		return null;
	}

	public void FacebookInviteFriends()
	{
		FB.AppRequest(Localize.GetText("FACEBOOK_INVITE_FRIENDS_DESC"), OnFacebookInviteResult);
	}

	public void FacebookLikePage()
	{
		Application.OpenURL(FacebookPageUrl);
	}

	void OnFacebookLoginResult(FBResult result)
	{
		facebookLoginInProgress = false;
		bool succeeded = string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn;
		if (succeeded)
		{
			originalId = FB.UserId;
			LoadFacebookUserDataAsNeeded();
		}
		else
		{
			Debug.Log("SocialMgr: Facebook login failed: " + result.Error);
		}
		if (OnFacebookLoginFinished != null)
		{
			OnFacebookLoginFinished(succeeded);
		}
	}

	void OnFacebookUserLoaded(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			facebookUserDataLoading = false;
			Debug.Log("SocialMgr: Facebook user not loaded: " + result.Error);
			return;
		}
		using (JsonDocument user = JsonDocument.Parse(result.Text))
		{
			JsonElement name;
			if (user.RootElement.TryGetProperty("name", out name))
			{
				facebookAuthUsername = name.GetString();
			}
		}
		FB.API("me/friends?fields=id,first_name,last_name", HttpMethod.GET, OnFacebookFriendsLoaded);
	}

	void OnFacebookFriendsLoaded(FBResult result)
	{
		facebookUserDataLoading = false;
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("SocialMgr: Facebook friends not loaded: " + result.Error);
			return;
		}
		List<string> ids = new List<string>();
		facebookFriends.Clear();
		using (JsonDocument friends = JsonDocument.Parse(result.Text))
		{
			JsonElement data;
			if (friends.RootElement.TryGetProperty("data", out data))
			{
				foreach (JsonElement friend in data.EnumerateArray())
				{
					FacebookUserInfo info = new FacebookUserInfo();
					info.First = GetJsonString(friend, "first_name");
					info.Last = GetJsonString(friend, "last_name");
					string id = GetJsonString(friend, "id");
					facebookFriends[id] = info;
					ids.Add(id);
				}
			}
		}
		piendsToAdd = ids;
	}

	void OnFacebookInviteResult(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("SocialMgr: Facebook invite not sent: " + result.Error);
		}
	}

	void PostToFacebook(string title, string text)
	{
		FB.API("me/feed?message=" + Uri.EscapeDataString(title + " " + text), HttpMethod.POST, OnFacebookPostResult);
	}

	void OnFacebookPostResult(FBResult result)
	{
		bool succeeded = string.IsNullOrEmpty(result.Error);
		if (succeeded)
		{
			SubSystem<UserAccountMgr>.Instance.Stats.FacebookPosts++;
		}
		if (OnFacebookPostComplete != null)
		{
			OnFacebookPostComplete(succeeded);
		}
	}
	#endregion

	#region Twitter
	public bool IsTwitterLoggedIn
	{
		get { return twitterLoggedIn; }
	}

	/// <summary>
	/// A Twitter sign-in allows posting.
	/// </summary>
	public bool CurrentUserTwitterPublishPermissions
	{
		get { return twitterLoggedIn; }
	}

	public string TwitterStatusText
	{
		get { return GetStatusText(twitterLoggedIn, twitterLoginInProgress, string.Empty); }
	}

	public void TwitterLogin()
	{
		if (twitterLoginInProgress)
		{
			return;
		}
		twitterLoginInProgress = true;
		TwitterSNS.Instance().LogIn();
	}

	public void TwitterLogout()
	{
		TwitterSNS.Instance().LogOut();
		twitterLoggedIn = false;
	}

	void HandleTwitterLoginStatusChanged(bool loggedIn)
	{
		bool wasLoggingIn = twitterLoginInProgress;
		twitterLoginInProgress = false;
		twitterLoggedIn = loggedIn;
		if (wasLoggingIn && OnTwitterLoginFinished != null)
		{
			OnTwitterLoginFinished(loggedIn);
		}
	}

	void HandleTwitterPostComplete(bool succeeded)
	{
		if (succeeded)
		{
			SubSystem<UserAccountMgr>.Instance.Stats.TwitterPosts++;
		}
		if (OnTwitterPostComplete != null)
		{
			OnTwitterPostComplete(succeeded);
		}
	}
	#endregion

	#region Sharing
	/// <summary>
	/// Posts the text of a result to the services the method names; each answers through
	/// OnFacebookPostComplete or OnTwitterPostComplete. Auto-share posts only where the user is signed
	/// in and enabled it.
	/// </summary>
	public void ShareScreenshot(ShareMethod method, string title, string text)
	{
		switch (method)
		{
		case ShareMethod.Twitter:
		case ShareMethod.TwitterNoPrompt:
			TwitterSNS.Instance().PostScreenShot(text);
			break;
		case ShareMethod.FacebookNoPrompt:
			PostToFacebook(title, text);
			break;
		case ShareMethod.AllAutoShareEnabled:
			// The Facebook settings' auto-share toggle is the one that writes FacebookAutoFriends.
			if (CurrentUserFacebookPublishPermissions && SubSystem<UserAccountMgr>.Instance.FacebookAutoFriends)
			{
				PostToFacebook(title, text);
			}
			if (CurrentUserTwitterPublishPermissions && SubSystem<UserAccountMgr>.Instance.TwitterAutoPost)
			{
				TwitterSNS.Instance().PostScreenShot(text);
			}
			break;
		case ShareMethod.Other:
			Debug.Log("SocialMgr: no sharing service on this device for: " + text);
			break;
		}
	}
	#endregion

	static string GetStatusText(bool loggedIn, bool loggingIn, string name)
	{
		if (loggingIn)
		{
			return Localize.GetText("SOCIAL_STATUS_CONNECTING");
		}
		if (loggedIn)
		{
			return Localize.GetText("SOCIAL_STATUS_CONNECTED").Replace("{1}", name);
		}
		return Localize.GetText("SOCIAL_STATUS_NOT_CONNECTED");
	}

	static string GetJsonString(JsonElement element, string property)
	{
		JsonElement value;
		return element.TryGetProperty(property, out value) ? value.ToString() : string.Empty;
	}
}
