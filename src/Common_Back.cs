/// <summary>
/// Base of the screens with a back button. Pressing it calls OnBackPressed; its label is
/// GetBackButtonText.
/// </summary>
public abstract class Common_Back<T> : State<T> where T : Common_Back<T>
{
	public Btn BtnBack;

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		BtnBack = new Btn(new Label2(GetBackButtonText), OnBtnBackPressed);
	}

	protected virtual string GetBackButtonText()
	{
		return Localize.GetText("BACK_BTN");
	}

	protected virtual void OnBackPressed()
	{
	}

	private void OnBtnBackPressed(Btn btn)
	{
		OnBackPressed();
	}
}
