using UnityEngine;
using System;

/// <summary>
/// Handles High Score lists.
/// </summary>
public partial class HighScoreMgr : SubSystem<HighScoreMgr>
{
    /// <summary>
    /// Global high score list.
    /// Set during <c>SetupHighScores()</c>.
    /// </summary>
    protected ChartHighScoreList GlobalList;

    /// <summary>
    /// Friends high score list.
    /// Set during <c>SetupHighScores()</c>.
    /// </summary>
    protected ChartHighScoreList FriendsList;

    /// <summary>
    /// Overall high score list. Set during SetupHighScores(); like the other two lists, it is null
    /// before that and after ClearHighScores().
    /// </summary>
    protected ChartHighScoreList OverallList;

    /// <summary>
    /// Chart_Highscore instance.
    /// </summary>
    private Chart _chart;
        
    /// <summary>
    /// Initializes a new instance of the <see cref="HighScoreMgr"/> class.
    /// </summary>
    public HighScoreMgr() : base()
    {
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }
    
    /// <summary>
    /// Gets Chart_Highscore instance.
    /// </summary>
    /// <value>The Chart_Highscore instance.</value>
    public Chart CurrentChart
    {
        get { return _chart; }
    }
    
    /// <summary>
    /// Returns the High Score of a given Ranking.
    /// </summary>
    /// <returns>The ChartHighScoreItem for the specified rank.</returns>
    /// <param name="rank">Rank.</param>
    public ChartHighScoreItem GetHighScoreRank(uint rank, HighScoreLists list)
    {
        // Returns null when the requested list has not been set up, or when list matches none of
        // the three values.
        if (list == HighScoreLists.Global)
        {
            if (GlobalList != null)
            {
                return GlobalList.GetScoreForRank(rank);
            }
        }
        if (list == HighScoreLists.Friends)
        {    
            if (FriendsList != null)
            {
                return FriendsList.GetScoreForRank(rank);
            }
        }
        if (list == HighScoreLists.Overall)
        {
            if(OverallList != null)
            {
                return OverallList.GetScoreForRank(rank);
            }
        }
        return null;
    }
    
    /// <summary>
    /// Creates the entities for each HighScore list.
    /// </summary>
    /// <param name="chart">Chart instance.</param>
    public void SetupHighScores(Chart chart)
    {
        // Clearing first means a repeated call replaces the earlier list components instead of
        // holding references to them.
        this.ClearHighScores();
        
        //Set instance
        this._chart = chart;

        //Add global high score list object
        GameObject globalHighScores = new GameObject();

        // Parent the globalHighScores object ot the HighScoreMgr
        globalHighScores.transform.parent = gameObject.transform;
        globalHighScores.name = "GlobalHighScores";
        GlobalList = globalHighScores.AddComponent<ChartHighScoreList>();
        
        //Set Chart_Highscore.cs instance to make life easier :)
        GlobalList.Init(_chart, 4, 100, HighScoreLists.Global, false, false);
        
        //Add friends high score list object
        GameObject friendsHighScores = new GameObject();
        
        // Parent the friendsHighScores object ot the HighScoreMgr
        friendsHighScores.transform.parent = gameObject.transform;
        friendsHighScores.name = "FriendsHighScores";
        FriendsList = friendsHighScores.AddComponent<ChartHighScoreList>();
        
        //Set Chart_Highscore.cs instance to make life easier :)
        FriendsList.Init(_chart, 4, 100, HighScoreLists.Friends, false, false);

        // Built the same way as the two lists above; it is the only one initialised with 500
        // instead of 100.
        GameObject HighestScoreOverall = new GameObject();

        // Parent the HighestScoreOverall object ot the HighScoreMgr
        HighestScoreOverall.transform.parent = gameObject.transform;
        HighestScoreOverall.name = "OverallHSObject";
        OverallList = HighestScoreOverall.AddComponent<ChartHighScoreList>();

        //Set Chart_Highscore.cs instance to make life easier :)
        OverallList.Init(_chart, 4, 500, HighScoreLists.Overall, false, false);
        
    }
    
    /// <summary>
    /// Clears out old HighScore lists.
    /// </summary>
    public void ClearHighScores()
    {
        if (this.GlobalList != null)
        {
            // Nulling the field right away makes GetHighScoreRank() return null for this list,
            // even though Unity removes the component only at the end of the frame.
            UnityEngine.Object.Destroy(this.GlobalList);
            this.GlobalList = null;
        }
        if (this.FriendsList != null)
        {
            UnityEngine.Object.Destroy(this.FriendsList);
            this.FriendsList = null;
        }
        if (this.OverallList != null)
        {
            UnityEngine.Object.Destroy(this.OverallList);
            this.OverallList = null;
        }
    }
}
