using UnityEngine;

public class Profile : Common_Back<Profile>
{
	/// <summary>
	/// Back from the profile always goes to the main menu.
	/// </summary>
	protected override void OnBackPressed()
	{
		GotoState<MainMenu>();
	}
	
	public void ChooseSongSelect()
	{
        GotoState<SongSelect>();
	}
	
	public void ChooseScores()
	{
		GotoState<ScoreOverview>();
	}
}
