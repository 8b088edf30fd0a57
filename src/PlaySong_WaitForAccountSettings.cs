using UnityEngine;

/// <summary>
/// State for when "account settings menu" is launched from this flow (after login).
/// Exit the current flow if the user exits the account settings menu, otherwise proceed to
/// validate state after successfully creating a guest account.
/// </summary>
public class PlaySong_WaitForAccountSettings : State<PlaySong_WaitForAccountSettings>
{
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        // Subscribed on enter and removed on exit, so a close event only drives the flow while
        // this state is active.
        AccountSettings.Instance.OnAccountSettingsClosed += OnSettingsClosedHandler;
    }

    public override void ExitState(StateBase nextState)
    {
        // Unsubscribe before the base exit so a late close event cannot trigger a transition from
        // a state already left.
        AccountSettings.Instance.OnAccountSettingsClosed -= OnSettingsClosedHandler;

        base.ExitState(nextState);
    }

    void OnSettingsClosedHandler()
    {
        // User successfully created a guest account - proceed to validate the song play
        if (SubSystem<UserAccountMgr>.Instance.IsGuest)
        {
            StateMachine.GotoState(State<PlaySong_Validate>.Instance);
        }
        // User abandoned account settings without logging in - exit out of the play flow
        else
        {   
            // A non-guest result is treated as abandoning settings and goes back to requiring
            // login.
            StateMachine.GotoState(State<PlaySong_RequireLogin>.Instance);
        }
    }
}
