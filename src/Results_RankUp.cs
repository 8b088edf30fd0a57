/*
 * Shows a timed rank-change popup: entering compares the current tier with the last shown one to
 * pick rank-up or rank-down audio, saves the current tier as shown, and starts a timer that moves
 * to the ready state. The skip button stops that timer and moves on at once.
 */
using System.Collections;
using UnityEngine;

public class Results_RankUp : State<Results_RankUp>
{
	public Label2 LblRankTitle;
	public Label2 LblRankValue;
	public Btn BtnSkip;
	public bool RankDown;

	public float DisplayTime = 3f;
	
	Coroutine cor;

	#region Properties

	public string AccountNameText
	{
		get { return SubSystem<UserAccountMgr>.Instance.GlobalRankTierName; }
	}

	public string AccountIdText
	{
		get { return SubSystem<UserAccountMgr>.Instance.GlobalRankTierLastDisplayedName; }
	}

	#endregion


	public override void Init(StateMachine sm)
	{
	   base.Init(sm);

		LblRankTitle = new Label2(() => 
		{
			return Localize.GetText("GLOBAL_RANK_TITLE");
		});
		LblRankValue = new Label2(() => 
		{
			return StringHelper.Ordinal(SubSystem<UserAccountMgr>.Instance.GlobalRank);
		});

		BtnSkip = new Btn(new Label2(null), buttonPress =>
		{
			// Stopping the timer keeps GoToNextState from running a second time when it expires.
			StopCoroutine(cor);
			GoToNextState();
		});


	}

	public override void EnterState(StateBase priorState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
		
		int rankTier = SubSystem<UserAccountMgr>.Instance.GlobalRankTier;
		int lastDisplayedRankTier = SubSystem<UserAccountMgr>.Instance.GlobalRankTierLastDisplayed;

		RankDown = false;
		// A lower tier number counts as a rank up, as does -1, meaning no tier was shown yet; e.g.
		// tier 3 after 5 is up. Equal tiers play neither sound.
		if(rankTier < lastDisplayedRankTier || lastDisplayedRankTier == -1) {
			SubSystem<AudioMgr>.Instance.SFX.RankUp.Play();
			SubSystem<AudioMgr>.Instance.Announcer.RankUp.Play();
		} else if(rankTier > lastDisplayedRankTier){
			RankDown = true;
			SubSystem<AudioMgr>.Instance.SFX.RankDown.Play();
			SubSystem<AudioMgr>.Instance.Announcer.RankDown.Play();
		}

		cor = StartCoroutine(AutoStateChange());

		base.EnterState(priorState);
		// Saved after the comparison so the next entry compares against this tier.
		SubSystem<UserAccountMgr>.Instance.GlobalRankTierLastDisplayed = rankTier;
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();

		base.ExitState(nextState);
	}
	#region subcor


	IEnumerator AutoStateChange()
	{
		yield return new WaitForSeconds(DisplayTime);
		GoToNextState();
	}
	#endregion

	#region State Changes

	void GoToNextState()
	{
		StateBase nextState = StateMachine.GotoState(State<Results_Ready>.Instance);
	}

	#endregion
	

}
