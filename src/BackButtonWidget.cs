/*
 * A back button that skips its per-frame work for 0.1 seconds after start and hides itself when
 * OnMenuSettingsWillExitState is invoked; its other state handlers and PressBack have empty
 * bodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BackButtonWidget : ButtonWidget
{
    protected bool isReady  = false;

    protected override void __OnStart()
    {
        base.__OnStart();

        Coroutine update = StartCoroutine(DeferredInit());
    }

    IEnumerator DeferredInit()
    {
        yield return new WaitForSeconds(0.1f);

        isReady = true;
    }

    void OnMenuSettingsEnterState(StateBase nextState)
    {
    }

    void OnMenuSettingsWillExitState(StateBase nextState)
    {
        Hide();
    }

    void OnMenuWillExitState()
    {

    }

    public void PressBack()
    {
    }

    void OnMenuWillEnterState(StateBase nextState)
    {
    }

    protected override void ActiveUpdate()
    {
        base.ActiveUpdate();

        if(isReady == false)
            return;


    }

}
