/*
 * Hosts the song-play flow as a parent state that drives a nested state machine. Entering requests
 * ads and starts the sub-machine at validation. Each Update polls the sub-machine and leaves when
 * it reaches the configured finished or exit state. Leaving destroys banners and parks the
 * sub-machine as inactive.
 */
using UnityEngine;

public class PlaySong : State<PlaySong>
{
    /// <summary>
    /// Nested machine whose current state Update compares against the target fields below.
    /// </summary>
    public StateMachine SubSM;

    public StateBase finishedState = null;
    public StateBase exitState = null;
    public StateBase userValidationRequiredState = null;

    public PlaySong()
        : base()
	{
    }
    
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        //-- Create a banner ad for the Play screen
        SubSystem<AdsMgr>.Instance.TriggerAds("PlaySong.EnterState", true, false);
        //-- Set the Sub FSM to validate.
        SubSM.GotoState(PlaySong_Validate.Instance);
    }

    public override void ExitState(StateBase nextState)
    {
        SubSystem<AdsMgr>.Instance.DestoryAllBanners();

        //-- Make sure we exit the Sub FSM.
        SubSM.GotoState(PlaySong_Inactive.Instance);
        base.ExitState(nextState);
    }

    protected override void Update()
    {
        base.Update();

        StateBase state = SubSM.GetCurrentState();

        if (state == finishedState)
        {
            StateMachine.GotoState(Gameplay.Instance);
        }
        else if (state == exitState)
        {
            // Exiting during the tutorial clears the flag and returns to the main menu instead of
            // song details.
            if (SubSystem<GameplayMgr>.Instance.TutorialSystem)
            {
                // Mark the tutorial system as done.
                SubSystem<GameplayMgr>.Instance.TutorialSystem = false;

                StateMachine.GotoState(MainMenu.Instance);
            }
            else
            {
                StateMachine.GotoState(SongDetails.Instance);
            }
        }
    }
}
