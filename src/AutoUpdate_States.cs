/// <summary>
/// Defines states for a state machine covering account settings and automatic updates. The error
/// states derive from Common_ErrorBase: they pass a title key and a message key to Configure, and
/// on OK they run the base handling and then move the machine to a fixed next state through that
/// state's shared State&lt;T&gt;.Instance. The remaining classes add no behavior and serve as named
/// states.
/// </summary>
public class AccountSettings_UnableToProcessRequest : Common_ErrorBase<AccountSettings_UnableToProcessRequest>

{
	public AccountSettings_UnableToProcessRequest() 
	{
	}

	public override void EnterState(StateBase priorState)
	{		
		Configure("UNABLE_TO_PROCESS_REQUEST_TITLE", "UNABLE_TO_PROCESS_REQUEST_MSG");
		base.EnterState(priorState);
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}
}

public class AutoUpdate_Aborted : Common_ErrorBase<AutoUpdate_Aborted>
{ 
	public AutoUpdate_Aborted() {}
	
	public override void EnterState(StateBase priorState)
	{
		Configure("UPDATE_ABORTED_TITLE", "UPDATE_ABORTED_MSG");
		base.EnterState(priorState);
	}
		
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<AutoUpdate_Finished>.Instance);
	}
}

public class AutoUpdate_AccountSetup : State<AutoUpdate_AccountSetup> { }


public class AutoUpdate_CacheSongsFailed : Common_ErrorBase<AutoUpdate_CacheSongsFailed>
{

	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<AutoUpdate_Login>.Instance);
	}

	/// <summary>
	/// No EnterState override sets keys here, so the message comes from whatever reason key a
	/// caller passes, while the title stays fixed.
	/// </summary>
	public void Configure(string reasonKey)
	{
		base.Configure("CACHE_SONGS_FAILED_TITLE", reasonKey);
	}
}

public class AutoUpdate_Finished : State<AutoUpdate_Finished> { }
public class AutoUpdate_Inactive : State<AutoUpdate_Inactive> { }
public class AutoUpdate_LoggingIn : State<AutoUpdate_LoggingIn> { }
public class AutoUpdate_Login : State<AutoUpdate_Login> { }
public class AutoUpdate_LoginFailed : State<AutoUpdate_LoginFailed> { }
public class AutoUpdate_LoginSucceeded : State<AutoUpdate_LoginSucceeded> { }

public class AutoUpdate_RequestDeviceAssociationFailed: Common_ErrorBase<AutoUpdate_RequestDeviceAssociationFailed>
{

	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<AutoUpdate_DeviceAssociationRequired>.Instance);
	}
	
	public void Configure(string msgKey)
	{
		base.Configure("DEVICE_ASSOCIATION_FAILED_MSG", msgKey);
	}

	protected override string GetMessageText()
	{
		// Every {66} in the base message text is replaced with the device's unique identifier from
		// Unity's SystemInfo.
		return base.GetMessageText().Replace("{66}", UnityEngine.SystemInfo.deviceUniqueIdentifier);

	}	
	
}
