/// <summary>
/// Confirms declining the terms of service. Yes signs out and leaves the terms unaccepted: a new
/// account goes back to its form, anyone else to the guest screen. No shows the terms again.
/// </summary>
public class AccountSettings_PromptDeclineTermsOfService : Common_PromptDeclineAgreement<AccountSettings_PromptDeclineTermsOfService>
{
	protected override void OnBtnYesClick(Btn btn)
	{
		SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

		if (SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount)
		{
			StateMachine.GotoState(State<AccountSettings_NewAccount>.Instance);
		}
		else
		{
			StateMachine.GotoState(State<AccountSettings_Guest>.Instance);
		}
	}

	protected override void OnNoPressed(Btn btn)
	{
		StateMachine.GotoState(State<AccountSettings_ShowTermsOfService>.Instance);
	}
}
