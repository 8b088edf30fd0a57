/*
 * Asks whether this device should be associated with the signed-in account. The message inserts
 * the account's username. Yes moves to the association request. No, handled as the back button,
 * skips association and continues to profile sync. Popup open and close sounds bracket the state.
 */
using UnityEngine;

public class AutoUpdate_DeviceAssociationRequired : Common_Back<AutoUpdate_DeviceAssociationRequired>
{	
	public Label2 LblTitle;
	public Label2 LblMessage;
	public Btn BtnYes;
	
	public override void EnterState (StateBase priorState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
		SubSystem<AudioMgr>.Instance.Announcer.Attnetion.Play();

		base.EnterState (priorState);
	}
	
	public override void ExitState (StateBase nextState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
		base.ExitState (nextState);
	}

	public override void Init (StateMachine sm)
	{
		base.Init (sm);
		
		LblTitle = new Label2(() => Localize.GetText("DEVICE_ASSOCIATION_REQUIRED_TITLE"));
		// Username is read when the label delegate runs, not when Init runs.
		LblMessage = new Label2(() => Localize.GetText("DEVICE_ASSOCIATION_REQUIRED_MSG").Replace("{66}", SubSystem<UserAccountMgr>.Instance.Username));

		BtnYes = new Btn(new Label2(() => Localize.GetText("YES_BTN")), (a) => OnOk());
	}

	public void OnOk()
	{
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

		StateMachine.GotoState(State<AutoUpdate_RequestDeviceAssociation>.Instance);
	}

	/// <summary>
	/// The back button acts as the No answer to the prompt.
	/// </summary>
	protected override string GetBackButtonText ()
	{
		return Localize.GetText("NO_BTN");
	}

	protected override void OnBackPressed ()
	{
		SubSystem<AudioMgr>.Instance.SFX.No.Play();
		
		// Declining skips association and continues the flow at profile sync.
		StateMachine.GotoState(State<AutoUpdate_SyncProfile>.Instance);

	}
}
