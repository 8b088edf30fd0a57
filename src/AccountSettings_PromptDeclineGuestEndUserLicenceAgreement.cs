/// <summary>
/// Confirms declining the guest licence agreement. Yes closes the account settings with the
/// agreement still unaccepted; No shows it again.
/// </summary>
public class AccountSettings_PromptDeclineGuestEndUserLicenceAgreement : Common_PromptDeclineAgreement<AccountSettings_PromptDeclineGuestEndUserLicenceAgreement>
{
	protected override void OnBtnYesClick(Btn btn)
	{
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}

	protected override void OnNoPressed(Btn btn)
	{
		StateMachine.GotoState(State<AccountSettings_ShowGuestEndUserLicenceAgreement>.Instance);
	}
}
