// The AccountSettings machine (its own object): AccountSettings_Inactive first (its Request* methods start
// a dialog only from there, and re-entering it raises "closed"), then every AccountSettings_* dialog:
// registration, login, password recovery, guest, the agreements, friends, flag, avatar, logout, prompts.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		/// <summary>
		/// The states go straight onto the AccountSettings object, not onto a sub-machine as with
		/// AutoUpdate and PlaySong.
		/// </summary>
		static void BuildAccountSettings(AccountSettings accountSettings)
		{
			// Keep AccountSettings_Inactive at the head of the list, since the dialogs start from
			// it and return to it. This builder adds only the listed types, so a new dialog state
			// does not exist on this object until it is added here. The others follow the flows:
			// registration and its age and agreement checks, login, recovery, guest, logout, flag,
			// avatar, friends, then the shared prompts.
			AddStates(accountSettings.transform,
				typeof(AccountSettings_Inactive),
				typeof(AccountSettings_Options),
				typeof(AccountSettings_NewAccount),
				typeof(AccountSettings_CheckNewAccountCredentials),
				typeof(AccountSettings_CheckNewAccountCredentialsFailed),
				typeof(AccountSettings_CreateAccountVerifyAge),
				typeof(AccountSettings_CreateAccountVerifyAgeFailed),
				typeof(AccountSettings_CheckTermsOfService),
				typeof(AccountSettings_CheckTermsOfServiceFailed),
				typeof(AccountSettings_ShowTermsOfService),
				typeof(AccountSettings_PromptDeclineTermsOfService),
				typeof(AccountSettings_AcceptTermsOfService),
				typeof(AccountSettings_AcceptTermsOfServiceFailed),
				typeof(AccountSettings_CheckEndUserLicenceAgreement),
				typeof(AccountSettings_CheckEndUserLicenceAgreementFailed),
				typeof(AccountSettings_ShowEndUserLicenceAgreement),
				typeof(AccountSettings_PromptDeclineEndUserLicenceAgreement),
				typeof(AccountSettings_AcceptEndUserLicenceAgreement),
				typeof(AccountSettings_AcceptEndUserLicenceAgreementFailed),
				typeof(AccountSettings_CreatingAccount),
				typeof(AccountSettings_CreateAccountSucceeded),
				typeof(AccountSettings_CreateAccountFailed),
				typeof(AccountSettings_Login),
				typeof(AccountSettings_LoggingIn),
				typeof(AccountSettings_LoginFailed),
				typeof(AccountSettings_LoginSucceeded),
				typeof(AccountSettings_RecoverPassword),
				typeof(AccountSettings_RecoverPasswordSucceeded),
				typeof(AccountSettings_RecoverPasswordFailed),
				typeof(AccountSettings_Guest),
				typeof(AccountSettings_GuestAccountVerifyAge),
				typeof(AccountSettings_GuestAccountVerifyAgeFailed),
				typeof(AccountSettings_CheckGuestTermsOfService),
				typeof(AccountSettings_ShowGuestTermsOfService),
				typeof(AccountSettings_PromptDeclineGuestTermsOfService),
				typeof(AccountSettings_CheckGuestEndUserLicenceAgreement),
				typeof(AccountSettings_ShowGuestEndUserLicenceAgreement),
				typeof(AccountSettings_PromptDeclineGuestEndUserLicenceAgreement),
				typeof(AccountSettings_Logout),
				typeof(AccountSettings_SelectFlag),
				typeof(AccountSettings_SubmitFlag),
				typeof(AccountSettings_SubmitFlagFailed),
				typeof(AccountSettings_ChangeAvatar),
				typeof(AccountSettings_AddFriend),
				typeof(AccountSettings_AddingFriend),
				typeof(AccountSettings_AddFriendSucceeded),
				typeof(AccountSettings_AddFriendFailed),
				typeof(AccountSettings_AcceptFriend),
				typeof(AccountSettings_RemoveFriend),
				typeof(AccountSettings_BlockFriend),
				typeof(AccountSettings_UnblockFriend),
				typeof(AccountSettings_UnableToProcessRequest),
				typeof(AccountSettings_OfflineModePrompt),
				typeof(AccountSettings_DeviceUnassociatedPrompt),
				typeof(AccountSettings_Finished));
		}
	}
}
