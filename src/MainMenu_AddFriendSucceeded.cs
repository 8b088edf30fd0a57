/*
 * Add-friend success state: Init registers a mash button whose callback, ChooseOK, returns to the
 * inactive add-friend state.
 */
using Monkey;

public class MainMenu_AddFriendSucceeded : State<MainMenu_AddFriendSucceeded>
{
	public override void Init(StateMachine sm)
	{
		base.Init(sm);
		MashButtonRegistry.RegisterMashButton(new Monkey.MashEvent(ChooseOK), 0f, 10f, 0.5f, 2f);
	}

	public void ChooseOK()
	{
		StateMachine.GotoState((StateBase)State<MainMenu_AddFriendInactive>.Instance);
	}
}
