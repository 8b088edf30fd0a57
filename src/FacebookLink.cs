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

	protected override void ReturnToPrompt()
	{
		// The base handling runs first, and then the prompt is shown again.
		base.ReturnToPrompt();
		GotoState<FacebookLink_Prompt>();
	}
}

public class FacebookLink_Prompt : Common_ConfirmDialogBase<FacebookLink_Prompt>
{
	protected override string GetTitle()
	{
		return Localize.GetText( "FACEBOOK_LINK_PROMPT_TITLE" );
	}

	protected override string GetMessage()
	{
		// The localized text carries two placeholders: "{77}" gets the Facebook login name and
		// "{66}" gets the game account name. Both must stay in the translations.
		return Localize.GetText( "FACEBOOK_LINK_PROMPT_MSG" ).Replace( "{77}", SocialMgr.Instance.facebookAuthUsername ).Replace( "{66}", UserAccountMgr.Instance.currentUserName );
	}

	protected override string GetDisconnectLabel()
	{
		return Localize.GetText( "DISCONNECT_BTN" );
	}

	protected override string GetLinkLabel()
	{
		return Localize.GetText( "LINK_BTN" );
	}

	protected override void OnDisconnect()
	{
		// The logout happens before the state change, so Ready starts without a Facebook session.
		SocialMgr.Instance.FacebookLogout();
		GotoState<FacebookLink_Ready>();
	}

	protected override void OnLink()
	{
		GotoState<FacebookLink_Linking>();
	}
}
