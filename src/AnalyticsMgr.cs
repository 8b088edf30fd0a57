/// <summary>
/// Forwards analytics hits and user-ID changes to the GoogleAnalyticsV3 singleton once it has been
/// set up. OnDelayedInit picks the main or backup tracking code, stamps the bundle identifier and a
/// dotted version string, and initializes the tracker. Only after that does it set m_bInitialized.
/// Every other public method returns without doing anything until that flag is set, so calls made
/// earlier are dropped, not queued. SetUseBackupTracker only changes which code is used if it is
/// called before OnDelayedInit runs.
/// </summary>
public class AnalyticsMgr : SubSystem<AnalyticsMgr>
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString GoogleAnalyticsTracker;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString GoogleAnalyticsBackupTracker;
    /// <summary>
    /// Kept in an obscured type like the tracker codes, and read only once, in OnDelayedInit.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_bUseBackupTracker;
    bool m_bInitialized = false;

    protected override AnalyticsMgr GetInstance()
    {
        return this;
    }

    public void SetUseBackupTracker(bool b)
    {
        m_bUseBackupTracker = b;
    }

    protected override void OnDelayedInit()
    {
        base.OnDelayedInit();
        // The backup code is chosen when it was requested, or when the running package name
        // differs, ignoring case, from the bundleIdentifier configured on the tracker. This
        // comparison has to happen before that field is overwritten below.
        if (m_bUseBackupTracker || (string.Compare(VersionInfo.PackageName, GoogleAnalyticsV3.instance.bundleIdentifier, true) != 0))
        {
            GoogleAnalyticsV3.instance.androidTrackingCode = GoogleAnalyticsBackupTracker;
            GoogleAnalyticsV3.instance.IOSTrackingCode = GoogleAnalyticsBackupTracker;
            GoogleAnalyticsV3.instance.otherTrackingCode = GoogleAnalyticsBackupTracker;
        }
        else
        {
            GoogleAnalyticsV3.instance.androidTrackingCode = GoogleAnalyticsTracker;
            GoogleAnalyticsV3.instance.IOSTrackingCode = GoogleAnalyticsTracker;
            GoogleAnalyticsV3.instance.otherTrackingCode = GoogleAnalyticsTracker;
        }
        GoogleAnalyticsV3.instance.bundleIdentifier = VersionInfo.PackageName;
        // With major 1, minor 4 and patch 2 this gives "1.4.2".
        GoogleAnalyticsV3.instance.bundleVersion = VersionInfo.MajorVersion + "." + VersionInfo.MinorVersion + "." + VersionInfo.PatchVersion;

        GoogleAnalyticsV3.instance.InitializeTracker();
        // Set only after InitializeTracker returns, so the guards in the methods below open only
        // on a configured tracker.
        m_bInitialized = true;
    }

    public void SetUserID(string userId)
    {
        if (!m_bInitialized)
        {
            return;
        }
        GoogleAnalyticsV3.instance.SetUserIDOverride(userId);
    }

    public void LogScreen(string title)
    {
        if (!m_bInitialized)
        {
            return;
        }
        // Convenience overload that builds a screen hit with only the screen name set, then goes
        // through the builder overload.
        var builder = new AppViewHitBuilder().SetScreenName(title);
        LogScreen(builder);
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        if (!m_bInitialized)
        {
            return;
        }
        GoogleAnalyticsV3.instance.LogScreen(builder);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        if (!m_bInitialized)
        {
            return;
        }
        var builder = new EventHitBuilder()
            .SetEventCategory(eventCategory)
            .SetEventAction(eventAction)
            .SetEventLabel(eventLabel)
            .SetEventValue(value);
        LogEvent(builder);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        if (!m_bInitialized)
        {
            return;
        }
        GoogleAnalyticsV3.instance.LogEvent(builder);
    }

    public void LogItem(ItemHitBuilder builder)
    {
        if (!m_bInitialized)
        {
            return;
        }
        GoogleAnalyticsV3.instance.LogItem(builder);
    }

    public void LogTransaction(TransactionHitBuilder builder)
    {
        if (!m_bInitialized)
        {
            return;
        }
        GoogleAnalyticsV3.instance.LogTransaction(builder);
    }

    public void LogSocial(SocialHitBuilder builder)
    {
        if (!m_bInitialized)
        {
            return;
        }
        GoogleAnalyticsV3.instance.LogSocial(builder);
    }

    public void ClearUserId()
    {
        if (!m_bInitialized)
        {
            return;
        }
        GoogleAnalyticsV3.instance.ClearUserIDOverride();
    }

    public bool IsTrackerReady
    {
        get { return m_bInitialized; }
    }
}
