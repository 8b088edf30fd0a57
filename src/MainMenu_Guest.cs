/*
 * Shows guest players a notice and two buttons, one leading to account creation and one to login
 * for an existing account. Init builds the label and buttons and registers both buttons with
 * MashButtonRegistry.
 */
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu_Guest : Common_UserProfileBase<MainMenu_Guest>
{
    /*========================================================================================================*/
    public Label2 LblGuestNotice;
    public Btn BtnNewAccount;
    public Btn BtnExistingAccount;

    /*--------------------------------------------------------------------------------------------------------*/
    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        this.LblGuestNotice = new Label2(delegate { return Localize.GetText("GUEST_ACCOUNT_NOTICE_MSG"); } );
        // Both buttons are later registered with the same arguments except the second: 3.0 for the
        // new-account button and 5.0 for the existing-account button.
        this.BtnNewAccount = new Btn(new Label2(delegate { return Localize.GetText("NEW_ACCOUNT_BTN"); } ), OnNewAccount);
        this.BtnExistingAccount = new Btn(new Label2(delegate { return Localize.GetText("EXISTING_ACCOUNT_BTN"); } ), OnExistingAccount);

        // Mash For New Account
        MashButtonRegistry.RegisterMashButton(this.BtnNewAccount, 0.0f, 3.0f, 0.5f, 2.0f);

        // Mash For Existing Account
        MashButtonRegistry.RegisterMashButton(this.BtnExistingAccount, 0.0f, 5.0f, 0.5f, 2.0f);
    }

    /*--------------------------------------------------------------------------------------------------------*/
    public void OnNewAccount(Btn btn)
    {
        // Neither handler disables buttons or plays a sound; each only switches the state.
        this.StateMachine.GotoState(State<MainMenu_NewAccount>.Instance);
    }

    /*--------------------------------------------------------------------------------------------------------*/
    public void OnExistingAccount(Btn btn)
    {
        this.StateMachine.GotoState(State<MainMenu_Login>.Instance);
    }
}
