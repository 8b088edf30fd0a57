using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Tempory state for countdown on auto send delay
/// </summary>
public class Results_Ready_AutoPostDelay : State<Results_Ready_AutoPostDelay>
{
    private float delayTime = 2.0f;

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        Coroutine coroutine = StartCoroutine(CoCheckIsFirstPlay());
    }

    IEnumerator CoCheckIsFirstPlay()
    {
        /// Hotfix to avoid double posting.
        Results_Ready state = Results_Ready.Instance;
        if (state.AutoShareProcessed == false)
        {
            // Setting the flag before any yield means a later entry finds it true and goes
            // straight to the base state, so the share step opens once per results session.
            state.AutoShareProcessed = true;

            /// Don't autopost if this is a replay from posting stats
            if (!state.HasBestScoreChart && state.IsNewRecord)
            {
                ///if the player has Facebook & will auto-share, wait for the results to be displayed, then post 
                if ((SocialMgr.Instance.CurrentUserFacebookPublishPermissions && UserAccountMgr.Instance.FacebookAutoFriends) ||
                    (SocialMgr.Instance.CurrentUserTwitterPublishPermissions && UserAccountMgr.Instance.TwitterAutoPost))
                {
                    // The delay lets the results appear before sharing starts; a player who left
                    // this state during it is not sent to the share screen.
                    yield return new WaitForSeconds(delayTime);
                    if (!IsActive)
                        yield break;

                    Results_Ready_ShareScreenshot.Instance.Configure(SocialMgr.ShareMethod.AllAutoShareEnabled);
                    StateBase shareState = StateMachine.GotoState(Results_Ready_ShareScreenshot.Instance);
                    yield break;
                }
            }
        }

        // Reached on every path except a started auto-share, including when the flag was already
        // set.
        StateBase baseState = StateMachine.GotoState(Results_Ready_Base.Instance);
    }
}
