/*
 * Deactivates every listed object when the Gameplay state is entered and reactivates them on exit,
 * through handlers subscribed in DelayedInit.
 */
using UnityEngine;

public class DisableObjetsDurringGameplay : UIXBehavior
{
    public GameObject[] Objects;

    protected override void DelayedInit()
    {
        base.DelayedInit();
        State<Gameplay>.Instance.OnEnterState += OnEnterGameplay;
        State<Gameplay>.Instance.OnExitState += OnExitGameplay;
    }

    private void OnEnterGameplay(StateBase previous, StateBase next)
    {
        // A null entry in Objects throws and stops the rest of the loop.
        foreach (GameObject obj in Objects)
        {
            obj.SetActive(false);
        }
    }

    private void OnExitGameplay(StateBase previous, StateBase next)
    {
        foreach (GameObject obj in Objects)
        {
            obj.SetActive(true);
        }
    }
}
