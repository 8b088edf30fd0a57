/*
 * One rankings dialog serves five ranking states: song global and friend rankings, results global
 * and friend rankings, and the overall score-overview rankings. DelayedInit subscribes the same
 * enter, exit and jump handlers to each of those states, so whichever one is active drives the
 * panel. On entering, the panel binds its widgets to the entering state by key, shows itself and
 * rebuilds the list. On exiting, it hides the list and then itself. While active, it refreshes the
 * list each update and keeps the swap button's active flag in step with its render status.
 */
using UnityEngine;

#region StateVars

using TContext_SongGlobalRankings = SongDetails_SongGlobalRankings;
using TContext_SongFriendRankings = SongDetails_SongFriendRankings;
using TContext_ScoreOverviewOverallRankings = ScoreOverview_OverallRankings;
using TContext_ResultsSongGlobalRankings = Results_Ready_SongGlobalRankings;
using TContext_ResultsSongFriendRankings = Results_Ready_SongFriendRankings;

#endregion

public class UIXRankingDialog : UIXPanel 
{
    public UIXLabel LblWindowTitle;
    public UIXLabel LblCatagoryTitle;
    public UIXLabel LblCatagorySubtitle;
    public UIXLabel LblRankColumn;
    public UIXLabel LblPlayerColumn;
    public UIXLabel LblIconColumn;
    public UIXLabeledButton BtnJumpToTopRank;
    public UIXLabeledButton BtnJumpToUserRank;
    public UIXButton BtnClose;
    public UIXButton BtnSwapLeaderboards;
    public UIXWrappedList LstRankings;
    /// <summary>
    /// Typed view of LstRankings, taken in DelayedInit. The `as` cast leaves it null when the list
    /// is another kind of UIXWrappedList, and then both jump handlers do nothing.
    /// </summary>
    private UIXWrappedRankList _LstRankingsWrapper;

    public UIXLabeledButton BtnOK;

    protected override void DelayedInit()
    {
        base.DelayedInit();

        _LstRankingsWrapper = LstRankings as UIXWrappedRankList;

        // Each state gets the same pair of handlers. The handlers learn which state fired from
        // their callingstate argument, so the order here does not matter.
        StateBase[] states = {
            State<TContext_SongGlobalRankings>.Instance,
            State<TContext_SongFriendRankings>.Instance,
            State<TContext_ResultsSongGlobalRankings>.Instance,
            State<TContext_ResultsSongFriendRankings>.Instance,
            State<TContext_ScoreOverviewOverallRankings>.Instance
        };

        StateBase state;
        foreach (StateBase _state in states)
        {
            state = _state;

            if (state == null)
            { continue; }

            state.OnEnterState += OnEnterState;
            state.OnExitState += OnExitState;

        }

        #region Navigation Event Bindings

        // Jump events from every ranking state land in the shared handlers, which all act on the
        // one list widget.
        State<TContext_SongGlobalRankings>.Instance.OnJumpToTopRank
            += OnJumpToTopRank;

        State<TContext_SongFriendRankings>.Instance.OnJumpToTopRank
            += OnJumpToTopRank;

        State<TContext_ResultsSongGlobalRankings>.Instance.OnJumpToTopRank
            += OnJumpToTopRank;

        State<TContext_ResultsSongFriendRankings>.Instance.OnJumpToTopRank
            += OnJumpToTopRank;

        State<TContext_ScoreOverviewOverallRankings>.Instance.OnJumpToTopRank
            += OnJumpToTopRank;

        State<TContext_ScoreOverviewOverallRankings>.Instance.OnJumpToTopRank
            += OnJumpToTopRank;


        State<TContext_SongGlobalRankings>.Instance.OnJumpToMyRank
            += OnJumpToMyRank;

        State<TContext_SongFriendRankings>.Instance.OnJumpToMyRank
            += OnJumpToMyRank;

        State<TContext_ResultsSongGlobalRankings>.Instance.OnJumpToMyRank
            += OnJumpToMyRank;

        State<TContext_ResultsSongFriendRankings>.Instance.OnJumpToMyRank
            += OnJumpToMyRank;

        State<TContext_ScoreOverviewOverallRankings>.Instance.OnJumpToMyRank
            += OnJumpToMyRank;

        State<TContext_ScoreOverviewOverallRankings>.Instance.OnJumpToMyRank
            += OnJumpToMyRank;

        #endregion
    }

    private void OnJumpToTopRank(int rank)
    {
        if (_LstRankingsWrapper != null)
        {
            _LstRankingsWrapper.JumpToTop();
        }
    }
    
    /// <summary>
    /// The rank value reported by the state is passed through as the element to jump to.
    /// </summary>
    private void OnJumpToMyRank(int rank)
    {
        if (_LstRankingsWrapper != null)
        { _LstRankingsWrapper.JumpToElement(rank); }
    }

    private void OnEnterState(StateBase callingstate, StateBase priorstate)
    {
        // Binds each widget to the entering state's member by key. Several keys differ from the
        // field names, such as BtnBack for BtnClose, LstRanks for LstRankings and BtnJumpToMyRank
        // for BtnJumpToUserRank, so renaming a field does not change its key.
        this.TryToBind(callingstate, "LblWindowTitle", this.LblWindowTitle);
        this.TryToBind(callingstate, "LblCatagoryTitle", this.LblCatagoryTitle);
        this.TryToBind(callingstate, "LblCatagorySubtitle", this.LblCatagorySubtitle);
        this.TryToBind(callingstate, "BtnBack", this.BtnClose);
        this.TryToBind(callingstate, "BtnSwapLeaderboards", this.BtnSwapLeaderboards);
        this.TryToBind(callingstate, "LstRanks", this.LstRankings);
        this.TryToBind(callingstate, "BtnJumpToTopRank", this.BtnJumpToTopRank);
        this.TryToBind(callingstate, "BtnJumpToMyRank", this.BtnJumpToUserRank);
        this.TryToBind(callingstate, "LblRankColumn", this.LblRankColumn);
        this.TryToBind(callingstate, "LblPlayerColumn", this.LblPlayerColumn);
        this.TryToBind(callingstate, "LblIconColumn", this.LblIconColumn);
                
        // Binding runs before Show, so the panel appears with the entering state's content.
        Show(0f);

        // The list is rebuilt only after LstRanks was bound, so its rows come from the newly
        // entered state; only then is it shown.
        LstRankings.Rebuild();
        LstRankings.Show(0f);
    }

    private void OnExitState(StateBase callingstate, StateBase nextstate)
    {
        // The list is hidden before the panel itself, the reverse of the entering order.
        LstRankings.Hide(0f);
        Hide(0f);
    }

    protected override void ActiveUpdate () 
    {
        base.ActiveUpdate ();

        // Refresh runs on every active update, while Rebuild runs only on state entry.
        LstRankings.Refresh();

        // Keeps the swap button's active flag the same as IsRendered. SetActive is called only
        // when the two differ, so it is not called every frame.
        if (this.BtnSwapLeaderboards.gameObject.activeSelf != this.BtnSwapLeaderboards.IsRendered)
        {
            this.BtnSwapLeaderboards.gameObject.SetActive(this.BtnSwapLeaderboards.IsRendered);
        }
    }

}
