/// <summary>
/// Reward popup after a verified ad: entry sets its title and message keys and plays the coin sound
/// before the base entry, and OK returns to the offers screen if offers were requested, otherwise
/// closes the marketplace.
/// </summary>
public class Marketplace_VerifyAdWatchedSucceeded : Common_ErrorBase<Marketplace_VerifyAdWatchedSucceeded>
{
	public override void EnterState(StateBase priorState)
	{
		this.Configure("AD_WATCHED_REWARD_TITLE", "AD_WATCHED_REWARD_MSG");
		SoundCue awarded_coins = SubSystem<AudioMgr>.Instance.SFX.CoinsGet;
		awarded_coins.Play();
		base.EnterState(priorState);
	}
	
	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		if(Marketplace.Instance.AttemptedToGetOffers)
			this.StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
		else
			this.StateMachine.GotoState(State<Marketplace_Inactive>.Instance);
	}
}
