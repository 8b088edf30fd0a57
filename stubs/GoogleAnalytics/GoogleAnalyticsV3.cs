// Stand-in for the Google Analytics v3 plug-in's tracker: no hit leaves the machine; once the tracker is
// initialized, each hit is written to the log with the tracking code it would go to.
using UnityEngine;

public sealed class GoogleAnalyticsV3
{
	static GoogleAnalyticsV3 s_Instance;

	public static GoogleAnalyticsV3 instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GoogleAnalyticsV3();
			}
			return s_Instance;
		}
	}

	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;
	public string bundleIdentifier = "";
	public string bundleVersion = "";

	bool m_Initialized;
	string m_UserId;

	public void InitializeTracker()
	{
		m_Initialized = true;
	}

	public void SetUserIDOverride(string userId) { m_UserId = userId; }
	public void ClearUserIDOverride() { m_UserId = null; }

	public void LogScreen(AppViewHitBuilder builder) { Send("screen", builder.ToString()); }
	public void LogEvent(EventHitBuilder builder) { Send("event", builder.ToString()); }
	public void LogItem(ItemHitBuilder builder) { Send("item", builder.ToString()); }
	public void LogTransaction(TransactionHitBuilder builder) { Send("transaction", builder.ToString()); }
	public void LogSocial(SocialHitBuilder builder) { Send("social", builder.ToString()); }

	void Send(string kind, string hit)
	{
		if (m_Initialized)
		{
			Debug.Log("analytics " + androidTrackingCode + " " + kind + (m_UserId != null ? " uid=" + m_UserId : "") + " " + hit);
		}
	}
}
