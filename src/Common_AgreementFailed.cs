/// <summary>
/// Error popup of a failed agreement step. Besides OK it has a Retry button; the message is
/// GetFailureMessage, which by default is the configured message key's text.
/// </summary>
public abstract class Common_AgreementFailed<T> : Common_ErrorBase<T> where T : Common_AgreementFailed<T>
{
	public Btn BtnRetry;

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		BtnRetry = new Btn(new Label2(() => Localize.GetText("RETRY_BTN")), OnRetryPressed);
	}

	protected override string GetMessageText()
	{
		return GetFailureMessage();
	}

	protected virtual string GetFailureMessage()
	{
		return base.GetMessageText();
	}

	protected abstract void OnRetryPressed(Btn btn);
}
