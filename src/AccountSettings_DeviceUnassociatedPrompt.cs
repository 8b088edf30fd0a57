/*
 * Yes/no dialog whose message names the current user. Yes switches the game's top-level state
 * machine to the auto update state, and both answers return the account settings machine to
 * inactive.
 */
using UnityEngine;

public class AccountSettings_DeviceUnassociatedPrompt : Common_ConfirmDialogBase<AccountSettings_DeviceUnassociatedPrompt>
{
    public AccountSettings_DeviceUnassociatedPrompt()
    {
    }

    /// <summary>
    /// Only defers to the base class, so entry behaves as in any confirm dialog.
    /// </summary>
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
    }

    protected override string GetTitleText()
    {
        return Localize.GetText("DEVICE_UNASSOCIATED_TITLE");
    }
    
    protected override string GetMessageText()
    {
        return Localize.GetText("DEVICE_UNASSOCIATED_MSG").Replace("{66}", SubSystem<UserAccountMgr>.Instance.Username);
    }
    
    protected override string GetOkButtonText()
    {
        return Localize.GetText("YES_BTN");
    }

    protected override string GetCancelButtonText()
    {
        return Localize.GetText("NO_BTN");
    }
    
    protected override void OnOkConfirmed()
    {
        // Two machines change here: the game-wide one first, then this dialog's own.
        GameState.Instance.GotoState(State<AutoUpdate>.Instance);
        
        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
    
    protected override void OnCancelConfirmed()
    {
        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
}
