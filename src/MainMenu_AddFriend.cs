/*
 * Friend-add dialog state: holds the typed name, passes it to MainMenu_AddingFriend before
 * switching there, and on cancel returns to MainMenu_AddFriendInactive.
 */
using UnityEngine;

public class MainMenu_AddFriend : State<MainMenu_AddFriend> {
	
	private string friendName = string.Empty;
	
	public override void Init(StateMachine sm) {
		base.Init(sm);
		MashButtonRegistry.RegisterMashButton(ChooseAdd, 0f, 60f, 0.5f, 2f);
		MashButtonRegistry.RegisterMashButton(ChooseCancel, 0f, 60f, 0.5f, 2f);
	}
	
	public void ChooseAdd() {
		State<MainMenu_AddingFriend>.Instance.Configure(this.FriendName);
		StateMachine.GotoState(State<MainMenu_AddingFriend>.Instance);
	}
	
	public void ChooseCancel() {
		StateMachine.GotoState(State<MainMenu_AddFriendInactive>.Instance);
	}
	
	public string FriendName {
		get {
			return this.friendName;
		}
		set {
			this.friendName = value;
		}
	}
	
	/// <summary>
	/// These limits are only exposed here; ChooseAdd passes the name along without checking its
	/// length.
	/// </summary>
	public int MinNameLength {
		get {
			return 3;
		}
	}
	
	public int MaxNameLength {
		get {
			return 254;
		}
	}
}
