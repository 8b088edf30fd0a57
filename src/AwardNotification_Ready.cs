using UnityEngine;

/// <summary>
/// Idle state that polls the AwardsMgr notification queue and shows one award at a time.
/// </summary>
public class AwardNotification_Ready : State<AwardNotification_Ready>
{
    #region Editor Fields

    public float RenotifyCooldownTime = 2.0f; // After one notification shows, wait X seconds before notifying again (gives the player something to watch)

    #endregion

    #region Member Variables

    protected float renotifyTimer = 0.0f;

    #endregion

    #region Overrides

    protected override void Update()
    {
        base.Update();

        //Check for a queued notification
        renotifyTimer -= Time.deltaTime;
        if(renotifyTimer <= 0.0f)
        {
            renotifyTimer = 0.0f;
            if(SubSystem<AwardsMgr>.Instance.NotificationCount > 0)
            {
                // Only one award is dequeued per pass. The rest stay queued until the cooldown
                // reaches zero again.
                renotifyTimer = RenotifyCooldownTime;
                State<AwardNotification_Notify>.Instance.Configure(SubSystem<AwardsMgr>.Instance.DequeueNotification());
                StateMachine.GotoState(State<AwardNotification_Notify>.Instance);
            }
        }
    }

    #endregion
}
