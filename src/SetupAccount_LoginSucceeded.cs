/*
 * Shows the screen confirming a successful login: entering it plays the announcer's
 * login-succeeded clip, and its single OK button moves the state machine to SetupAccount_Finished.
 */
using UnityEngine;

public class SetupAccount_LoginSucceeded : State<SetupAccount_LoginSucceeded>
{
  ////////////////////////////////////////////////////////////////////////////
  public Label2 LblTitle;
  public Label2 LblMessage;
  public Btn    BtnOK;

  /////////////////////////////////////////////////////////////////////////
  public override void EnterState( StateBase priorState )
  {
    base.EnterState(priorState);
    SubSystem<AudioMgr>.Instance.Announcer.LoginSucceeded.Play();
  }

  /////////////////////////////////////////////////////////////////////////
  public override void Init(StateMachine sm)
  {
    base.Init(sm);

    // Texts are passed as lambdas, so Localize.GetText runs whenever Label2 invokes them rather
    // than once here.
    LblTitle =   new Label2(() => Localize.GetText("ACCOUNT_LOGIN_SUCCEEDED_TITLE"));
    LblMessage = new Label2(() => Localize.GetText("ACCOUNT_LOGIN_SUCCEEDED_MSG"));
    BtnOK =      new Btn(new Label2(() => Localize.GetText("OK_BTN")), (btn) => OnOk());

    // The OK button gets the same MashButtonRegistry settings as the buttons of
    // SetupAccount_Options.
    MashButtonRegistry.RegisterMashButton(BtnOK, 0f, 5f, 0.5f, 2f);
  }

  /////////////////////////////////////////////////////////////////////////
  public void OnOk()
  {
    StateMachine.GotoState(State<SetupAccount_Finished>.Instance);
  }
}
