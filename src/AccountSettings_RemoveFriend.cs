using UnityEngine;
using System;

/// <summary>
/// Class to encapsulate functionality of the ''Account Settings - Remove Friend'' panel.
/// </summary>
public class AccountSettings_RemoveFriend : Common_ConfirmDialogBase<AccountSettings_RemoveFriend>
{
    // Private Member Fields
    private Friend removeFriend;


    // Public Member Functions

    public override void EnterState (StateBase priorState)
    {
        base.EnterState(priorState);

        // Play announcer
        SubSystem<AudioMgr>.Instance.Announcer.AreYouSure.Play();
    }

    /// <summary>
    /// Call this before entering; the stored friend drives the title, the message and the OK
    /// action.
    /// </summary>
    public void Configure (Friend friend)
    {
        // Save parameters
        this.removeFriend = friend;
    }


    protected override string GetTitleText ()
    {
        // The title follows the friend's status: incoming (ignore) is checked first, then outgoing
        // (cancel), else remove. With no friend configured, the remove title is used.
        return this.removeFriend != null ? this.removeFriend.IsIncoming ? Localize.GetText("PROMPT_IGNORE_FRIEND_TITLE") : this.removeFriend.IsOutgoing ? Localize.GetText("PROMPT_CANCEL_FRIEND_TITLE") : Localize.GetText("PROMPT_REMOVE_FRIEND_TITLE")
            : Localize.GetText("PROMPT_REMOVE_FRIEND_TITLE");
    }

    protected override string GetMessageText ()
    {
        // The checks run in the same order as the title and the handle fills the placeholder. With
        // no friend, the remove message is returned without substitution.
        return this.removeFriend != null ? this.removeFriend.IsIncoming ? Localize.GetText("PROMPT_IGNORE_FRIEND_MSG").Replace("{66}", this.removeFriend.Username) : this.removeFriend.IsOutgoing ? Localize.GetText("PROMPT_CANCEL_FRIEND_MSG").Replace("{66}", this.removeFriend.Username) : Localize.GetText("PROMPT_REMOVE_FRIEND_MSG").Replace("{66}", this.removeFriend.Username)
            : Localize.GetText("PROMPT_REMOVE_FRIEND_MSG");
    }


    protected override string GetOkButtonText ()
    {
        return Localize.GetText("YES_BTN");
    }

    protected override string GetCancelButtonText ()
    {
        return Localize.GetText("NO_BTN");
    }


    /// <summary>
    /// Inactive is reached only when Remove() returns true. A missing friend or a false result
    /// shows the unable-to-process panel.
    /// </summary>
    protected override void OnOkConfirmed ()
    {
        // Delete friend
        if ((this.removeFriend != null) && (this.removeFriend.Remove() == true))
            StateMachine.GotoState(AccountSettings_Inactive.Instance);
        else
            StateMachine.GotoState(AccountSettings_UnableToProcessRequest.Instance);
    }

    /// <summary>
    /// Cancel leaves the friend untouched and just closes to Inactive.
    /// </summary>
    protected override void OnCancelConfirmed ()
    {
        StateMachine.GotoState(AccountSettings_Inactive.Instance);
    }
}
