using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary> Manages the connection status between the client device and the server. </summary>
public class ConnectionMgr : SubSystem<ConnectionMgr>
{
	/// <summary> Simulate offline mode. </summary>
	public bool SimulateOfflineMode;

	/// <summary> The server database. </summary>
	public EServerDatabase ServerDatabase = EServerDatabase.Live;
	/// <summary> Server Database enumeration. </summary>
	public enum EServerDatabase
	{
		/// <summary> Live database. </summary>
		Live,
		/// <summary> Test database. </summary>
		Test,
		/// <summary> Development database. </summary>
		Dev
	};

	/// <summary>
	/// Request is the path segment UrlRequestAction places after ServerBaseUrl for every request
	/// action.
	/// </summary>
	public ObscuredString host;
	public ObscuredString Login;
	public ObscuredString Register;
	public ObscuredString Game;
	public ObscuredString Content;
	public ObscuredString Transaction;
	public ObscuredString User;
	public ObscuredString Request;
	public ObscuredString Status;

	protected String ProtocolPrefix = "https://";

	public String ServerBaseUrl
	{
			get {
					// The base URL is ProtocolPrefix + host + "/live/", "/test/" or "/dev/". Any
					// value outside the enum falls back to "/live/".
					switch (ServerDatabase) {
					case EServerDatabase.Live:
							return ProtocolPrefix + (string)host + "/live/";
					case EServerDatabase.Test:
							return ProtocolPrefix + (string)host + "/test/";
					case EServerDatabase.Dev:
							return ProtocolPrefix + (string)host + "/dev/";
					default:
							return ProtocolPrefix + (string)host + "/live/";
					}
			}
	}

	/// <summary> Initializes this instance. </summary>
	protected override void OnInitialized()
	{
		base.OnInitialized();

		// This overrides any ServerDatabase value set before initialization, so the poller always
		// starts against the live path.
		ServerDatabase = EServerDatabase.Live;

		// Start polling the server.
		StartCoroutine(PollServerStatus());
	}

	/// <summary> Builds the URL for a request action. </summary>
	/// <param name="action"> The action. </param>
	/// <returns> The URL of the request action. </returns>
	public string UrlRequestAction(string action)
	{
		// The action is appended as given. VersionQuery begins with "&", so its parameters follow
		// the action in the query.
		return ServerBaseUrl + (string)Request + "?action=" + action + VersionQuery;
	}

	/// <summary> Gets the client version parameters appended to every request. </summary>
	public string VersionQuery
	{
			get {
					return "&platform=" + PlatformInfo.Device
					+ "&major=" + VersionInfo.MajorVersion
					+ "&minor=" + VersionInfo.MinorVersion
					+ "&fix=" + VersionInfo.PatchVersion
					+ "&package=" + (string)VersionInfo.PackageName
					+ "&store=" + VersionInfo.ErrorCountValue
					+ "&source=" + VersionInfo.ErrorCodeValue
					+ "&dex=" + (string)VersionInfo.DexHash
					+ "&lib_unity=" + (string)VersionInfo.UnityLibHash
					+ "&lib_mono=" + (string)VersionInfo.MonoLibHash
					+ "&inj=" + (VersionInfo.CaughtInj ? 1 : 0);
			}
	}

	/// <summary> Returns this instance. </summary>
	protected override ConnectionMgr GetInstance()
	{
		return this;
	}

	/// <summary> Periodically pings the server. </summary>
	protected IEnumerator PollServerStatus()
	{
		// Each cycle is 10 s spent waiting out sign-in, then 30 s unless offline mode is
		// simulated, then the ping, then 10 s. A normal cycle is therefore about 40 s plus the
		// request time.
		yield return new WaitForSeconds(2.0f);

		while (true)
		{
			// Wait until signing in has finished.
			while (SubSystem<UserAccountMgr>.Instance.LoginRequest.httpRequest)
				yield return new WaitForSeconds(10);

			// Wait longer between pings while not simulating offline mode.
			if (!SimulateOfflineMode)
				yield return new WaitForSeconds(30);

			// The 8 s window starts before the request is sent. If the request alone takes longer
			// than that, the loop body never runs and no pong is recorded.
			var StartTime = Time.realtimeSinceStartup;
			var PongReceived = false;
			WWW PingRequest = new WWW(UrlRequestAction("ping"));
			PingRequest.threadPriority = ThreadPriority.Low;
			yield return PingRequest;
			// The response counts as a pong only when it has no error and its text contains
			// "pong".
			while (Time.realtimeSinceStartup - StartTime < 8)
			{
				if (PingRequest.isDone)
				{
					if (PingRequest.error == null && PingRequest.text != null)
					{
						if (PingRequest.text.Contains("pong"))
						{
							PongReceived = true;
							break;
						}
					}
				}

				yield return new WaitForSeconds(0.01f);
			}

			// A missed pong leaves both flags as they were; only a pong changes them. A pong also
			// turns simulated offline mode off.
			if (PongReceived)
			{
				_serverReachable = true;
				_connected = true;
				SimulateOfflineMode = false;
			}

			yield return new WaitForSeconds(10.0f);
		}
	}

	private bool _connected = false;

	private bool _serverReachable = false;

	public bool IsServerReachable
	{
		get { return _serverReachable; }
	}

	public bool IsNetworkAvailable
	{
			get {
					// This uses the same condition as CanConnect. Neither property looks at
					// IsServerReachable.
					if (Application.internetReachability != NetworkReachability.NotReachable && !SimulateOfflineMode) {
							return true;
					}

					return false;
			}
	}

	public bool CanConnect
	{
			get {
					if (Application.internetReachability != NetworkReachability.NotReachable) {
							if (!SimulateOfflineMode) {
									return true;
							}
					}

					return false;
			}
	}

	public bool DebugLogConnectionStatus;
}
