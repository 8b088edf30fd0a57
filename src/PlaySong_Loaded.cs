/// <summary>
/// Pass-through state: entering it immediately moves its state machine on to PlaySong_Finished, and
/// exiting only runs the base behavior.
/// </summary>
public class PlaySong_Loaded : State<PlaySong_Loaded>
{
    public PlaySong_Loaded()
        : base()
    {
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        StateMachine.GotoState(PlaySong_Finished.Instance);
    }

    public override void ExitState(StateBase nextState)
    {
        base.ExitState(nextState);
    }
}
