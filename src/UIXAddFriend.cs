/*
 * Panel for the add-friend account state. On entering that state it binds its title, description,
 * username field and two buttons to the state's matching members and shows itself, and it hides on
 * exit. DelayedInit must subscribe these handlers first.
 */
using UnityEngine;

public class UIXAddFriend : UIXPanel {
  public UIXLabel LblTitle;
  public UIXLabel LblDesc;
  public UIXInputField InptUsername;
  public UIXLabeledButton BtnAdd;
  public UIXButton BtnBack;

  protected override void DelayedInit() {
    base.DelayedInit();
    State<AccountSettings_AddFriend>.Instance.OnEnterState += OnEnterState;
    State<AccountSettings_AddFriend>.Instance.OnExitState += OnExitState;
  }

  private void OnEnterState(StateBase callingState, StateBase priorState) {
    AccountSettings_AddFriend s = State<AccountSettings_AddFriend>.Instance;
    LblTitle.Bind(s.LblTitle);
    LblDesc.Bind(s.LblDesc);
    InptUsername.Bind(s.InptUsername);
    BtnAdd.Bind(s.BtnAdd);
    BtnBack.Bind(s.BtnBack);
    Show();
  }

  private void OnExitState (StateBase callingState, StateBase nextState) {
    Hide();
  }
}
