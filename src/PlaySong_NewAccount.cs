/*
 * Account-creation screen during song play: registering goes on to the creating-account state, and
 * back returns to whichever state opened this screen.
 */
using UnityEngine;

public class PlaySong_NewAccount : Common_CreateAccountBase<PlaySong_NewAccount>
{
    StateBase prevState;

    public override void OnRegister(Btn btn)
    {
        base.OnRegister(btn);
        StateMachine.GotoState(PlaySong_CreatingAccount.Instance);
    }

    protected override void OnBackPressed()
    {
        StateMachine.GotoState(prevState.GetStateName());
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        // Kept so that OnBackPressed returns to whichever state opened this screen.
        prevState = priorState;
    }
}
