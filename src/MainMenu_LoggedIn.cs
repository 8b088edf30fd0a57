/// <summary>
/// The account panel of a signed-in user; Logout asks to sign out.
/// </summary>
public class MainMenu_LoggedIn : Common_UserProfileBase<MainMenu_LoggedIn>
{
	public Btn BtnLogout;

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		this.BtnLogout = new Btn(new Label2(() => Localize.GetText("LOGOUT_BTN")), OnLogout);
	}

	public void OnLogout(Btn btn)
	{
		this.StateMachine.GotoState(State<MainMenu_Logout>.Instance);
	}
}
