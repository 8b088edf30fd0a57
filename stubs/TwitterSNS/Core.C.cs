// Stand-in for the TwitterSNS plug-in's calls that SocialMgr makes: nobody can sign in to Twitter on
// this device, so a log-in fails, a log-out is reported, and a post fails, each on the next frame,
// through the agent's events as the plug-in would raise them.
using UnityEngine;

public partial class TwitterSNS
{
	const string NotSignedIn = "Not signed in to Twitter";

	public void LogIn()
	{
		EngineHost.Later(0f, () => TwitterSNSAgent.RaiseUserFailedToLogIn(NotSignedIn));
	}

	public void LogOut()
	{
		EngineHost.Later(0f, TwitterSNSAgent.RaiseUserLoggedOut);
	}

	public void PostScreenShot(string message)
	{
		EngineHost.Later(0f, () => TwitterSNSAgent.RaiseFailedToPostScreenShot(NotSignedIn));
	}
}

public static partial class TwitterSNSAgent
{
	internal static void RaiseUserFailedToLogIn(string error)
	{
		OnUserFailedToLogIn?.Invoke(error);
	}

	internal static void RaiseUserLoggedOut()
	{
		OnUserLoggedOut?.Invoke();
	}

	internal static void RaiseFailedToPostScreenShot(string error)
	{
		OnFailedToPostScreenShot?.Invoke(error);
	}
}
