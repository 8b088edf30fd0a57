/*
 * Builds the Twitter settings screen: a connection section whose status and button text are read
 * live from SocialMgr, and an auto-share toggle bound to UserAccountMgr.TwitterAutoPost. The
 * connection button logs in or out depending on the current login state. The toggle's setter
 * writes the flag and then returns the stored value.
 */
using UnityEngine;

public class Settings_Twitter : State<Settings_Twitter>
{
    public Label2 LblConnectionTitle;
    public Label2 LblConnectionDesc;
    public Label2 LblConnectionStatus;
    public Btn BtnConnection;

    public Label2 LblAutoShareTitle;
    public Toggle TglEnableAutoShare;

    public Settings_Twitter() { }

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

        LblConnectionTitle = new Label2(GetConnectionTitleText);
        LblConnectionDesc = new Label2(GetConnectionDescText);
        LblConnectionStatus = new Label2(GetConnectionStatusText);
        BtnConnection = new Btn(new Label2(GetConnectionBtnText), OnConnectionPressed);

        LblAutoShareTitle = new Label2(GetAutoShareTitleText);

        // Both the getter and the setter go through UserAccountMgr, so the toggle reflects
        // TwitterAutoPost rather than a local field.
        TglEnableAutoShare = new Toggle(new Label2(GetAutoShareDescText), GetAutoShare, SetAutoShare);
	}

	/// <summary>
	/// Plays the on or off sound matching val only while the screen IsActive, then stores val.
	/// Unlike the content toggles, it plays even when val equals the current setting. It returns
	/// GetAutoShare, so the result is whatever UserAccountMgr holds after the write.
	/// </summary>
	bool SetAutoShare(bool val)
	{
        if (IsActive)
        {
            if (val)
            {
                SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
            }
            else
            {
                SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();
            }
        }

        SubSystem<UserAccountMgr>.Instance.TwitterAutoPost = val;

        return GetAutoShare();
    }

    bool GetAutoShare()
    {
        return SubSystem<UserAccountMgr>.Instance.TwitterAutoPost;
    }

    void OnConnectionPressed(Btn button)
    {
        // The ToggleOff sound plays for both login and logout presses.
        SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();

        // IsTwitterLoggedIn chooses the action: logout when true, login otherwise.
        if (SubSystem<SocialMgr>.Instance.IsTwitterLoggedIn)
        { SubSystem<SocialMgr>.Instance.TwitterLogout(); }
        else if (!SubSystem<SocialMgr>.Instance.IsTwitterLoggedIn)
        { SubSystem<SocialMgr>.Instance.TwitterLogin(); }
    }

    static string GetConnectionTitleText()
    {
        string returnValue = Localize.GetText("TWITTER_CONNECT_TITLE");

        return returnValue;
    }

    static string GetConnectionDescText()
    {
        string returnValue = Localize.GetText("TWITTER_CONNECT_DESC");

        return returnValue;
    }

    static string GetConnectionStatusText()
    {
        // The status string comes straight from SocialMgr.TwitterStatusText, without going through Localize.
        string returnValue = SubSystem<SocialMgr>.Instance.TwitterStatusText;
        return returnValue;
    }

    static string GetConnectionBtnText()
    {
        // The label follows IsTwitterLoggedIn, so it reads DISCONNECT_BTN when that is true and
        // CONNECT_BTN otherwise.
        if (SubSystem<SocialMgr>.Instance.IsTwitterLoggedIn) { return Localize.GetText("DISCONNECT_BTN"); }
        else
        { return Localize.GetText("CONNECT_BTN"); }
    }

    static string GetAutoShareTitleText()
    {
        string returnValue = Localize.GetText("TWITTER_AUTO_SHARE_TITLE");

        return returnValue;
    }

    static string GetAutoShareDescText()
    {
        string returnValue = Localize.GetText("TWITTER_AUTO_SHARE_DESC");

        return returnValue;
    }
}
