/*
 * Results panel that follows the results-ready state: it shows on entering that state and hides on
 * leaving it, through the lambdas subscribed in DelayedInit.
 */
using UnityEngine;

#region StateVars

using TContext_Ready = Results_Ready;

#endregion

public class UIXResults : UIXPanel
{
	protected override void DelayedInit()
    {
        base.DelayedInit();

        State<TContext_Ready>.Instance.OnEnterState
            += (state, priorState) => Show(0f);
        
        State<TContext_Ready>.Instance.OnExitState
            += (state, priorState) => Hide(0f);
    }

    protected override void DoShow()
    {
        // Adds nothing to the base show or hide, unlike the dialogs that play popup sounds.
        base.DoShow();
    }

    protected override void DoHide(bool instant)
    {
        base.DoHide(instant);
    }

    private void HandleOnEnterStateResultsReady(StateBase state,
        StateBase priorState)
    {
        Show(0f);
    }

    private void HandleOnExitStateResultsReady(StateBase state, StateBase priorState)
    {
        Hide(0f);
    }
}
