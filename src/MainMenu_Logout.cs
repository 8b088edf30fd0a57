/*
 * Asks the player to confirm logging out, with a Yes button and a back button labelled No. Yes
 * starts the logout request and routes through the account-init state, which picks the guest or
 * logged-in screen. No returns to the logged-in screen.
 */
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu_Logout : Common_Back<MainMenu_Logout>
{
    /*========================================================================================================*/
    public Label2 LblTitle;
    public Label2 LblMessage;
    public Btn BtnYes;

	/*--------------------------------------------------------------------------------------------------------*/
	public override void Init(StateMachine sm)
	{
		base.Init(sm);

        this.LblTitle = new Label2(delegate { return Localize.GetText("LOGOUT_TITLE"); } );
        this.LblMessage = new Label2(delegate { return Localize.GetText("LOGOUT_MSG"); } );
        this.BtnYes = new Btn(new Label2(delegate { return Localize.GetText("YES_BTN"); } ), this.OnChooseYes);
    }

    /*--------------------------------------------------------------------------------------------------------*/
    public void ChooseOK()
    {
        // The request is started and the state changes at once, so MainMenu_InitAccount reads
        // IsGuest without this method waiting for a result.
        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
        this.StateMachine.GotoState(State<MainMenu_InitAccount>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
    protected override string GetBackButtonText()
    {
        // The back button inherited from Common_Back is relabelled to serve as the No choice.
        return Localize.GetText("NO_BTN");
    }

	/*--------------------------------------------------------------------------------------------------------*/
	protected override void OnBackPressed()
	{
        this.StateMachine.GotoState(State<MainMenu_LoggedIn>.Instance);
    }

	/*--------------------------------------------------------------------------------------------------------*/
	private void OnChooseYes(Btn btn)
	{
		this.ChooseOK();
	}
}
