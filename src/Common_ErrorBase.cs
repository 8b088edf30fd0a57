/*
 * Error popup state with a title, a message and an OK button, whose texts come from localization
 * keys. Configure stores the title and message keys, and GetTitleText and GetMessageText turn them
 * into text. Entering the state re-enables OK and plays the open sound. Pressing OK plays the yes
 * sound and disables the button until the next entry, and leaving plays the close sound.
 * Subclasses override the virtual hooks to change sounds, texts or the OK action.
 */
using UnityEngine;

public abstract class Common_ErrorBase<T> : State<T> where T : Common_ErrorBase<T> {
  public Label2 LblTitle;
  public Label2 LblMessage;
  public Btn BtnOK;

  protected string titleKey = string.Empty;
  protected string messageKey = string.Empty;

  public override void Init( StateMachine sm ) {
    base.Init( sm );
    // Widgets
    LblTitle = new Label2( GetTitleText );

    LblMessage = new Label2( GetMessageText );

    BtnOK = new Btn( new Label2( GetOkButtonText ),
      ( Btn btn ) => {
        ProcessOkPress();
      }
    );

    MashButtonRegistry.RegisterMashButton( BtnOK, 1f, 5f, 0.5f, 2f );
  }

  public override void EnterState( StateBase priorState ) {
    // ProcessOkPress disables OK, so re-enabling it here makes the popup usable again each time it
    // is shown.
    BtnOK.Enabled = true;

    PlayPopupOpenSound();
    base.EnterState( priorState );
  }

  public override void ExitState( StateBase nextState ) {
    PlayPopupCloseSound();
    base.ExitState( nextState );
  }

  protected virtual void PlayPopupOpenSound() {
    SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
  }

  protected virtual void PlayPopupCloseSound() {
    SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
  }

  protected virtual void PlayYesSound() {
    SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
  }

  protected virtual void ProcessOkPress() {
    PlayYesSound();
    // Disabling OK stops a second press from running the action again; overrides that call base
    // keep this.
    BtnOK.Enabled = false;
  }

  protected virtual string GetOkButtonText() {
    return Localize.GetText("OK_BTN");
  }

  public virtual void Configure( string titleKey, string msgKey ) {
    this.titleKey = titleKey;
    messageKey = msgKey;
  }

  protected virtual string GetTitleText() {
    // An empty key gives empty text with no lookup, so Configure("X", "") shows a title and no
    // message. Keys must not be null, since Length is read here.
    if ( titleKey.Length > 0 )
      return Localize.GetText( titleKey );
    return string.Empty;
  }

  protected virtual string GetMessageText() {
    if ( messageKey.Length > 0 )
      return Localize.GetText( messageKey );
    return string.Empty;
  }
}
