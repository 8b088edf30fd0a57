using UnityEngine;

/// <summary>
/// default Results states, before the game logic determines next state & sets this one
/// </summary>
public class Results_Ready_Base : State<Results_Ready_Base>
{
    /// <summary>
    /// Adds nothing to the base entry; other results logic picks the next state from here.
    /// </summary>
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
    }
}
