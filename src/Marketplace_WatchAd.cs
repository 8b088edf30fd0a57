/*
 * Runs the watch-an-ad step of the marketplace flow. On entry it sends guests to login and sends
 * users whose subscription is not expired to a failure screen. Otherwise it triggers ads and waits
 * for a full-screen ad to close. The close callback detaches itself and maps the Unity Ads result
 * to ad verification or to a configured failure state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class Marketplace_WatchAd : State<Marketplace_WatchAd>
{
    public Marketplace_WatchAd()
        : base()
    {
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        // The checks run in order: guest status first, then subscription. Only a non-guest account
        // with an expired subscription reaches the ad request.
        if (SubSystem<UserAccountMgr>.Instance.IsGuest)
        {
            //-- Send the user to the log-in screen first.
            StateMachine.GotoState(Marketplace_RequireLogin.Instance);
        }
        else if (!SubSystem<UserAccountMgr>.Instance.IsSubscriptionExpired)
        {
            Marketplace_WatchAdFailed.Instance.Configure("NO_MORE_ADS_OVER_VIEW_QUOTA");
            StateMachine.GotoState(Marketplace_WatchAdFailed.Instance);
        }
        else
        {
            // The handler is attached before TriggerAds, so a full-screen close raised while the
            // ad is being shown still reaches this state.
            SubSystem<AdsMgr>.Instance.OnFullScreenAdClosed += OnWatchAdEvent_FullScreenHelper;

            List<AdType> adsResult = SubSystem<AdsMgr>.Instance.TriggerAds("Marketplace_WatchAd.EnterState", true, true);
            if (!SubSystem<AdsMgr>.Instance.IsFullScreenAdType(adsResult, false))
            {
                // No full-screen ad came back, so no close will arrive for this request. The
                // handler is removed so that a later, unrelated full-screen close does not drive
                // this state machine.
                SubSystem<AdsMgr>.Instance.OnFullScreenAdClosed -= OnWatchAdEvent_FullScreenHelper;

                Marketplace_WatchAdFailed.Instance.Configure("NO_ADS_CURRENTLY_AVAILABLE");
                StateMachine.GotoState(Marketplace_WatchAdFailed.Instance);
            }
        }
    }

    protected void OnWatchAdEvent_FullScreenHelper(AdType adType, UnityEngine.Advertisements.ShowResult showResult)
    {
        // Detaching first makes this handler fire once per entry.
        SubSystem<AdsMgr>.Instance.OnFullScreenAdClosed -= OnWatchAdEvent_FullScreenHelper;

        if (showResult == ShowResult.Finished)
        {
            StateMachine.GotoState(Marketplace_VerifyAdWatched.Instance);
        }
        else if (showResult == ShowResult.Skipped)
        {
            Marketplace_WatchAdFailed.Instance.Configure("SKIP_ADS_DISALLOWED");
            StateMachine.GotoState(Marketplace_WatchAdFailed.Instance);
        }
        else
        {
            // Any other result, which in Unity Ads is the Failed value, is reported as no ads
            // being available.
            Marketplace_WatchAdFailed.Instance.Configure("NO_ADS_CURRENTLY_AVAILABLE");
            StateMachine.GotoState(Marketplace_WatchAdFailed.Instance);
        }
    }

    protected void OnWatchAdEvent_UnityHelper(ShowResult showResult)
    {
        SubSystem<AdsMgr>.Instance.OnUnityAdClosed -= OnWatchAdEvent_UnityHelper;

        if (showResult == ShowResult.Finished)
        {
            StateMachine.GotoState(Marketplace_VerifyAdWatched.Instance);
        }
        else if (showResult == ShowResult.Skipped)
        {
            Marketplace_WatchAdFailed.Instance.Configure("SKIP_ADS_DISALLOWED");
            StateMachine.GotoState(Marketplace_WatchAdFailed.Instance);
        }
        else
        {
            Marketplace_WatchAdFailed.Instance.Configure("NO_ADS_CURRENTLY_AVAILABLE");
            StateMachine.GotoState(Marketplace_WatchAdFailed.Instance);
        }
    }
}
