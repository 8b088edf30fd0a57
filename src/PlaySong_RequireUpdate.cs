/*
 * Plays the announcer's song-update cue on entry; exit only defers to the base state.
 */
using UnityEngine;

public class PlaySong_RequireUpdate : State<PlaySong_RequireUpdate>
{
    #region Public
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        SubSystem<AudioMgr>.Instance.Announcer.BeginSongUpdate.Play();
    }

    public override void ExitState(StateBase nextState)
    {
        base.ExitState(nextState);
    }
    #endregion
}
