/*
 * Sends the device association request and routes on its outcome. EnterState attaches success and
 * failure handlers before calling Execute, and ExitState detaches them. Success sends the flow
 * back to session validation. Failure opens an error state with a fixed title key and the server
 * response as the reason.
 */
using UnityEngine;

public class AutoUpdate_RequestDeviceAssociation : State<AutoUpdate_RequestDeviceAssociation>
{
	public AutoUpdate_RequestDeviceAssociation()
	{
		
	}

	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);

		// Register for events
		SubSystem<UserAccountMgr>.Instance.DeviceAssociationRequest.OnRequestSucceeded += OnRequestSucceeded;
		SubSystem<UserAccountMgr>.Instance.DeviceAssociationRequest.OnRequestFailed += OnRequestFailed;
		
		// Make request
		SubSystem<UserAccountMgr>.Instance.DeviceAssociationRequest.Execute();
	}

	public override void ExitState (StateBase nextState)
	{
		// Deregister from events
		SubSystem<UserAccountMgr>.Instance.DeviceAssociationRequest.OnRequestSucceeded -= OnRequestSucceeded;
		SubSystem<UserAccountMgr>.Instance.DeviceAssociationRequest.OnRequestFailed -= OnRequestFailed;

		base.ExitState (nextState);
	}

	//
	// DeviceAssociation request events
	//

	private void OnRequestFailed(int httpStatusCode, string responseBodyText, bool flagNoRetryAllowed)
	{
		// The response body is passed on as the reason key for the failure dialog.
		State<AutoUpdate_RequestDeviceAssociationFailed>.Instance.Configure("DEVICE_ASSOCIATION_FAILED_TITLE", responseBodyText);
		StateMachine.GotoState(State<AutoUpdate_RequestDeviceAssociationFailed>.Instance);
	}

	private void OnRequestSucceeded(bool clearSavedFriendRequests)
	{		
		// Validate the session again
		StateMachine.GotoState(State<AutoUpdate_ValidateSession>.Instance);
	}
}
