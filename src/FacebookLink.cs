/*
 * Facebook account-link dialogs run as states of the otherwise empty FacebookLink machine. The
 * prompt offers to link the Facebook login to the game account. OK goes to the linking state,
 * while cancel logs out of Facebook and goes to the ready state. The failure dialog returns to the
 * prompt when dismissed.
 */
using UnityEngine;

public class FacebookLink : StateMachine
{

}

public class FacebookLink_LinkingFailed : Common_ErrorBase<FacebookLink_LinkingFailed>
{
	public void Configure( string reasonKey )
	{
		base.Configure( "FACEBOOK_LINK_FAILED_TITLE", reasonKey );
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<FacebookLink_Prompt>.Instance);
	}
}

public class FacebookLink_Prompt : Common_ConfirmDialogBase<FacebookLink_Prompt>
{
	protected override string GetTitleText()
	{
		return Localize.GetText( "FACEBOOK_LINK_PROMPT_TITLE" );
	}

	protected override string GetMessageText()
	{
		// Fills {77} with the Facebook name and {66} with the account username.
		return Localize.GetText( "FACEBOOK_LINK_PROMPT_MSG" ).Replace( "{77}", SocialMgr.Instance.facebookAuthUsername ).Replace( "{66}", SubSystem<UserAccountMgr>.Instance.Username );
	}

	protected override string GetCancelButtonText()
	{
		return Localize.GetText( "DISCONNECT_BTN" );
	}

	protected override string GetOkButtonText()
	{
		return Localize.GetText( "LINK_BTN" );
	}

	protected override void OnCancelConfirmed()
	{
		SocialMgr.Instance.FacebookLogout();
		StateMachine.GotoState(State<FacebookLink_Ready>.Instance);
	}

	protected override void OnOkConfirmed()
	{
		StateMachine.GotoState(State<FacebookLink_Linking>.Instance);
	}
}
