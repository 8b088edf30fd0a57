/*
 * Profile menu state that goes to song select or score overview, and back returns to the main
 * menu.
 */
using UnityEngine;

public class Profile : Common_Back<Profile>
{
	protected override void OnBackPressed()
	{
		StateMachine.GotoState(State<MainMenu>.Instance);
	}
	
	public void ChooseSongSelect()
	{
        StateMachine.GotoState(State<SongSelect>.Instance);
	}
	
	public void ChooseScores()
	{
		StateMachine.GotoState(State<ScoreOverview>.Instance);
	}
}
