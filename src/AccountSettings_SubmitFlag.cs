/*
 * Sends the chosen country flag to the server through the shared profile sync base class.
 * Configure stores the code before the state is entered. GetCountryCode hands that code to the
 * base class. EnterState logs an analytics event. Success returns account settings to inactive.
 * Failure passes the response body to the failure dialog.
 */
using UnityEngine;

public class AccountSettings_SubmitFlag : Common_SyncProfile<AccountSettings_SubmitFlag> 
{
	protected Country.Code countryCode;
	public AccountSettings_SubmitFlag()
	{
	}
	
	public override void EnterState (StateBase priorState)
	{
		// The analytics label carries the enum name and the value carries its numeric form, for
		// example a code whose underlying value is 7 is logged as value 7.
		base.EnterState (priorState);

		SubSystem<AnalyticsMgr>.Instance.LogEvent(
			new EventHitBuilder()
			.SetEventCategory("AccountSettings")
			.SetEventAction("SubmitFlag")
			.SetEventLabel(countryCode.ToString())
			.SetEventValue((long)countryCode)
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}
	
	public void Configure(Country.Code code)
	{
		countryCode = code;
	}
	
	protected override void OnSyncProfileRequestSucceeded(bool clearSavedFriendRequests)
	{
		base.OnSyncProfileRequestSucceeded(clearSavedFriendRequests);
		
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}
	
	protected override void OnSyncFailed(int httpStatusCode, string responseBodyText, bool flagNoRetryAllowed)
	{
		// The response body text becomes the dialog's reason key, so it is expected to be a
		// localization key.
		base.OnSyncFailed(httpStatusCode, responseBodyText, flagNoRetryAllowed);
		
		State<AccountSettings_SubmitFlagFailed>.Instance.Configure(responseBodyText);
		StateMachine.GotoState(State<AccountSettings_SubmitFlagFailed>.Instance);
	}
	
	/// <summary>
	/// Returns the code stored by Configure.
	/// </summary>
	protected override Country.Code GetCountryCode()
	{
		return countryCode;
	}
}
