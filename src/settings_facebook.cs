/// <summary>
/// Facebook settings page. Init builds labels, buttons and toggles whose text and checked state
/// come from lambdas over Localize, SocialMgr and UserAccountMgr. Their handlers pass presses to
/// SocialMgr or write flags on UserAccountMgr. Entering the state asks SocialMgr to load user data,
/// so the status label and the connect button caption can follow the login state. The widgets keep
/// no copy of the settings, and each toggle handler reads its flag back after writing it. The
/// widget fields stay null until Init has run.
/// </summary>
public class Settings_Facebook : State<Settings_Facebook> {
    //----------------------------------------------------------------------
    // Properties
    //----------------------------------------------------------------------
    public Label2 LblConnectionTitle;
    public Label2 LblConnectionDesc;
    public Label2 LblConnectionStatus;
    public Btn BtnConnection;
    public Label2 LblInviteFriendsTitle;
    public Label2 LblInviteFriendsDesc;
    public Btn BtnInviteFriends;
    public Btn BtnLike;
    public Label2 LblAutoShareTitle;
    public Toggle TglEnableAutoShare;
    public Label2 LblAutoFriendsTitle;
    public Toggle TglEnableAutoFriends;



    //----------------------------------------------------------------------
    // Constructor
    //----------------------------------------------------------------------
    public Settings_Facebook() {
    }



    //----------------------------------------------------------------------
    // Methods
    //----------------------------------------------------------------------
    public override void Init(StateMachine sm) {
        base.Init(sm);

        // Each label gets a lambda rather than a string, so its text comes from Localize or
        // SocialMgr when the label evaluates it, not when Init runs.
        this.LblConnectionTitle = new Label2(() => Localize.GetText("FACEBOOK_CONNECT_TITLE"));
        this.LblConnectionDesc = new Label2(() => Localize.GetText("FACEBOOK_CONNECT_DESC"));
        this.LblConnectionStatus = new Label2(() => SubSystem<SocialMgr>.Instance.FacebookStatusText);
        // The caption is chosen at evaluation time from the login state: the disconnect text while
        // logged in, the connect text otherwise, which matches what BtnConnection_Pressed does.
        this.BtnConnection = new Btn(
            new Label2(() => SubSystem<SocialMgr>.Instance.IsFacebookLoggedIn ? Localize.GetText("DISCONNECT_BTN") : Localize.GetText("CONNECT_BTN")),
            this.BtnConnection_Pressed);
        this.LblInviteFriendsTitle = new Label2(() => Localize.GetText("FACEBOOK_INVITE_FRIENDS_TITLE"));
        this.LblInviteFriendsDesc = new Label2(() => Localize.GetText("FACEBOOK_INVITE_FRIENDS_DESC"));
        this.BtnInviteFriends = new Btn(new Label2(() => Localize.GetText("FACEBOOK_INVITE_FRIENDS_BTN")), this.BtnInviteFriends_Pressed);
        this.BtnLike = new Btn(new Label2(() => Localize.GetText("FACEBOOK_LIKE_BTN")), this.BtnLike_Pressed);
        this.LblAutoShareTitle = new Label2(() => Localize.GetText("FACEBOOK_AUTO_SHARE_TITLE"));
        // The same method name is passed twice, and C# picks the overload that matches each
        // parameter's delegate type: the parameterless one as the reader and the bool-to-bool one
        // as the writer.
        this.TglEnableAutoShare = new Toggle(new Label2(() => Localize.GetText("FACEBOOK_AUTO_SHARE_DESC")), this.TglEnableAutoShareIndicator_Selected, this.TglEnableAutoShareIndicator_Selected);
        this.LblAutoFriendsTitle = new Label2(() => Localize.GetText("FACEBOOK_AUTO_FRIENDS_TITLE"));
        this.TglEnableAutoFriends = new Toggle(new Label2(() => Localize.GetText("FACEBOOK_AUTO_FRIENDS_DESC")), this.TglEnableAutoFriendsIndicator_Selected, this.TglEnableAutoFriendsIndicator_Selected);
    }

    public override void EnterState(StateBase priorState) {
        base.EnterState(priorState);

        // Called on every entry into this state, not just once in Init.
        SubSystem<SocialMgr>.Instance.LoadFacebookUserDataAsNeeded();
    }

    // Indicators.
    bool TglEnableAutoShareIndicator_Selected(bool isSelected) {
        // The click sound is gated on IsActive, but the flag below is written either way.
        if (IsActive) {
            if (isSelected) SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
            else            SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();
        }

        SubSystem<UserAccountMgr>.Instance.FacebookAutoFriends = isSelected;
        // Returns the value read back from UserAccountMgr rather than isSelected, so the toggle
        // shows what the manager actually holds.
        return this.TglEnableAutoShareIndicator_Selected();
    }
    bool TglEnableAutoShareIndicator_Selected() {
        return SubSystem<UserAccountMgr>.Instance.FacebookAutoFriends;
    }
    bool TglEnableAutoFriendsIndicator_Selected(bool isSelected) {
        if (isSelected) SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
        else            SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();

        SubSystem<UserAccountMgr>.Instance.FacebookAutoPost = isSelected;
        // Same write-then-read-back pattern as the auto-share handler.
        return this.TglEnableAutoFriendsIndicator_Selected();
    }
    bool TglEnableAutoFriendsIndicator_Selected() {
        return SubSystem<UserAccountMgr>.Instance.FacebookAutoPost;
    }

    // Button Events.
    void BtnConnection_Pressed(Btn button) {
        SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

        // A single button covers both actions: a press while logged in logs out, and any other
        // press starts a login.
        if (SubSystem<SocialMgr>.Instance.IsFacebookLoggedIn) {
            SubSystem<SocialMgr>.Instance.FacebookLogout();
        } else if (!SubSystem<SocialMgr>.Instance.IsFacebookLoggedIn) {
            // Not authorized yet.
            if (!SubSystem<SocialMgr>.Instance.IsFacebookLoginInProgress) {
                // Skipped while a login is already in progress, so repeated presses do not start a
                // second one, though the Yes sound still plays.
                SubSystem<SocialMgr>.Instance.FacebookLogin();
            }
        }
    }
    void BtnInviteFriends_Pressed(Btn button) {
        // Both social buttons play the confirm sound and then hand off to SocialMgr without
        // checking any result here.
        SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
        SubSystem<SocialMgr>.Instance.FacebookInviteFriends();
    }
    void BtnLike_Pressed(Btn button) {
        SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
        SubSystem<SocialMgr>.Instance.FacebookLikePage();
    }
}
