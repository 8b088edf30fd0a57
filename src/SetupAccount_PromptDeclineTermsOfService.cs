/// <summary>
/// Confirms declining the terms of service. Yes signs out and leaves the terms unaccepted: a new
/// account goes back to its form, anyone else to the guest screen. No shows the terms again.
/// </summary>
public class SetupAccount_PromptDeclineTermsOfService : Common_PromptDeclineAgreement<SetupAccount_PromptDeclineTermsOfService>
{
	protected override void OnBtnYesClick(Btn btn)
	{
		SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

		if (SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount)
		{
			StateMachine.GotoState(State<SetupAccount_NewAccount>.Instance);
		}
		else
		{
			StateMachine.GotoState(State<SetupAccount_Guest>.Instance);
		}
	}

	protected override void OnNoPressed(Btn btn)
	{
		StateMachine.GotoState(State<SetupAccount_ShowTermsOfService>.Instance);
	}
}
