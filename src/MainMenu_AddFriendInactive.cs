/*
 * Idle add-friend state: Init registers a mash button whose callback, ChooseAdd, switches to the
 * add-friend state.
 */
using Monkey;

public class MainMenu_AddFriendInactive : State<MainMenu_AddFriendInactive>
{
	public override void Init(StateMachine sm)
	{
		base.Init(sm);
		MashButtonRegistry.RegisterMashButton(new Monkey.MashEvent(ChooseAdd), 0f, 60f, 0.5f, 2f);
	}

	public void ChooseAdd()
	{
		StateMachine.GotoState((StateBase)State<MainMenu_AddFriend>.Instance);
	}
}
