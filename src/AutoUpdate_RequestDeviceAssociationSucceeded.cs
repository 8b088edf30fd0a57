/// <summary>
/// Screen shown after device association succeeds. Init builds localized title, message and OK
/// labels and registers the OK button with MashButtonRegistry. Pressing OK moves the state machine
/// to SetupAccount_Finished.
/// </summary>
public class AutoUpdate_RequestDeviceAssociationSucceeded : State<AutoUpdate_RequestDeviceAssociationSucceeded>
{
	#region Interface


	public Label2 LblTitle;

	public Label2 LblMessage;

	public Btn BtnOK;

	#endregion


	#region BaseState

	public override void Init(StateMachine sm)
    {
        base.Init(sm);
	    this.LblTitle = new Label2(delegate { return Localize.GetText("DEVICE_ASSOCIATION_SUCCEEDED_TITLE"); });
	    this.LblMessage = new Label2(delegate { return Localize.GetText("DEVICE_ASSOCIATION_SUCCEEDED_MSG"); });
	    this.BtnOK = new Btn(new Label2(delegate { return Localize.GetText("OK_BTN"); }), new Btn.BtnPressEvent(this.BtnOK_Pressed));
	    MashButtonRegistry.RegisterMashButton(this.BtnOK, 0F, 5F, 0.5F, 2F);
    }


	#endregion

	#region Events
	/// <summary>
	/// This is the public way to confirm. The button handler routes through it, so both paths end
	/// in SetupAccount_Finished.
	/// </summary>
	public void OnOk()
	{
		StateBase unusedState = StateMachine.GotoState(State<SetupAccount_Finished>.Instance);
	}

	private void BtnOK_Pressed(Btn pressed)
	{
		OnOk();
	}
	#endregion

}
