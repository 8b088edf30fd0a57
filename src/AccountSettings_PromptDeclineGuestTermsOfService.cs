/// <summary>
/// Confirms declining the guest terms of service. Yes closes the account settings with the terms
/// still unaccepted; No shows them again.
/// </summary>
public class AccountSettings_PromptDeclineGuestTermsOfService : Common_PromptDeclineAgreement<AccountSettings_PromptDeclineGuestTermsOfService>
{
	protected override void OnBtnYesClick(Btn btn)
	{
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}

	protected override void OnNoPressed(Btn btn)
	{
		StateMachine.GotoState(State<AccountSettings_ShowGuestTermsOfService>.Instance);
	}
}
