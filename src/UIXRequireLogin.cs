/*
 * Sign-in prompt shared by two states, one for the marketplace and one for playing a song. Each
 * state's enter handler binds the same four widgets to that state's own members and shows the
 * panel, so the widgets follow whichever state entered last. Both states share one exit handler
 * that hides the panel. Popup sounds play on show and hide.
 */
using UnityEngine;

#region StateVars

using TContext_Marketplace = Marketplace_RequireLogin;
using TContext_PlaySong = PlaySong_RequireLogin;

#endregion

public class UIXRequireLogin : UIXPanel
{
    public UIXLabel LblMessage;
    public UIXLabeledButton BtnExistingAccount;
    public UIXLabeledButton BtnNewAccount;
    public UIXButton BtnBack;

    protected override void DelayedInit()
    {
        base.DelayedInit();
        
        State<TContext_Marketplace>.Instance.OnEnterState
            += OnMarketplaceEnterState;
        
        State<TContext_Marketplace>.Instance.OnExitState
            += OnExitState;

        State<TContext_PlaySong>.Instance.OnEnterState
            += OnPlaySongEnterState;

        State<TContext_PlaySong>.Instance.OnExitState
            += OnExitState;
    }

    private void OnMarketplaceEnterState(StateBase callingState,
        StateBase priorState)
    {
        TContext_Marketplace owner = State<TContext_Marketplace>.Instance;

        // Direct binds to the marketplace state's members; the play-song handler below repeats
        // them against its own state.
        LblMessage.Bind(owner.LblMessage);
        BtnExistingAccount.Bind(owner.BtnExistingAccount);
        BtnNewAccount.Bind(owner.BtnNewAccount);
        BtnBack.Bind(owner.BtnBack);

        Show(0f);
    }

    private void OnPlaySongEnterState(StateBase callingState,
        StateBase priorState)
    {
        var owner = State<TContext_PlaySong>.Instance;

        LblMessage.Bind(owner.LblMessage);
        BtnExistingAccount.Bind(owner.BtnExistingAccount);
        BtnNewAccount.Bind(owner.BtnNewAccount);
        BtnBack.Bind(owner.BtnBack);
        
        Show(0f);
    }

    private void OnExitState (StateBase callingState, StateBase nextState)
    {
        // Hiding is the same for either state, so this handler needs no check of which one is
        // leaving.
        Hide(0f, false);
    }

    protected override void DoShow()
    {
        SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.PopupOpen;
        cue.Play();

        base.DoShow();
    }

    protected override void DoHide(bool instant)
    {
        SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.PopupClose;
        cue.Play();

        base.DoHide(instant);
    }

}
