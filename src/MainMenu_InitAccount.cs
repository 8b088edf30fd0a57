/*
 * Acts as a routing state: on entry it goes straight to the guest screen or the logged-in screen,
 * depending on whether the account manager reports a guest.
 */
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu_InitAccount : State<MainMenu_InitAccount>
{
    /*--------------------------------------------------------------------------------------------------------*/
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        if (SubSystem<UserAccountMgr>.Instance.IsGuest)
        {
            this.StateMachine.GotoState(State<MainMenu_Guest>.Instance);
        }
        else
        {
            this.StateMachine.GotoState(State<MainMenu_LoggedIn>.Instance);
        }
    }
}
