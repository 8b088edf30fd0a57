// SetupAccount's sub-machine: SetupAccount_Inactive first (the idle state its exit parks in), the live
// options and wait states, SetupAccount_Finished (its finishedState), and the older self-contained
// login and registration states, which transition among these.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildSetupAccount(SetupAccount setupAccount)
		{
			StateMachine sm = setupAccount.SubSM = SubMachine(setupAccount, "SetupAccount.SubSM");
			Transform states = sm.transform;
			AddStates(states,
				typeof(SetupAccount_Inactive),
				typeof(SetupAccount_Options),
				typeof(SetupAccount_WaitForAccountSettings));
			setupAccount.finishedState = AddState<SetupAccount_Finished>(states);
			AddStates(states,
				typeof(SetupAccount_Login),
				typeof(SetupAccount_LoggingIn),
				typeof(SetupAccount_LoginFailed),
				typeof(SetupAccount_LoginSucceeded),
				typeof(SetupAccount_RecoverPassword),
				typeof(SetupAccount_RecoverPasswordSucceeded),
				typeof(SetupAccount_RecoverPasswordFailed),
				typeof(SetupAccount_NewAccount),
				typeof(SetupAccount_CheckNewAccountCredentials),
				typeof(SetupAccount_CheckNewAccountCredentialsFailed),
				typeof(SetupAccount_CreateAccountVerifyAge),
				typeof(SetupAccount_CreateAccountVerifyAgeFailed),
				typeof(SetupAccount_CheckTermsOfService),
				typeof(SetupAccount_CheckTermsOfServiceFailed),
				typeof(SetupAccount_ShowTermsOfService),
				typeof(SetupAccount_PromptDeclineTermsOfService),
				typeof(SetupAccount_AcceptTermsOfService),
				typeof(SetupAccount_AcceptTermsOfServiceFailed),
				typeof(SetupAccount_CheckEndUserLicenceAgreement),
				typeof(SetupAccount_CheckEndUserLicenceAgreementFailed),
				typeof(SetupAccount_ShowEndUserLicenceAgreement),
				typeof(SetupAccount_PromptDeclineEndUserLicenceAgreement),
				typeof(SetupAccount_AcceptEndUserLicenceAgreement),
				typeof(SetupAccount_AcceptEndUserLicenceAgreementFailed),
				typeof(SetupAccount_CreatingAccount),
				typeof(SetupAccount_CreateAccountSucceeded),
				typeof(SetupAccount_CreateAccountFailed),
				typeof(SetupAccount_Guest),
				// Confirms a device link and goes on to SetupAccount_Finished.
				typeof(AutoUpdate_RequestDeviceAssociationSucceeded));
		}
	}
}
