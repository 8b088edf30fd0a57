/// <summary>
/// Routes the account settings flow after licence acceptance: success goes to login succeeded, and
/// failure goes to the terms-of-service failure state.
/// </summary>
public class AccountSettings_AcceptEndUserLicenceAgreement : Common_AcceptEndUserLicenceAgreement<AccountSettings_AcceptEndUserLicenceAgreement>
{
	protected override void OnAccepted()
	{
		StateMachine.GotoState(State<AccountSettings_LoginSucceeded>.Instance);
	}

	protected override void OnAcceptFailed(string value)
	{
		// The failure state receives the value before it is entered.
		State<AccountSettings_AcceptTermsOfServiceFailed>.Instance.Configure(value);
		StateMachine.GotoState(State<AccountSettings_AcceptTermsOfServiceFailed>.Instance);
	}
}
