/*
 * Holds the team name being entered. Choosing add hands that name to the team-creation state;
 * cancel returns to the add-friend inactive state.
 */
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu_CreateTeam : State<MainMenu_CreateTeam>
{
    /*========================================================================================================*/
    private string teamName = string.Empty;

    /*--------------------------------------------------------------------------------------------------------*/
	public void ChooseAdd()
	{
        // The name is passed through Configure before GotoState; if TeamName was never set, it is
        // the empty string.
        MainMenu_CreatingTeam state = State<MainMenu_CreatingTeam>.Instance;
        state.Configure(this.TeamName);

        this.StateMachine.GotoState(State<MainMenu_CreatingTeam>.Instance);
    }

    /*--------------------------------------------------------------------------------------------------------*/
	public void ChooseCancel()
	{
        this.StateMachine.GotoState(State<MainMenu_AddFriendInactive>.Instance);
	}

    /*--------------------------------------------------------------------------------------------------------*/
    public string TeamName
    {
        get { return this.teamName; }
        set { this.teamName = value; }
    }

    /*--------------------------------------------------------------------------------------------------------*/
    public int MinTeamNameLength
    {
        // Fixed bounds of 3 and 64 characters for a team name, returned as constants on every
        // read.
        get { return 3; }
    }

    public int MaxTeamNameLength
    {
        get { return 64; }
    }
}
