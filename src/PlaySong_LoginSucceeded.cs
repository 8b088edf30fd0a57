/// <summary>
/// Pass-through state: on entry it runs base entry, then immediately moves on to PlaySong_Validate.
/// </summary>
public class PlaySong_LoginSucceeded : State<PlaySong_LoginSucceeded>
{
    public override void EnterState(StateBase priorState)
    {
        // Validate the new login
        base.EnterState(priorState);
        StateMachine.GotoState(State<PlaySong_Validate>.Instance);
    }
}
