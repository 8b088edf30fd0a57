/*
 * Relays Twitter callbacks from the static events on TwitterSNSAgent to three public delegate
 * fields that other code can assign, and logs each callback when debug is on. Awake hands the
 * shared _instanceFound flag and this game object to TwitterSNSAgent.RetainGameObject, then calls
 * TwitterSNS.Instance(). OnEnable subscribes fifteen handlers and OnDisable removes the same
 * fifteen, so a disabled listener gets no callbacks. Login success maps to true, while a failed
 * login or a logout maps to false. Timeline and follow results are only logged and never
 * forwarded.
 */
using UnityEngine;
using System.Collections.Generic;

public class TwitterSNSListener : MonoBehaviour 
{
	public delegate void TwitterLoginStatusChangedEvent(bool bLoggedIn);
	public delegate void TwitterPostCompleteEvent(bool succeeded);
	public delegate void TwitterUserInfoArrivedEvent(string id, string screenName);
	
    /// <summary>
    /// Each delegate is invoked only after a null check, so an unassigned field silently drops the
    /// notification. Because these are plain fields rather than events, assigning with = replaces
    /// any handler set before.
    /// </summary>
    public TwitterLoginStatusChangedEvent OnTwitterLoginStatusChanged = null;
	public TwitterUserInfoArrivedEvent OnTwitterUserInfoArrived = null;
	public TwitterPostCompleteEvent OnTwitterPostComplete = null;
	
	public bool debug = true;
	
    /// <summary>
    /// The flag is static, so it is shared by every listener instance, and it is passed by
    /// reference so RetainGameObject can both read and change it.
    /// </summary>
    private static bool _instanceFound = false;

    // This instance is retained through the duration of the application's life.
    void Awake()
    {
        TwitterSNSAgent.RetainGameObject(ref _instanceFound, gameObject);
        TwitterSNS.Instance();
    }
    void OnEnable()
    {
        // Keep these subscriptions paired one-for-one with the removals in OnDisable. A handler
        // that is never removed keeps this component referenced by the static events after it is
        // disabled or destroyed.
        TwitterSNSAgent.OnUserLoggedIn += OnUserLoggedIn;
        TwitterSNSAgent.OnUserFailedToLogIn += OnUserFailedToLogIn;
        TwitterSNSAgent.OnUserLoggedOut += OnUserLoggedOut;
        TwitterSNSAgent.OnScreenShotPosted += OnScreenShotPosted;
        TwitterSNSAgent.OnFailedToPostScreenShot += OnFailedToPostScreenShot;
        TwitterSNSAgent.OnMessagePosted += OnMessagePosted;
        TwitterSNSAgent.OnFailedToPostMessage += OnFailedToPostMessage;
        TwitterSNSAgent.OnUserInfoArrived += OnUserInfoArrived;
        TwitterSNSAgent.OnFailedToGetUserInfo += OnFailedToGetUserInfo;
        TwitterSNSAgent.OnUserTimelineDataArrived += OnUserTimelineDataArrived;
        TwitterSNSAgent.OnFailedToGetUserTimelineData += OnFailedToGetUserTimelineData;
        TwitterSNSAgent.OnImagePosted += OnImagePosted;
        TwitterSNSAgent.OnFailedToPostImage += OnFailedToPostImage;      
        TwitterSNSAgent.OnUserFollowed += OnUserFollowed;
        TwitterSNSAgent.OnFailedToFollowUser += OnFailedToFollowUser;
    }
    void OnDisable()
    {
        TwitterSNSAgent.OnUserLoggedIn -= OnUserLoggedIn;
        TwitterSNSAgent.OnUserFailedToLogIn -= OnUserFailedToLogIn;
        TwitterSNSAgent.OnUserLoggedOut -= OnUserLoggedOut;
        TwitterSNSAgent.OnScreenShotPosted -= OnScreenShotPosted;
        TwitterSNSAgent.OnFailedToPostScreenShot -= OnFailedToPostScreenShot;   
        TwitterSNSAgent.OnMessagePosted -= OnMessagePosted;
        TwitterSNSAgent.OnFailedToPostMessage -= OnFailedToPostMessage;        
        TwitterSNSAgent.OnUserInfoArrived -= OnUserInfoArrived;
        TwitterSNSAgent.OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
        TwitterSNSAgent.OnUserTimelineDataArrived -= OnUserTimelineDataArrived;
        TwitterSNSAgent.OnFailedToGetUserTimelineData -= OnFailedToGetUserTimelineData;
        TwitterSNSAgent.OnImagePosted -= OnImagePosted;
        TwitterSNSAgent.OnFailedToPostImage -= OnFailedToPostImage;             
        TwitterSNSAgent.OnUserFollowed -= OnUserFollowed;
        TwitterSNSAgent.OnFailedToFollowUser -= OnFailedToFollowUser;
    }

    //
    // - event handlers
    //
    void OnUserLoggedIn()
    {
        if (debug)
            Debug.Log(GetType() + " - OnUserLoggedIn() Fired.");
        if (OnTwitterLoginStatusChanged != null)
            OnTwitterLoginStatusChanged(true);
    }

    /// <summary>
    /// The error text only reaches the log. Subscribers receive just false, the same value
    /// OnUserLoggedOut sends, so they cannot tell a failed login from a logout.
    /// </summary>
    void OnUserFailedToLogIn(string err)
    {      
		if (debug)
            Debug.Log(GetType() + " - OnUserFailedToLogIn() Fired. Error: " + err);
        if (OnTwitterLoginStatusChanged != null)
            OnTwitterLoginStatusChanged(false);
    }

    void OnUserLoggedOut()
    {        
		if (debug)
            Debug.Log(GetType() + " - OnUserLoggedOut() Fired.");
        if (OnTwitterLoginStatusChanged != null)
            OnTwitterLoginStatusChanged(false);
    }
	
    /// <summary>
    /// Screenshot, image and message posts all report through the single OnTwitterPostComplete
    /// delegate with true or false. A subscriber therefore cannot tell which kind of post finished.
    /// </summary>
    void OnScreenShotPosted()
	{
		if (debug)
            Debug.Log(GetType() + " - OnScreenShotPosted() Fired.");
        if (OnTwitterPostComplete != null)
            OnTwitterPostComplete(true);
	}
	
	void OnFailedToPostScreenShot(string err)
	{
		if(debug)
			Debug.Log(GetType() + " - OnFailedToPostScreenShot() Fired. Error: " + err);
		
        if (OnTwitterPostComplete != null)
            OnTwitterPostComplete(false);
	}

	void OnImagePosted()
	{
		if (debug)
            Debug.Log(GetType() + " - OnImagePosted() Fired.");
        if (OnTwitterPostComplete != null)
            OnTwitterPostComplete(true);
	}
	
	void OnFailedToPostImage(string err)
	{
		if(debug)
			Debug.Log(GetType() + " - OnFailedToPostImage() Fired. Error: " + err);
		
        if (OnTwitterPostComplete != null)
            OnTwitterPostComplete(false);
	}
	
	void OnMessagePosted()
	{
		if (debug)
            Debug.Log(GetType() + " - OnMessagePosted() Fired.");
        if (OnTwitterPostComplete != null)
            OnTwitterPostComplete(true);
	}
	
	void OnFailedToPostMessage(string err)
	{
		if(debug)
			Debug.Log(GetType() + " - OnFailedToPostMessage() Fired. Error: " + err);
		
        if (OnTwitterPostComplete != null)
            OnTwitterPostComplete(false);
	}
	
	/// <summary>
	/// Nothing is forwarded from here, so with debug off this handler does nothing. A null list is
	/// skipped, and each status is logged with its index, id, creation date and text.
	/// </summary>
	void OnUserTimelineDataArrived(List<TwitterTimelineStatus> statuses)
	{		
		if (debug)
		{
			Debug.Log(GetType() + " - OnUserTimelineDataArrived() Fired.");
			if(statuses != null)
			{
				for(int i = 0; i < statuses.Count; i++)
					Debug.Log ("StatusInfo[" + i + "]: id -> " + statuses[i].id + ", dateCreated -> " + statuses[i].dateCreated + ", text -> " + statuses[i].text);
			}
		}		
	}
	
	void OnFailedToGetUserTimelineData(string err)
	{
		if (debug)
			Debug.Log(GetType() + " - OnFailedToGetUserTimelineData() Fired. Error: " + err);		
	}
	
	/// <summary>
	/// Only the id and screenName are passed on from the user info object.
	/// </summary>
	void OnUserInfoArrived(TwitterUserInfo userInfo)
	{
		if (debug)
			Debug.Log (GetType() + " - OnUserInfoArrived Fired. id -> " + userInfo.id + ", screenName -> " + userInfo.screenName);
		if (OnTwitterUserInfoArrived != null)
			OnTwitterUserInfoArrived(userInfo.id, userInfo.screenName);		
	}
	
	void OnFailedToGetUserInfo(string err)
	{
		if (debug)
			Debug.Log(GetType() + " - OnFailedToGetUserInfo() Fired. Error: " + err);
		// Failure is signalled by sending two empty strings through the success delegate, so
		// subscribers should treat an empty id as an error.
		if (OnTwitterUserInfoArrived != null)
			OnTwitterUserInfoArrived(string.Empty, string.Empty);
	}
	
	/// <summary>
	/// Follow results, whether success or failure, only reach the debug log, and no delegate exists
	/// to forward them.
	/// </summary>
	void OnUserFollowed(string userScreenName)
	{
		if (debug)
			Debug.Log(GetType() + " - OnUserFollowed() Fired. userScreenName: " + userScreenName);
	}
	
	void OnFailedToFollowUser(string userScreenName, string err)
	{
		if (debug)
			Debug.Log(GetType() + " - OnFailedToFollowUser() Fired. userScreenName -> " + userScreenName + ", Error -> " + err);
	}
}
