/*
 * Account-creation screen that remembers which state led to it, so going back returns there. After
 * registration it moves to the account-creating state.
 */
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu_NewAccount : Common_CreateAccountBase<MainMenu_NewAccount>
{
    /*------------------------------------------------------------------------------------------*/
    private StateBase priorState;

    /*------------------------------------------------------------------------------------------*/
    public override void OnRegister(Btn btn)
    {
        // Base registration logic runs before the state change to MainMenu_CreatingAccount.
        base.OnRegister(btn);

        this.StateMachine.GotoState(State<MainMenu_CreatingAccount>.Instance);
    }

    /*--------------------------------------------------------------------------------------------------------*/
    protected override void OnBackPressed()
    {
        this.StateMachine.GotoState(this.priorState);
    }

    /*--------------------------------------------------------------------------------------------------------*/
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        // Overwritten on every entry; it is null until the state is first entered.
        this.priorState = priorState;
    }
}
