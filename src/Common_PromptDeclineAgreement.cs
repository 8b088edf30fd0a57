/// <summary>
/// Confirmation popup asking whether to decline an agreement, with a title, a message and Yes and
/// No buttons. Entering plays the popup-open sound and then the announcer's are-you-sure line.
/// Leaving plays the popup-close sound before the base exit runs. Subclasses must supply both
/// button handlers and may override GetDeclineMessage to change the message.
/// </summary>
public abstract class Common_PromptDeclineAgreement<T> : State<T> where T : Common_PromptDeclineAgreement<T> {
  public Label2 LblTitle;
  public Label2 LblMessage;
  public Btn BtnYes;
  public Btn BtnNo;

  public override void EnterState( StateBase priorState ) {
    base.EnterState( priorState );

    SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
    SubSystem<AudioMgr>.Instance.Announcer.AreYouSure.Play();
  }

  public override void ExitState( StateBase nextState ) {
    SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
    base.ExitState( nextState );
  }

  public override void Init( StateMachine sm ) {
    base.Init( sm );
    // Widgets
    LblTitle = new Label2( () => Localize.GetText("DECLINE_AGREEMENT_TITLE") );
    LblMessage = new Label2( GetDeclineMessage );

    BtnYes = new Btn( new Label2( () => Localize.GetText("YES_BTN") ), OnBtnYesClick );
    BtnNo = new Btn( new Label2( () => Localize.GetText("NO_BTN") ), OnNoPressed );
  }

  protected virtual string GetDeclineMessage() {
    return Localize.GetText("DECLINE_AGREEMENT_MSG");
  }

  protected abstract void OnBtnYesClick( Btn btn );
  protected abstract void OnNoPressed( Btn btn );
}
