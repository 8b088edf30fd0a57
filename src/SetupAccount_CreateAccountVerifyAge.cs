/*
 * Age check screen for account creation: if the user reports being under age, the flow goes to the
 * failure state; if they confirm they are old enough, it goes on to the terms-of-service check.
 * Both choices play the same confirmation sound.
 */
using UnityEngine;

public class SetupAccount_CreateAccountVerifyAge : Common_VerifyAgeBase<SetupAccount_CreateAccountVerifyAge>
{
    StateBase previousState;

    public SetupAccount_CreateAccountVerifyAge()
    {
    }

    public override void EnterState(StateBase priorState)
    {
        // The prior state is recorded before the base class handles entry.
        previousState = priorState;
        base.EnterState(priorState);
    }

    protected override void OnBtnPress_UnderAge(Btn button)
    {
        AudioMgr.Instance.SFX.Yes.Play();
        StateMachine.GotoState<SetupAccount_CreateAccountVerifyAgeFailed>();
    }

    protected override void OnOldEnoughPressed(Btn button)
    {
        AudioMgr.Instance.SFX.Yes.Play();
        
        StateMachine.GotoState<SetupAccount_CheckTermsOfService>();
    }
}
