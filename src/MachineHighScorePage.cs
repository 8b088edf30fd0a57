using UnityEngine;
using System;
using Game;

public class MachineHighScorePage : EnhancedMonoBehavior
{
    /// Index of the first entry in the list
    private uint firstRank = 0;

    /// list of the scores	
    private MachineHighScoreItem[] scores;

    /// whether or not to sort the scores
    private bool sortIt = true;

    /// number of scores to list;	
    private uint maxScores = 100;

    /// our lame web connection
    private GetMachineHighScoreWebRequest web = new GetMachineHighScoreWebRequest();

    /// Gets our web links at start up
    public void Init()
    {
        web.Init(this);
    }

    /// property that determines if we're going to sort the list
    public bool Enabled
    {
        get { return sortIt; }
        set { sortIt = value; }
    }

    public uint FirstRank
    {
        get { return firstRank; }
    }

    public uint LastRank
    {
        // Inclusive end rank; firstRank 1 with maxScores 100 gives 100.
        get { return firstRank + maxScores - 1; }
    }

    public void Cache(uint firstRank, uint maxScores)
    {
        this.firstRank = firstRank;
        this.maxScores = maxScores;

        // copy over with the existing scores
        scores = MachineScoreItemArrayHolder.MachineScoreItems;

        // since we have something let's reset the array and download the data
        if (this.maxScores > 0)
        {
            // A new item per slot, so the parse writes into this array, not the holder's.
            scores = new MachineHighScoreItem[this.maxScores];
            for (int i = 0; i < this.maxScores; i++)
            {
                scores[i] = new MachineHighScoreItem();
            }

            // call the web request stuff and get the scores
            web.OnRequestSucceeded += OnScoreRequestSucceeded;
            web.OnRequestFailed += OnScoreRequestFailed;
            web.Execute();
        }
    }

    // Return the MachineHighScoreItem in rank, or null if it's not present in the cache.
    public MachineHighScoreItem GetScoreForRank(uint rank)
    {
        // Ranks below FirstRank return null here, since the uint subtraction below would wrap.
        if (scores == null || rank < FirstRank)
        {
            return null;
        }

        // The upper bound is exclusive, so firstRank 1 with maxScores 100 accepts ranks 1 to 100.
        if (rank >= (FirstRank + maxScores))
        {
            return null;
        }

        // Rank 5 with firstRank 1 gives index 4.
        uint index = rank - firstRank;
        return scores[index];
    }

    protected void OnScoreRequestSucceeded(bool result)
    {
        web.OnRequestSucceeded -= OnScoreRequestSucceeded;
        web.OnRequestFailed -= OnScoreRequestFailed;
    }

    protected void OnScoreRequestFailed(int error, string message, bool fatal)
    {
        web.OnRequestSucceeded -= OnScoreRequestSucceeded;
        web.OnRequestFailed -= OnScoreRequestFailed;
    }

    /// <summary>
    /// Retrieves machine scores.
    /// Created to display top 100 scores per game in game machine.
    /// </summary>
    public class GetMachineHighScoreWebRequest : WebRequest
    {
        /// <summary>
        /// Page needing update
        /// </summary>
        protected MachineHighScorePage page;

        /// <summary>
        /// name of the current record we're reading
        /// </summary>
        private uint scoreNumber;

        // the ways this call might fail, at least as far as the game cares
        public enum GetMachineHighScoreFailedReason
        {
            Aborted = RequestFailedReason.Aborted,
            NoConnection = RequestFailedReason.NoConnection,
            NoServer = RequestFailedReason.NoServer,
            ServerClosed = RequestFailedReason.ServerClosed,
            ServerDatabase = RequestFailedReason.ServerDatabase,
            ServerFormat = RequestFailedReason.ServerFormat,
            InvalidParameters = RequestFailedReason.InvalidParameters,
            SessionInvalid = RequestFailedReason.SessionInvalid,
            ClientUpdateRequired = RequestFailedReason.ClientUpdateRequired,
            Unknown = RequestFailedReason.Unknown,
        }

        public override void Init(EnhancedMonoBehavior behavior)
        {
            base.Init(behavior);
            // Init must be given a MachineHighScorePage, or page stays null and parsing fails.
            page = behavior as MachineHighScorePage;
        }

        public void Execute()
        {
        }

        protected override int PrepareHighScore()
        {
            // Each read starts filling from slot 0.
            scoreNumber = 0;
            return base.PrepareHighScore();
        }

        protected override int ParseResponse(
           DbXmlReader reader
            )
        {
            int result = WebRequest.Succeeded;

            if (reader.tagName == "MachineScore")
            {
                // loop to the end of the records
                while (reader.Read(false))
                {
                    // end of the record
                    if (reader.tagName == "MachineScore" && !reader.isOpeningTag)
                    {
                        // A closing tag completes one record and moves to the next slot; the
                        // server must send no more than maxScores records.
                        page.scores[scoreNumber].Loading = false;
                        scoreNumber++;
                        break;
                    }
                    else if (reader.tagName == "MachineName")
                    {
                        page.scores[scoreNumber].LocationName = reader.content;
                    }
                    else if (reader.tagName == "Points")
                    {
                        // Convert.ToUInt32 throws on non-numeric, negative or too-large content.
                        page.scores[scoreNumber].Points = Convert.ToUInt32(reader.content);
                    }
                    else if (reader.tagName == "Region")
                    {
                        // The cast does not check that the number is a defined Region.
                        page.scores[scoreNumber].Region = (Location.Region)Convert.ToUInt32(reader.content);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Overrides a function common to all events.  This gives us a chance to move things along
        /// even if the server is unavailable or times out.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override int ProcessResultCode(int result)
        {
            // Slots the server did not fill are marked End; 37 records of 100 mark slots 37 to 99.
            // With none parsed, every slot is marked.
            for (uint i = scoreNumber; i < page.maxScores; i++)
            {
                page.scores[i].End = true;
            }

            // get the results from the base
            return base.ProcessResultCode(result);
        }
    }
}
