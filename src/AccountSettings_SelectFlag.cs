/*
 * Lets the player pick a new country flag and confirm it. SetupFlagRequest records the chosen
 * code, and EnterState first resets it to the account's current code. The OK button compares the
 * choice with the account's code. A changed code is handed to the submit state before the machine
 * moves there. An unchanged code just closes the popup.
 */
using UnityEngine;

public class AccountSettings_SelectFlag : State<AccountSettings_SelectFlag>
{
	public Label2 LblTitle;
	public Label2 LblSubtitle;
	public Btn BtnOK;

	Country.Code newCountryCode;

    /// <summary>
    /// Stores the pending choice only; nothing is sent until OK is pressed.
    /// </summary>
    public void SetupFlagRequest(Country.Code code)
    {
        SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
        newCountryCode = code;
    }
	
	public override void Init (StateMachine sm)
	{
		base.Init (sm);
		LblTitle = new Label2(() => Localize.GetText("SELECT_FLAG_TITLE"));
		LblSubtitle = new Label2(() => Localize.GetText("SELECT_FLAG_SUBTITLE"));

		BtnOK = new Btn(new Label2 (() => Localize.GetText("OK_BTN")), (b) => 
		{
			// Choosing the flag already on the account skips the server round trip entirely.
			if(newCountryCode != SubSystem<UserAccountMgr>.Instance.CountryCode)
			{
				// Configure must run before GotoState, because the submit state's EnterState logs
				// the code it was given.
				State<AccountSettings_SubmitFlag>.Instance.Configure(newCountryCode);
				StateMachine.GotoState(State<AccountSettings_SubmitFlag>.Instance);

				SubSystem<AudioMgr>.Instance.SFX.Yes.Play();	
			}
			else
			{
				StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
			}
		});
	}
	
	public override void EnterState (StateBase priorState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
		
		// Resetting here means pressing OK without picking a flag counts as no change.
		newCountryCode = SubSystem<UserAccountMgr>.Instance.CountryCode;
		
		base.EnterState (priorState);
	}

	public override void ExitState (StateBase nextState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
		base.ExitState (nextState);
	}
}
