using UnityEngine;
using System.Collections;

/// <summary>
/// Level-up popup. It is shown for DisplayTime seconds, then moves to rank-up or ready.
/// </summary>
public class Results_LevelUp : State<Results_LevelUp>
{
	// ***********************************************************************************
	// Properties
	// ***********************************************************************************
	public Label2 LblLevel;
	public Label2 LblDesc;

	// Fields
	public float DisplayTime = 3.0f;

	// ***********************************************************************************
	// Public Functions
	// ***********************************************************************************
	public Results_LevelUp()
	{
		// Init your private data here
	}

	public override void Init (StateMachine sm)
	{
		base.Init (sm);
		// The delegates read the level and text each time they are called, not once at Init.
		LblLevel = new Label2( delegate() { return SubSystem<UserAccountMgr>.Instance.Level.ToString(); } );
		LblDesc = new Label2( delegate() { return Localize.GetText("LEVEL_UP_DESC"); } );
	}
	
	public override void EnterState( StateBase priorState )
	{
		base.EnterState( priorState );

		// Play the audio
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play(); 
		SubSystem<AudioMgr>.Instance.SFX.LevelUp.Play();
		SubSystem<AudioMgr>.Instance.Announcer.LevelUp.Play();

		StartCoroutine( LevelUpRoutine() );
	}
	
	public override void ExitState( StateBase nextState )
	{
		// Play the audio
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play(); 

		base.ExitState(nextState);
	}
	
	// ***********************************************************************************
	// Private Functions
	// ***********************************************************************************
	IEnumerator LevelUpRoutine()
	{
		yield return new WaitForSeconds( DisplayTime );

		// Show ranking up when rank is valid and greater than the last displayed rank
		int rankTier = SubSystem<UserAccountMgr>.Instance.GlobalRankTier;
		int lastDisplayedRankTier = SubSystem<UserAccountMgr>.Instance.GlobalRankTierLastDisplayed;

		// Rank-up needs a non-guest, a tier other than -1 and a tier other than the last displayed one,
		// as in Results_Pending; Results_RankUp tells a rise from a fall.
		if( !SubSystem<UserAccountMgr>.Instance.IsGuest && rankTier != -1 && ( rankTier != lastDisplayedRankTier ) )
		{
			StateMachine.GotoState( State<Results_RankUp>.Instance );
		}
		else
		{
			StateMachine.GotoState( State<Results_Ready>.Instance );
		}
	}
}
