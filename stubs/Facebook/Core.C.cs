// Stand-in for the Facebook SDK calls that SocialMgr makes: nobody is signed in to Facebook on this
// device and nobody can sign in, so every login, request and graph call is answered on the next frame
// with an error.
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod
{
	GET,
	POST
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	const string NotSignedIn = "Not signed in to Facebook";

	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static string UserId
	{
		get { return string.Empty; }
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Answer(callback);
	}

	public static void Logout()
	{
	}

	public static void AppRequest(string message, FacebookDelegate callback)
	{
		Answer(callback);
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		Answer(callback);
	}

	static void Answer(FacebookDelegate callback)
	{
		if (callback != null)
		{
			EngineHost.Later(0f, () => callback(new FBResult(string.Empty, NotSignedIn)));
		}
	}
}
