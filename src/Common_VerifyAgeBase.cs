/*
 * Abstract age-gate screen with a localized title, a message and two buttons, one for under age
 * and one for old enough. Init wires each button to an abstract handler, so the subclass decides
 * where each answer leads.
 */
using UnityEngine;

public abstract class Common_VerifyAgeBase<T> : State<T> where T : Common_VerifyAgeBase<T>
{
	#region Fields

	public Label2 LblTitle;
	public Label2 LblMessage;
	public Btn BtnUnderAge;
	public Btn BtnOldEnough;

	#endregion	// Fields



	#region State

	public override void Init(StateMachine sm)
	{
		base.Init(sm);
		
		LblTitle = new Label2(() => Localize.GetText("VERIFY_AGE_TITLE"));
		LblMessage = new Label2(() => Localize.GetText("VERIFY_AGE_MSG"));
		BtnUnderAge = new Btn(new Label2(() => Localize.GetText("UNDER_AGE_BTN")), OnBtnPress_UnderAge);
		BtnOldEnough = new Btn(new Label2(() => Localize.GetText("OLD_ENOUGH_BTN")), OnOldEnoughPressed);
	}

	#endregion	// State



	#region Buttons

	protected abstract void OnBtnPress_UnderAge(Btn btn);
	protected abstract void OnOldEnoughPressed(Btn btn);

	#endregion	// Buttons
}
