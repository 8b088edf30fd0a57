/*
 * Error state for failed account registration that can put the stored account email or username
 * into its message; OK returns to the login-required state.
 */
using System;

[HasSubStates]
public class PlaySong_CreateAccountFailed : Common_ErrorBase<PlaySong_CreateAccountFailed>
{
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<PlaySong_RequireLogin>.Instance);
	}
	
	public void Configure(string reasonKey)
	{
		base.Configure("ACCOUNT_REGISTER_FAILED_TITLE", reasonKey);
	}
	
	protected override string GetMessageText ()
	{
		string msg = base.GetMessageText ();
		
		// Only the first placeholder found is filled, so a message with both {33} and {66} keeps
		// {66} as literal text.
		if(msg.Contains("{33}"))
		{
			return msg.Replace("{33}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true));
		}
		else if(msg.Contains("{66}"))
		{
			return msg.Replace("{66}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_username", string.Empty, true));
		}
		else
		{
			return msg;
		}
	}
}
