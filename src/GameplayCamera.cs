/*
 * Keeps the attached camera disabled except during the Gameplay state. It subscribes to that
 * state's enter and exit events after a 0.1 second delay. The first camera seen enabled is
 * published through the static ActiveCamera and kept from then on.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class GameplayCamera : MonoBehaviour
{
    protected static Camera activeCamera;

    private Camera gameplayCamera;

    public static Camera ActiveCamera
    {
        get { return activeCamera; }
    }

    void Start()
    {
        gameplayCamera = camera;
        gameplayCamera.enabled = false;
        StartCoroutine(WaitForState());
    }

    private IEnumerator WaitForState()
    {
        yield return new WaitForSeconds(0.1f);

        if (State<Gameplay>.Instance != null)
        {
            State<Gameplay>.Instance.OnEnterState += OnEnterGameplay;
            State<Gameplay>.Instance.OnExitState += OnExitGameplay;
        }
    }

    private void OnEnterGameplay(StateBase previous, StateBase next)
    {
        gameplayCamera.enabled = true;
    }

    private void OnExitGameplay(StateBase previous, StateBase next)
    {
        gameplayCamera.enabled = false;
    }

    void Update()
    {
        // activeCamera is static and is only set while null, so with several instances the first
        // one seen enabled stays active.
        if (gameplayCamera != null && gameplayCamera.enabled && activeCamera == null)
        {
            activeCamera = gameplayCamera;
        }
    }
}
