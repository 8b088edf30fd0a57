/*
 * Shows the song-validation failure error, and returns the play flow to inactive once OK is
 * pressed.
 */
using UnityEngine;

public class PlaySong_ValidateFailed : Common_ErrorBase<PlaySong_ValidateFailed>
{
    protected override void ProcessOkPress()
    {
        // The base OK handling runs before the state change.
        base.ProcessOkPress();
        StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
    }

    public void Configure(string reasonKey)
    {
        Configure("SONG_VALIDATION_FAILED_TITLE", reasonKey);
    }
}
