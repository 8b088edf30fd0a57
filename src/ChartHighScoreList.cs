/*
 * Pages a chart's leaderboard: ChartHighScoreList owns a fixed set of child ChartHighScorePage
 * components and looks up any rank among them. When no page holds the requested rank, it re-caches
 * the page whose range is farthest from that rank onto the page-aligned block containing it.
 * ChartHighScoreItem is one row, and it highlights itself when its username matches the signed-in
 * account's name. Init must run before GetScoreForRank, which iterates the pages it creates.
 */
using UnityEngine;

/// <summary>
/// One leaderboard row; a new or reset item is a placeholder with Loading true until a response
/// fills it in place.
/// </summary>
public class ChartHighScoreItem
{
    public string _username = string.Empty;

    public string Username
    {
        get
        {
            return _username;
        }
        set
        {
            _username = value;
            // Highlight is only ever switched on here, never off, so the copy constructor and
            // Reset assign it after Username to get the value they want.
            if (string.Compare(SubSystem<UserAccountMgr>.Instance.Username, _username, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                Highlight = true;
            }
        }
    }

    public uint Points;

    public ChartGrade Grade;

    public bool Loading = true;

    public bool Highlight;

    public bool End;

    public Country.Code Flag;

    public ChartHighScoreItem()
    {
        Reset();
    }

    public ChartHighScoreItem(ChartHighScoreItem copy)
    {
        // Username is set before Highlight so the copied Highlight value overrides whatever the
        // setter decided.
        Username = copy.Username;
        Points = copy.Points;
        Grade = copy.Grade;
        Loading = copy.Loading;
        Highlight = copy.Highlight;
        End = copy.End;
        Flag = copy.Flag;
    }

    public void Reset()
    {
        // Username is cleared before Highlight so that, if the account name is also empty and the
        // setter highlights the row, the later line still clears it.
        Username = string.Empty;
        Points = 0u;
        Grade = ChartGrade.NA;
        Loading = true;
        Highlight = false;
        End = false;
        Flag = Country.Code.WD;
    }
}

public class ChartHighScoreList : EnhancedMonoBehavior
{
    /// <summary>
    /// Creates one child GameObject per page, named Page0, Page1 and so on, under this object, each
    /// with an initialised ChartHighScorePage; the pages hold no scores until GetScoreForRank
    /// caches them.
    /// </summary>
    public void Init(Chart chart, uint totalPages, uint scoresPerPage, HighScoreLists listType, bool localScores = false, bool localTemps = false)
    {
        m_ListType = listType;

        m_Chart = chart;
        m_TotalPages = totalPages;
        m_ScoresPerPage = scoresPerPage;

        if (m_TotalPages > 0)
        {
            GameObject[] pageObjects = new GameObject[m_TotalPages];
            m_Pages = new ChartHighScorePage[m_TotalPages];
            for (int i = 0; i < m_TotalPages; i++)
            {
                pageObjects[i] = new GameObject("Page" + i);
                pageObjects[i].transform.parent = base.gameObject.transform;
                m_Pages[i] = pageObjects[i].AddComponent<ChartHighScorePage>();
                m_Pages[i].Init(localScores, localTemps, m_ListType);
            }
        }
    }

    /// <summary>
    /// Looks up a 1-based rank on every page first; on a miss it reuses the page whose
    /// nearest-or-farthest edge is most distant from rank, so pages close to the ranks being viewed
    /// stay cached.
    /// </summary>
    public ChartHighScoreItem GetScoreForRank(uint rank)
    {
        foreach (ChartHighScorePage page in m_Pages)
        {
            ChartHighScoreItem scoreForRank = page.GetScoreForRank(rank);
            if (scoreForRank != null)
            {
                return scoreForRank;
            }
        }
        ChartHighScorePage farthestPage = null;
        int farthestDistance = 0;
        foreach (ChartHighScorePage page in m_Pages)
        {
            uint cachedScoresFirstRank = page.FirstRank;
            // The uint difference wraps and the int cast turns it back into a signed offset, e.g.
            // first rank 1 and rank 250 give -249, so Abs yields 249.
            int firstRankDistance = Mathf.Abs((int)(cachedScoresFirstRank - rank));
            uint cachedScoresLastRank = page.LastRank;
            int lastRankDistance = Mathf.Abs((int)(cachedScoresLastRank - rank));
            if (firstRankDistance > farthestDistance || lastRankDistance > farthestDistance)
            {
                farthestDistance = Mathf.Max(firstRankDistance, lastRankDistance);
                farthestPage = page;
            }
        }
        if (farthestPage != null)
        {
            // Aligns to the block containing rank, e.g. 100 per page and rank 250 give
            // (249/100)*100 + 1 = 201, covering 201 to 300.
            uint firstRank = 1 + (rank - 1) / m_ScoresPerPage * m_ScoresPerPage;
            farthestPage.Cache(m_Chart, firstRank, m_ScoresPerPage);
            // The item comes from the freshly allocated placeholders, and the page's request
            // writes its fields into this same object.
            ChartHighScoreItem scoreForRank = farthestPage.GetScoreForRank(rank);
            if (scoreForRank != null)
            {
                return scoreForRank;
            }
        }
        return null;
    }

    private Chart m_Chart;

    private uint m_TotalPages;

    private uint m_ScoresPerPage;

    private ChartHighScorePage[] m_Pages;

    private HighScoreLists m_ListType;
}
