// AutoUpdate's sub-machine: AutoUpdate_Inactive first, the sync steps and their failures, and the three
// exits AutoUpdate polls (finishedState, loginState, accountSetupState).
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildAutoUpdate(AutoUpdate autoUpdate)
		{
			// The machine is stored on AutoUpdate in the same statement, so AutoUpdate owns the
			// machine it runs.
			StateMachine sm = autoUpdate.SubSM = SubMachine(autoUpdate, "AutoUpdate.SubSM");
			Transform states = sm.transform;
			AddStates(states,
				typeof(AutoUpdate_Inactive),
				typeof(AutoUpdate_ValidateSession),
				typeof(AutoUpdate_ValidateSessionFailed),
				typeof(AutoUpdate_DeviceAssociationRequired),
				typeof(AutoUpdate_RequestDeviceAssociation),
				typeof(AutoUpdate_RequestDeviceAssociationFailed),
				typeof(AutoUpdate_CheckAgreements),
				typeof(AutoUpdate_SyncProfile),
				typeof(AutoUpdate_SyncProfileFailed),
				typeof(AutoUpdate_SyncInfo),
				typeof(AutoUpdate_SyncInfoFailed),
				typeof(AutoUpdate_SyncAwards),
				typeof(AutoUpdate_SyncSongs),
				typeof(AutoUpdate_SyncSongsFailed),
				typeof(AutoUpdate_CacheSongs),
				typeof(AutoUpdate_CacheSongsFailed),
				typeof(AutoUpdate_Aborted));
			// These three exits are added singly because their instances go into the fields
			// AutoUpdate polls. Adding them through AddStates would leave those fields unset.
			autoUpdate.finishedState = AddState<AutoUpdate_Finished>(states);
			autoUpdate.loginState = AddState<AutoUpdate_Login>(states);
			autoUpdate.accountSetupState = AddState<AutoUpdate_AccountSetup>(states);
			AddStates(states,
				typeof(AutoUpdate_LoggingIn),
				typeof(AutoUpdate_LoginFailed),
				typeof(AutoUpdate_LoginSucceeded));
		}
	}
}
