/*
 * Dialog asking whether to open the game's site to change the avatar. Confirming opens it in the
 * system browser, and both choices return the account settings machine to the inactive state.
 */
using UnityEngine;

public class AccountSettings_ChangeAvatar : Common_ConfirmDialogBase<AccountSettings_ChangeAvatar>
{
    public AccountSettings_ChangeAvatar()
    {
    }

    protected override string GetTitleText()
    {
        return Localize.GetText("PROMPT_CHANGE_AVATAR_TITLE");
    }
    
    protected override string GetMessageText()
    {
        return Localize.GetText("PROMPT_CHANGE_AVATAR_MSG");
    }
    
    protected override string GetOkButtonText()
    {
        return Localize.GetText("OPEN_BTN");
    }

    protected override string GetCancelButtonText()
    {
        return Localize.GetText("BACK_BTN");
    }
    
    protected override void OnOkConfirmed()
    {
        // Application.OpenURL returns without waiting for the player, so the state change below
        // runs straight away.
        Application.OpenURL("http://www.game-site.example/");

        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
    
    protected override void OnCancelConfirmed()
    {
        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
}
