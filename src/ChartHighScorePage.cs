/*
 * Holds one block of consecutive leaderboard ranks, starting at FirstRank, for ChartHighScorePage.
 * Cache replaces the block with fresh placeholder items. It then either applies local scores or
 * sends a GetChartHighScoreWebRequest. The request's parser writes each returned HighScore element
 * into the next slot, in order. ProcessResultCode marks the slots after the parsed rows as End.
 * The request reads the page's private range, chart and item array directly, so Cache must set
 * them before Execute runs.
 */
using System;
using System.Text.RegularExpressions;
using Game;
using UnityEngine;

public class ChartHighScorePage : EnhancedMonoBehavior
{
    public bool Enabled
    {
        get
        {
            return m_AllEnabled;
        }
        set
        {
            m_AllEnabled = value;
        }
    }

    public uint FirstRank
    {
        get
        {
            return m_ScoreFirstRank;
        }
    }

    public uint LastRank
    {
        get
        {
            // Uses m_MaxScoreCount, so before any Cache this is FirstRank + 99 from the default of
            // 100.
            return m_ScoreFirstRank + m_MaxScoreCount - 1;
        }
    }

    /// <summary>
    /// Only remote pages bind their request to this page, so Init has to precede Cache for them.
    /// </summary>
    public void Init(bool localScores, bool localTemps, HighScoreLists listType)
    {
        m_ListType = listType;
        m_LocalHighScores = localScores;
        m_LocalTemperatures = localTemps;
        if (!m_LocalHighScores)
        {
            m_GetChartHighScoreWebRequest.Init(this);
        }
    }

    /// <summary>
    /// Previous items are dropped, not reused; with maxScores of zero the array stays null, no
    /// request is made and GetScoreForRank returns null for every rank.
    /// </summary>
    public void Cache(Chart chart, uint firstRank, uint maxScores)
    {
        m_Chart = chart;
        m_ScoreFirstRank = firstRank;
        m_MaxScoreCount = maxScores;
        m_FetchedScores = null;
        if (m_MaxScoreCount > 0)
        {
            m_FetchedScores = new ChartHighScoreItem[m_MaxScoreCount];
            for (int i = 0; i < m_MaxScoreCount; i++)
            {
                m_FetchedScores[i] = new ChartHighScoreItem();
            }
            if (!m_LocalHighScores)
            {
                // One handler pair is added per Cache call, and each handler removes both when the
                // request succeeds or fails.
                GetChartHighScoreWebRequest getChartHighScoreWebRequest = m_GetChartHighScoreWebRequest;
                getChartHighScoreWebRequest.OnRequestSucceeded = (WebRequest.RequestSucceededEvent)Delegate.Combine(getChartHighScoreWebRequest.OnRequestSucceeded, new WebRequest.RequestSucceededEvent(HandleRequestSucceeded));
                GetChartHighScoreWebRequest getChartHighScoreWebRequest2 = m_GetChartHighScoreWebRequest;
                getChartHighScoreWebRequest2.OnRequestFailed = (WebRequest.RequestFailedEvent)Delegate.Combine(getChartHighScoreWebRequest2.OnRequestFailed, new WebRequest.RequestFailedEvent(HandleRequestFailed));
                m_GetChartHighScoreWebRequest.Execute(m_ListType);
            }
            else
            {
                ApplyLocalScores();
            }
        }
    }

    public ChartHighScoreItem GetScoreForRank(uint rank)
    {
        if (m_FetchedScores != null && rank >= m_ScoreFirstRank && rank < m_ScoreFirstRank + m_MaxScoreCount)
        {
            // Offset into the block, e.g. first rank 201 and rank 250 give index 49.
            uint num = rank - m_ScoreFirstRank;
            return m_FetchedScores[num];
        }
        return null;
    }

    protected void HandleRequestSucceeded(bool fromCache)
    {
        m_GetChartHighScoreWebRequest.OnRequestSucceeded -= HandleRequestSucceeded;
        m_GetChartHighScoreWebRequest.OnRequestFailed -= HandleRequestFailed;
    }

    protected void HandleRequestFailed(int errorCode, string reasonKey, bool fromCache)
    {
        m_GetChartHighScoreWebRequest.OnRequestSucceeded -= HandleRequestSucceeded;
        m_GetChartHighScoreWebRequest.OnRequestFailed -= HandleRequestFailed;
    }

    protected string CensorName(string username)
    {
        string censored = username;
        // Seeded with the username only so the loop is entered at least once.
        string blockedPattern = username;
        while (blockedPattern != null)
        {
            blockedPattern = SubSystem<UserAccountMgr>.Instance.CheckNameBlackList(censored);
            if (blockedPattern != null)
            {
                string mask = string.Empty;
                for (int i = 0; i < blockedPattern.Length; i++)
                {
                    // The mask has one asterisk per character of the returned pattern, e.g. a
                    // three-character pattern becomes three asterisks.
                    mask += "*";
                }
                // The returned string is used as a regular expression and matched
                // case-insensitively.
                censored = Regex.Replace(censored, blockedPattern, mask, RegexOptions.IgnoreCase);
            }
        }
        return censored;
    }

    protected void ApplyLocalScores()
    {
    }

    private bool m_AllEnabled = true;

    private bool m_LocalHighScores;

    private bool m_LocalTemperatures;

    private Chart m_Chart;

    private uint m_ScoreFirstRank;

    /// <summary>
    /// Default block size that LastRank uses until Cache sets another.
    /// </summary>
    private uint m_MaxScoreCount = 100u;

    private ChartHighScoreItem[] m_FetchedScores;

    private GetChartHighScoreWebRequest m_GetChartHighScoreWebRequest = new GetChartHighScoreWebRequest();

    private HighScoreLists m_ListType;

    public class GetChartHighScoreWebRequest : WebRequest
    {
        public enum GetChartHighScoreFailedReason
        {
            Aborted = 1,
            NoConnection,
            NoServer,
            ServerClosed,
            ServerDatabase,
            ServerFormat,
            InvalidParameters,
            SessionInvalid,
            ClientUpdateRequired,
            Unknown = 12
        }

        public override void Init(EnhancedMonoBehavior behavior)
        {
            base.Init(behavior);
            // The behaviour must be a ChartHighScorePage or this cast throws; Execute and the
            // parser read that page's fields.
            page = (ChartHighScorePage)behavior;
        }

        public void Execute(HighScoreLists listType)
        {
            // The overall list sends only first and max; chart and friend lists also send
            // credentials, chart id and variant, so m_Chart must be set for them.
            string url;
            if (listType == HighScoreLists.Overall)
            {
                url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("get_overall_high_scores") + "&first=" + page.m_ScoreFirstRank + "&max=" + page.m_MaxScoreCount;
            }
            else
            {
                string text = "get_chart_high_scores";
                if (listType == HighScoreLists.Friends)
                {
                    text = "get_chart_friend_high_scores";
                }
                // An empty login token is sent as the literal "invalid" rather than as an empty
                // value.
                url = SubSystem<ConnectionMgr>.Instance.UrlRequestAction(text) + "&auth=" + ((SubSystem<UserAccountMgr>.Instance.LoginAuth.Length <= 0) ? "invalid" : SubSystem<UserAccountMgr>.Instance.LoginAuth) + "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId + "&chart_id=" + page.m_Chart.ChartId + "&scoring_version=" + page.m_Chart.Variant + "&first=" + page.m_ScoreFirstRank + "&max=" + page.m_MaxScoreCount;
            }
            Start(url, StringHolder.Text);
        }

        protected override int PrepareHighScore()
        {
            // Resets the slot counter so each request fills the page from index zero.
            m_ActualFetchedScoreCount = 0u;
            return base.PrepareHighScore();
        }

        /// <summary>
        /// Handles one HighScore element by reading its child tags into the current slot until the
        /// element's closing tag; it always reports success.
        /// </summary>
        protected override int ParseResponse(DbXmlReader xmlReader)
        {
            int num = WebRequest.Succeeded;
            if (xmlReader.tagName == "HighScore")
            {
                while (xmlReader.Read(false))
                {
                    if (xmlReader.tagName == "HighScore" && !xmlReader.isOpeningTag)
                    {
                        // The closing tag completes the row, clears its Loading flag and advances
                        // to the next slot.
                        page.m_FetchedScores[m_ActualFetchedScoreCount].Loading = false;
                        m_ActualFetchedScoreCount++;
                        break;
                    }
                    if (xmlReader.tagName == "Username")
                    {
                        page.m_FetchedScores[m_ActualFetchedScoreCount].Username = xmlReader.content;
                    }
                    else if (xmlReader.tagName == "Flag")
                    {
                        page.m_FetchedScores[m_ActualFetchedScoreCount].Flag = Country.LookUpCountryCode(xmlReader.content);
                    }
                    else if (xmlReader.tagName == "Points")
                    {
                        page.m_FetchedScores[m_ActualFetchedScoreCount].Points = Convert.ToUInt32(xmlReader.content);
                    }
                    else if (xmlReader.tagName == "Grade")
                    {
                        page.m_FetchedScores[m_ActualFetchedScoreCount].Grade = (ChartGrade)Convert.ToUInt32(xmlReader.content);
                    }
                }
            }
            return num;
        }

        protected override int ProcessResultCode(int httpResponseCode)
        {
            // Flags every slot from the parsed count onward as End, e.g. 37 rows parsed into a
            // 100-slot page mark slots 37 to 99.
            for (uint num = m_ActualFetchedScoreCount; num < page.m_MaxScoreCount; num++)
            {
                page.m_FetchedScores[num].End = true;
            }
            return base.ProcessResultCode(httpResponseCode);
        }

        protected ChartHighScorePage page;

        private uint m_ActualFetchedScoreCount;
    }
}
