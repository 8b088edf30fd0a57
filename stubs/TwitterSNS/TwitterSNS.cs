// Stand-in for the TwitterSNS plug-in: nobody is signed in to Twitter on this device, so the agent's
// events raised are only the failures and log-outs that the calls in Core.C.cs answer with.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TwitterUserInfo
{
	public string id { get; set; }
	public string screenName { get; set; }
}

public class TwitterTimelineStatus
{
	public string id { get; set; }
	public string dateCreated { get; set; }
	public string text { get; set; }
}

public partial class TwitterSNS
{
	static readonly TwitterSNS s_Instance = new TwitterSNS();

	public static TwitterSNS Instance() { return s_Instance; }

}

public static partial class TwitterSNSAgent
{
	public static event Action OnUserLoggedIn;
	public static event Action<string> OnUserFailedToLogIn;
	public static event Action OnUserLoggedOut;
	public static event Action OnScreenShotPosted;
	public static event Action<string> OnFailedToPostScreenShot;
	public static event Action OnImagePosted;
	public static event Action<string> OnFailedToPostImage;
	public static event Action OnMessagePosted;
	public static event Action<string> OnFailedToPostMessage;
	public static event Action<List<TwitterTimelineStatus>> OnUserTimelineDataArrived;
	public static event Action<string> OnFailedToGetUserTimelineData;
	public static event Action<TwitterUserInfo> OnUserInfoArrived;
	public static event Action<string> OnFailedToGetUserInfo;
	public static event Action<string> OnUserFollowed;
	public static event Action<string, string> OnFailedToFollowUser;

	/// <summary>Keeps the first listener object across scene loads and marks that one was found.</summary>
	public static void RetainGameObject(ref bool instanceFound, GameObject gameObject)
	{
		if (!instanceFound)
		{
			instanceFound = true;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
	}
}
