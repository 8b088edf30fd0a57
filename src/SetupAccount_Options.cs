/*
 * Setup screen offering three paths: create an account, log in to an existing one, or play as a
 * guest. Each button plays the Yes sound effect, logs an analytics event under the SetupAccount
 * category, asks AccountSettings to open the matching flow and, when that request returns true,
 * moves to SetupAccount_WaitForAccountSettings, which decides where to go once AccountSettings
 * closes. Entering the screen clears UserAccountMgr.AcceptedGuestStatus, which that waiting state
 * reads.
 */
using UnityEngine;

public class SetupAccount_Options : State<SetupAccount_Options>
{
  ////////////////////////////////////////////////////////////////////////////
  public Label2 LblTitle;
  public Label2 LblMessage;
  public Btn    BtnNewAccount;
  public Btn    BtnExistingAccount;
  public Btn    BtnPlayAsGuest;

  /////////////////////////////////////////////////////////////////////////
  public override void Init(StateMachine sm)
  {
    base.Init(sm);

    LblTitle =   new Label2(() => Localize.GetText("SETUP_ACCOUNT_OPTIONS_TITLE"));
    LblMessage = new Label2(() => Localize.GetText("SETUP_ACCOUNT_OPTIONS_MSG"));

    BtnNewAccount =         new Btn(new Label2(() => Localize.GetText("NEW_ACCOUNT_BTN")), OnNewAccount);
    BtnExistingAccount =    new Btn(new Label2(() => Localize.GetText("EXISTING_ACCOUNT_BTN")), OnExistingAccount);
    BtnPlayAsGuest =        new Btn(new Label2(() => Localize.GetText("PLAY_AS_GUEST_BTN")), OnPlayAsGuest);

    // All three buttons share one set of MashButtonRegistry settings, the same ones used for the
    // OK button of SetupAccount_LoginSucceeded.
    MashButtonRegistry.RegisterMashButton(BtnNewAccount, 0f, 5f, 0.5f, 2f);
    MashButtonRegistry.RegisterMashButton(BtnExistingAccount, 0f, 5f, 0.5f, 2f);
    MashButtonRegistry.RegisterMashButton(BtnPlayAsGuest, 0f, 5f, 0.5f, 2f);
  }

  //////////////////////////////////////////////////////////////////////////////
  public override void EnterState( StateBase priorState)
  {
    // Cleared on every entry, before base.EnterState, so a guest choice has to be accepted again
    // on this pass; SetupAccount_WaitForAccountSettings sends a guest whose status is still false
    // back here.
    SubSystem<UserAccountMgr>.Instance.AcceptedGuestStatus = false;
    base.EnterState(priorState);
  }

  /////////////////////////////////////////////////////////////////////////
  public void OnNewAccount(Btn btn)
  {
    SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

    SubSystem<AnalyticsMgr>.Instance.LogEvent(
      new EventHitBuilder()
      .SetEventCategory("SetupAccount")
      .SetEventAction("NewAccount"));

    // When RequestCreateNewAccount returns false, the state machine stays on this screen.
    if (AccountSettings.Instance.RequestCreateNewAccount())
    {
      StateMachine.GotoState(State<SetupAccount_WaitForAccountSettings>.Instance);
    }
  }

  /////////////////////////////////////////////////////////////////////////
  public void OnExistingAccount(Btn btn)
  {
    SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

    SubSystem<AnalyticsMgr>.Instance.LogEvent(
      new EventHitBuilder()
      .SetEventCategory("SetupAccount")
      .SetEventAction("ExistingAccount"));

    if (AccountSettings.Instance.RequestLoginExistingAccount())
    {
      StateMachine.GotoState(State<SetupAccount_WaitForAccountSettings>.Instance);
    }
  }

  /////////////////////////////////////////////////////////////////////////
  public void OnPlayAsGuest(Btn btn)
  {
    SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
    SubSystem<AnalyticsMgr>.Instance.LogEvent(
      new EventHitBuilder()
      .SetEventCategory("SetupAccount")
      .SetEventAction("PlayAsGuest"));

    if (AccountSettings.Instance.RequestPromptGuestAccount())
    {
      StateMachine.GotoState(State<SetupAccount_WaitForAccountSettings>.Instance);
    }

    StateMachine.GotoState(State<SetupAccount_WaitForAccountSettings>.Instance);
  }
};
