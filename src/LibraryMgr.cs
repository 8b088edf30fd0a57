/*
 * Holds the in-memory song list, fills it from a server sync or from the last good sync response
 * kept in the data store, and runs two background download jobs. Sync queues a web request in
 * pendingRequests. Update starts ValidateAllSongs while gameplay is inactive and no pass is
 * running; each pass polls the pending requests, parses finished responses with ParseSyncResponse,
 * and calls ReportSyncResult to reparse the stored copy when a request fails, times out or is
 * skipped. CacheAllContnet and CachePreviews share the isCachingAll flag, so neither starts while
 * a job started by either one is running. Each job publishes progress through fields read by
 * properties and ends by raising a finished or an aborted event.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class LibraryMgr : SubSystem<LibraryMgr>
{
	public delegate void SyncSucceededEvent();
	public delegate void SyncFailedEvent(string reason);
	
	public ValidateSongWebRequest ValidateSongRequest = new ValidateSongWebRequest();
    public Shader coverShader;
    public Texture2D LoadingCoverResource;
	
	/// <summary>
	/// Raised after a sync response parses with at least one song loaded, or after ReportSyncResult
	/// parses the stored response.
	/// </summary>
	public SyncSucceededEvent OnSyncSucceeded;
	/// <summary>
	/// Receives the failure text, such as a server Error value, a timeout message or a format error
	/// prefixed with SERVER_FORMAT_ERROR or OFFLINE_FORMAT_ERROR.
	/// </summary>
	public SyncFailedEvent OnSyncFailed;
	/// <summary>
	/// Raised when DoCacheAllContent stops early because the abort flag is set, the network is lost
	/// or a download ends without its file on disk.
	/// </summary>
	public AbortEvent OnFullyAbortedCacheAllContent;
	
	/// <summary>
	/// Handle of the most recent Sync request. ValidateAllSongs compares each finished request's
	/// handle against it, and only this request's success stores the response and raises
	/// OnSyncSucceeded.
	/// </summary>
	protected RequestHandle syncHandle = null;
	
    public delegate void CacheSongSourceEvent();
	/// <summary>
	/// Raised after every batch of the CacheSource phase has been processed.
	/// </summary>
	public CacheSongSourceEvent OnFinishCacheSource;
    
    public delegate void CacheSongEvent(string song);
    /// <summary>
    /// Invoked with the song's Title2 as each song is visited while a phase builds its download
    /// batches, whether or not the song is then queued.
    /// </summary>
    public CacheSongEvent OnStartCacheSongAllContent;
    public CacheSongEvent OnFinishCacheSongAllContent;

    public delegate void CacheEvent();
    /// <summary>
    /// Raised only when all six phases finish with neither the skip flag nor the abort flag set.
    /// </summary>
    public CacheEvent OnFinishedCacheAllSongsAllContent;
	public delegate void AbortEvent();
	/// <summary>
	/// Raised when a preview pass ends with cancledCacheAllPreviews set, which includes the case
	/// where the network was lost part way through.
	/// </summary>
	public AbortEvent OnFullyAbortedCacheAllPreviews;
	
	/// <summary>
	/// DoCacheAllContent runs these phases in declaration order and divides the underlying int
	/// value by 5 to get phase progress, so reordering or adding members changes both the order and
	/// the reported progress.
	/// </summary>
	public enum CacheAllContentPhase
	{
		CacheHeader,
		CacheSource,
		CacheChartEasy,
		CacheChartHard,
		CacheChartMaster,
		CacheChartWild
	}

    /// <summary>
    /// Songs enter this list only through ParseSyncResponse, which skips any record whose FileName
    /// matches an existing entry. Each entry is a Song component on its own child GameObject.
    /// </summary>
    protected List<Song> songs = new List<Song>();
    
    /// <summary>
    /// Polled by ValidateAllSongs. A request is removed when it fails, times out, is skipped or
    /// completes.
    /// </summary>
    protected List<Request> pendingRequests = new List<Request>();
	
    /// <summary>
    /// Set by SkipDownloads and cleared only when CacheAllContnet starts a run. While it is set,
    /// every pending web request is failed with "User Canceled" on the next validation pass.
    /// </summary>
    private bool skipDownloads = false;
	
	/// <summary>
	/// Shared busy flag for the content job and the preview job.
	/// </summary>
	protected bool isCachingAll = false;
    private bool cancledCacheAllContent = false;
	private float cacheAllContentProgress = 0f;
	/// <summary>
	/// Set to phase index divided by 5 at the start of each phase, so it moves in steps of 0.2 from
	/// 0 to 1.
	/// </summary>
	private float cacheAllContentPhaseProgress = 0f;
	/// <summary>
	/// Fraction of the current phase's songs visited while its download batches are built.
	/// </summary>
	private float cacheAllContentPhaseSubProgress = 0f;
	
    /// <summary>
    /// Invoked with the song's Title2 just before its snippets are fetched.
    /// </summary>
    public CacheSongEvent OnStartCachePreview;
    /// <summary>
    /// Invoked with the song's Title2 during the first check of DoCacheAllPreviews, for an
    /// available song that has a snippet URL and whose preview state is not
    /// CACHED_FULLY_IF_ENABLED.
    /// </summary>
    public CacheSongEvent OnFinishCachePreview;

    public CacheEvent OnFinishedAllCachePreviews;

	private bool cancledCacheAllPreviews = false;
	private float cacheAllPreviewsProgress = 0f;
	private float cacheAllPreviewsSubProgress = 0f;
	
	/// <summary>
	/// Keeps Update from starting a second ValidateAllSongs pass; the pass clears it when it ends.
	/// </summary>
	private bool validateSongsInProgress = false;
	
	/// <summary>
	/// Set once a preview pass ends without being aborted. No shown code resets it.
	/// </summary>
	private bool previewsCached = false;
	
    /// <summary>
    /// These three fields are overwritten from the Prefs store on every property read. Their
    /// initial values match the defaults used when nothing is stored: mature on, international off,
    /// all songs enabled.
    /// </summary>
    private bool mMatureContentAllowed = true;
	private bool _internationalContentAllowed = false;
	private bool _enableAllSongs = true;
	
	private CacheAllContentPhase cacheAllContentPhase = CacheAllContentPhase.CacheHeader;

    /// <summary>
    /// The base class is initialised first, then this manager is handed to ValidateSongRequest.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        ValidateSongRequest.Init(this);
    }
    public List<Song> VisibleSongs
	{
		get
		{
			// Each read builds a new list, so callers may sort or change it without touching the
			// master list.
			return songs.Where(song => !song.IsNeverDisabled).ToList();
		}
	}

	public List<Song> TutorialSongs
	{
		get
		{
			return songs.Where(song => !song.IsNeverDisabled && song.ContentType2 == Song.ContentType.Tutorial).ToList();
		}
	}

	public List<Song> SortedNonTutorialSongs
	{
		get
		{
			var orderedSongs = songs.Where(song => !song.IsNeverDisabled && song.ContentType2 != Song.ContentType.Tutorial).ToList();
			orderedSongs.Sort(new SongCmpByTitle());
			return orderedSongs;
		}
	}

	public List<Song> EnabledSongs
	{
		get
		{
			// On top of the visible and non-tutorial filters, excludes songs that are hidden in
			// the library, disabled, or whose header has not been downloaded yet.
			return songs.Where(song => !song.IsNeverDisabled && song.ContentType2 != Song.ContentType.Tutorial && !song.IsLibraryHidden && !song.IsDisabled && song.IsHeaderDownloaded).ToList();
		}
	}
	
	/// <summary>
	/// Ranks only the enabled songs: a fresh copy is sorted by SongCmpByPopularity and each list
	/// position is written as PopularityRank. With three enabled songs the ranks are 0, 1 and 2,
	/// and songs outside EnabledSongs keep whatever rank they had before.
	/// </summary>
	public void CalcAndCacheSongPopularity()
	{
		SongCmpByPopularity _cmpByPopularity = new SongCmpByPopularity();
		
		var orderedPositions = SubSystem<LibraryMgr>.Instance.EnabledSongs;
        orderedPositions.Sort(_cmpByPopularity);

        for (int index = 0, c = orderedPositions.Count ; index < c ; index++)
		{
            orderedPositions[index].PopularityRank = (uint)index;
		}		
	}

    public void Sync()
	{
		// With no network the stored copy of the last sync response is parsed straight away, so
		// listeners still get a success or failure event.
		if (!SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
		{
			// don't really care about potential stale song list.
			// we are skipping startup or will try again after successfully login
			ReportSyncResult();
			return;
		}

        var syncSongsRequest = new Request();
        // The URL carries the user id and login auth; an empty auth is sent as "invalid". No reply
        // is read here: ValidateAllSongs polls the request on later frames.
        syncSongsRequest.www = new WWW (
            SubSystem<ConnectionMgr>.Instance.UrlRequestAction("sync_songs")
                + "&user_id=" 	+ SubSystem<UserAccountMgr>.Instance.UserId
                + "&auth=" 		+ (SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid")
        );
        syncSongsRequest.www.threadPriority = ThreadPriority.Low;
        pendingRequests.Add( syncSongsRequest );
        // Overwrites any earlier handle, so only the newest sync request takes the path that
        // stores the response.
        syncHandle = syncSongsRequest.handle;
    }

    /// <summary>
    /// Stops the content job and, through skipDownloads, also fails any pending web request on the
    /// next validation pass. Only the next CacheAllContnet call clears both flags.
    /// </summary>
    public void SkipDownloads()
	{
		skipDownloads = true;
		cancledCacheAllContent = true;
	}

    public void DeleteAllDisableCachedContent()
	{
		foreach (var song in songs)
		{
			song.DeleteCachedContentIfDisabled();
		}
	}
	
    /// <summary>
    /// Only raises the flag. DoCacheAllContent checks it before each download and after the last
    /// phase, so a download already in progress runs to completion first.
    /// </summary>
    public void AbortCacheAllContent()
	{
		cancledCacheAllContent = true;
	}
	
    /** DOC:
     * Returns True on successful start. False when used incorrectly ( e.g. Is called
     * consecutively on top of eachother).
     */
	public bool CacheAllContnet(Song[] customList = null)
	{
		// Returns false while either this job or CachePreviews is running. skipDownloads and the
		// abort flag are cleared so that an earlier SkipDownloads() or AbortCacheAllContent() call
		// does not stop this new run.
		if (!isCachingAll)
		{
			skipDownloads = false;
			cancledCacheAllContent = false;
			isCachingAll = true;
			
			// Progress is reset here so that readers polling between this call and the coroutine's
			// first step do not see values left over from the previous run.
			cacheAllContentProgress = 0f;
			cacheAllContentPhaseProgress = 0f;
			cacheAllContentPhaseSubProgress = 0f;
						
			// A null customList makes the run take its priority songs from the search manager's
			// notCompletedByAnyUserSongs.
			StartCoroutine(DoCacheAllContent(customList));
			
			return true;
		}
		
		return false;
	}

	public float CacheAllProgress
	{
		get
		{
			// Reports the per-phase value, which moves in 0.2 steps, rather than
			// cacheAllContentProgress.
			return cacheAllContentPhaseProgress;
		}
	}
	
	public float CacheAllChartProgress
	{
		get
		{
			// Fraction of songs visited in the current phase's batching step, from 0 to 1.
			return cacheAllContentPhaseSubProgress;
		}
	}
    
	public CacheAllContentPhase CurrentCacheAllContentPhase
	{
		get
		{
			return cacheAllContentPhase;
		}
		
		protected set
		{
			cacheAllContentPhase = value;
		}
	}
	
	private static bool IsAccessible(Song song)
	{
		return song.IsAccessible;
	}
	
	/// <summary>
	/// Comparison for List.Sort that puts higher PlayCountBase values first, because rhs is
	/// compared against lhs. For lhs 5 and rhs 9, 9.CompareTo(5) is positive, so lhs sorts after
	/// rhs.
	/// </summary>
	public static int SortByDownloadPriority(Song lhs, Song rhs)
	{
        var rhsPlayCountBase = rhs.PlayCountBase;
        return rhsPlayCountBase.CompareTo(lhs.PlayCountBase);
	}
	
	/// <summary>
	/// Downloads content for previously downloaded songs, one phase at a time: headers, then
	/// sources, then charts for Easy, Hard, Master and Wild. Within each phase, songs are first
	/// gathered into batches of up to four and then downloaded one by one, each download waited on
	/// as a nested coroutine. The first failure, abort or loss of network ends the whole run.
	/// </summary>
	public IEnumerator DoCacheAllContent(Song[] customList = null)
	{
		// CacheAllContnet clears both flags, so this exit only applies when the coroutine is
		// started some other way. A skip with no abort flag ends the run without raising any
		// event.
		if (cancledCacheAllContent || skipDownloads)
		{
			isCachingAll = false;
			if (cancledCacheAllContent)
			{
				if (OnFullyAbortedCacheAllContent != null)
				{
					OnFullyAbortedCacheAllContent.Invoke();
				}
			}
			yield break;
		}

        CacheAllContentPhase[] cacheAllContentPhases =
        {
            CacheAllContentPhase.CacheHeader,
            CacheAllContentPhase.CacheSource,
            CacheAllContentPhase.CacheChartEasy,
            CacheAllContentPhase.CacheChartHard,
            CacheAllContentPhase.CacheChartMaster,
            CacheAllContentPhase.CacheChartWild
        };

        cacheAllContentPhase = CacheAllContentPhase.CacheHeader;
        cacheAllContentPhaseProgress = 0f;

        // An explicit customList takes the place of the search manager's list; either source can
        // end up null, which is treated as empty.
        var importantSongs = (customList == null) ? SubSystem<SrchMgr>.Instance.notCompletedByAnyUserSongs.ToArray() : customList;
        if (importantSongs == null)
        {
            importantSongs = new Song[0];
        }

        foreach (Song songToCache in importantSongs)
        {
            // Priority values are assigned in three passes: important songs first, then the top
            // two by best score, then the top two by popularity. A song that appears in more than
            // one list keeps the last value written.
            songToCache.PlayCountBase = Song.defaultImportanceId;
        }
        var songsByScore = SubSystem<SrchMgr>.Instance.songsMatchingBestScore;
        if (songsByScore != null)
        {
            int numToMark = Mathf.Min(songsByScore.Length, 2);
            for (int i = 0; i < numToMark; i++)
            {
                // The first two entries get consecutive values from their range; for example,
                // index 1 gets relationToStarsIdStart + 1.
                songsByScore[i].PlayCountBase = Song.relationToStarsIdStart + (uint)i;
            }
        }
        var songsByPopularity = SubSystem<SrchMgr>.Instance.songsMatchingPopularity;
        if (songsByPopularity != null)
        {
            int numToMark = Mathf.Min(songsByPopularity.Length, 2);
            for (int i = 0; i < numToMark; i++)
            {
                songsByPopularity[i].PlayCountBase = Song.relationToMegaPlaysIdStart + (uint)i;
            }
        }

        // Only songs in this list are downloaded. The PlayCountBase values set above decide where
        // those songs fall in the order, through SortByDownloadPriority.
        var orderedSongs = SubSystem<DownloadMgr>.Instance.FetchPreviouslyDownloadedSongs();

        orderedSongs.Sort(SortByDownloadPriority);
        

		foreach (CacheAllContentPhase phase in cacheAllContentPhases)
		{
			cacheAllContentPhase = phase;
            // Phase index over the last index, which is 5. CacheHeader gives 0, CacheSource 0.2,
            // CacheChartHard 0.6, and CacheChartWild gives 1 as soon as it begins.
            cacheAllContentPhaseProgress = (float)((int)phase) / (float)(cacheAllContentPhases.Length - 1);
            cacheAllContentPhaseSubProgress = 0f;

			var i = 0;
			var downloadList = new List<Song>();
			var incompleteDownloadLists = new List<List<Song>>();

            // With no previously downloaded songs, the run ends in its first phase and reports
            // itself finished (or aborted) as a full run does.
            if (orderedSongs.Count == 0)
            {
                if (phase == CacheAllContentPhase.CacheSource && OnFinishCacheSource != null )
                {
                    OnFinishCacheSource.Invoke();
                }

                isCachingAll = false;
                break;
            }
            
			foreach (Song song in orderedSongs)
			{
                // A new batch is started when the current one holds more than three songs, so
                // batches hold at most four. With ten queued songs the batches are 4, 4 and 2.
                // They are downloaded in the same order, so batching does not change which song
                // goes first.
                if (downloadList.Count > 3)
                {
                    incompleteDownloadLists.Add(downloadList);
                    downloadList = new List<Song>();
                }
				
				if (OnStartCacheSongAllContent != null)
				{
					OnStartCacheSongAllContent.Invoke(song.Title2);
				}
				// With five songs, the song at index 2 gives 2/4 = 0.5. A one-song list divides by
				// 1 so that it does not divide by zero.
				cacheAllContentPhaseSubProgress = i / (float)((orderedSongs.Count - 1 > 0) ? orderedSongs.Count - 1 : 1);
				
				// This only stops batching for the current phase. The download loop below ends the
				// run before its next download.
				if (skipDownloads)
				{
					break;
				}
				
				switch (phase)
				{
					case CacheAllContentPhase.CacheHeader:
						downloadList.Add(song);
						break;
					case CacheAllContentPhase.CacheSource:
			        // A source is queued only when the song's header is already on disk.
			        if (song.IsHeaderDownloaded)
			        {
			            downloadList.Add(song);
			        }
						break;

				    default:

                        // Maps each chart phase to its difficulty; Easy is kept as the starting
                        // value.
                        var diff = Song.Difficulty.Easy;
						if (phase == CacheAllContentPhase.CacheChartEasy)
						{
							diff = Song.Difficulty.Easy;
						}
						else if (phase == CacheAllContentPhase.CacheChartHard)
						{
							diff = Song.Difficulty.Hard;
						}
						else if (phase == CacheAllContentPhase.CacheChartMaster)
						{
							diff = Song.Difficulty.Master;
						}
						else if (phase == CacheAllContentPhase.CacheChartWild)
						{
							diff = Song.Difficulty.Wild;
						}

						// Preview-only songs are never queued for chart downloads.
						if (song.IsSourcePreview)
						{
							break;
						}
						
						var chart = song.GetChartForDiffifulty(diff, true);
						
						// Only a chart that exists and whose source is not yet downloaded is
						// queued.
						if (chart == null || chart.IsSourceDownloaded)
						{
							break;
						}

                        downloadList.Add(song);
						break;
				}

				i++;
			}
			// The last batch is added even if it is empty or partly filled.
			incompleteDownloadLists.Add(downloadList);

            foreach (var list in incompleteDownloadLists)
            {
                foreach (var song in list)
                {
                    bool skipDownload = false;
                    switch (phase)
                    {
                        case CacheAllContentPhase.CacheHeader:
                            // The header phase queues every song, so this check is what leaves out
                            // songs whose header is already on disk; those are skipped without any
                            // network check.
                            skipDownload = song.IsHeaderDownloaded;
                            break;

                        case CacheAllContentPhase.CacheSource:
                            skipDownload = song.IsSourceDownloaded;
                            break;

                        default:
                            var diff = Song.Difficulty.Easy;
                            if (phase == CacheAllContentPhase.CacheChartEasy)
                            {
                                diff = Song.Difficulty.Easy;
                            }
                            else if (phase == CacheAllContentPhase.CacheChartHard)
                            {
                                diff = Song.Difficulty.Hard;
                            }
                            else if (phase == CacheAllContentPhase.CacheChartMaster)
                            {
                                diff = Song.Difficulty.Master;
                            }
                            else if (phase == CacheAllContentPhase.CacheChartWild)
                            {
                                diff = Song.Difficulty.Wild;
                            }

                            if (song.IsSourcePreview)
                            {
                                break;
                            }

                            var chart = song.GetChartForDiffifulty(diff, true);

                            // Skipped only when the chart exists and its source is already on
                            // disk, which is the reverse of the test used when batching.
                            if (chart == null || !chart.IsSourceDownloaded)
                            {
                                break;
                            }

                            skipDownload = true;
                            break;
                    }

                    if (skipDownload)
                    {
                        continue;
                    }
				    
				    // An abort or skip, or losing the network, ends the whole run as aborted.
				    if (cancledCacheAllContent || !SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
				    {
				        isCachingAll = false;
				        if (OnFullyAbortedCacheAllContent != null)
				        {
				            OnFullyAbortedCacheAllContent.Invoke();
				        }
				        yield break;
				    }

                    // The download switch below sets this only after it confirms the file is on
                    // disk once the nested coroutine returns.
                    bool succeded = false;
                    switch (phase)
                    {
                        case CacheAllContentPhase.CacheHeader:
                            // Yielding on StartCoroutine waits for the header download to finish
                            // before the next song starts, so downloads never overlap within a
                            // run.
                            yield return StartCoroutine(song.DownloadHeader());
				            if (song.IsHeaderDownloaded)
				            {
				                succeded = true;
				            }
                            break;
                        case CacheAllContentPhase.CacheSource:
                            yield return StartCoroutine(song.DownloadSource());
				            if (song.IsSourceDownloaded)
				            {
				                succeded = true;
				            }
                            break;

                        default:
                            var diff = Song.Difficulty.Easy;
                            if (phase == CacheAllContentPhase.CacheChartEasy)
                            {
                                diff = Song.Difficulty.Easy;
                            }
                            else if (phase == CacheAllContentPhase.CacheChartHard)
                            {
                                diff = Song.Difficulty.Hard;
                            }
                            else if (phase == CacheAllContentPhase.CacheChartMaster)
                            {
                                diff = Song.Difficulty.Master;
                            }
                            else if (phase == CacheAllContentPhase.CacheChartWild)
                            {
                                diff = Song.Difficulty.Wild;
                            }

                            if (song.IsSourcePreview)
                            {
                                break;
                            }

                            var chart = song.GetChartForDiffifulty(diff, true);

                            if (chart == null || chart.IsSourceDownloaded)
                            {
                                break;
                            }

                            // Uses the difficulty overload of DownloadSource, and success is
                            // judged by the chart's own IsSourceDownloaded rather than the song's.
                            yield return StartCoroutine(song.DownloadSource(diff));
				            if (chart.IsSourceDownloaded)
				            {
				                succeded = true;
				            }
                            break;
                    }
				    
				    // A download that returns without its file on disk ends the whole run the same
				    // way, so later songs and phases are not attempted.
				    if (!succeded)
				    {
				        isCachingAll = false;
				        if (OnFullyAbortedCacheAllContent != null)
				        {
				            OnFullyAbortedCacheAllContent.Invoke();
				        }
				        yield break;
				    }
                }
            }

		    // Raised after every source batch, before any chart phase begins.
		    if (phase == CacheAllContentPhase.CacheSource && OnFinishCacheSource != null )
		    {
		        OnFinishCacheSource.Invoke();
		    }
		}
		
		// A skip also sets the abort flag, so both raise OnFullyAbortedCacheAllContent.
		if (skipDownloads || cancledCacheAllContent)
		{
			isCachingAll = false;
			if (cancledCacheAllContent)
			{
				if (OnFullyAbortedCacheAllContent != null)
				{
					OnFullyAbortedCacheAllContent.Invoke();
				}
			}
			yield break;
		}
		
		if (OnFinishedCacheAllSongsAllContent != null)
		{
			OnFinishedCacheAllSongsAllContent.Invoke();
		}

        // Cleared after OnFinishedCacheAllSongsAllContent, so a handler of that event that calls
        // CacheAllContnet gets false.
        isCachingAll = false;
	}
        
	private void CleanupOrphanedFiles()
	{
		var path = Application.dataPath + "/../Content/";
		var songFolder = path;
		if (Directory.Exists(songFolder))
		{
			var whiteList = new List<string>();
			foreach (Song song in VisibleSongs)
			{
				whiteList.Add(song.GetSongHeaderFile(song.CachedHeaderVersion));
				whiteList.Add(song.GetSongSourceFile(song.CachedSourceVersion));
			}

			var currentlyDownloadedFiles = Directory.GetFiles(songFolder, "*.pack");
			foreach (var currentFile in currentlyDownloadedFiles)
			{
				if (!whiteList.Any(fileName => fileName.Equals(currentFile, StringComparison.OrdinalIgnoreCase)))
				{
					if (!Application.isEditor)
					{
						File.Delete(currentFile);
					}
				}
			}
		}
	}

    private void MarkRecentlyAddedSongs()
    {
        var orderedByDate	= EnabledSongs;
        orderedByDate.Sort(new SongCmpByDate());

        DateTime staleDate	= (DateTime.Now).Subtract(new TimeSpan(30, 0, 0, 0));
        int count        	= 10;

        foreach (Song song in orderedByDate)
        {
            if (DateTime.Compare(song.ReleaseDate, staleDate) >= 0)
			{
				song.RecentlyAdded = true;
				count--;
			}
        }

		foreach (Song song in orderedByDate)
        {
        	if (count < 1)
			{
				break; // found enough fresh songs
			}
			
            if (DateTime.Compare(song.ReleaseDate, staleDate) < 0)
			{
				song.RecentlyAdded = true;
				count--;
			}
        }
    }
    
    /// <summary>
    /// Returns false while either job is running. Clears only the preview abort flag; progress is
    /// reset by the coroutine itself.
    /// </summary>
    public bool CachePreviews()
	{
		if (!isCachingAll)
		{
			cancledCacheAllPreviews = false;
			isCachingAll = true;
			StartCoroutine(DoCacheAllPreviews());
			return true;
		}
		
		return false;
	}

	public float CachePreviewProgress
	{
		get
		{
			return cacheAllPreviewsProgress;
		}
	}
	
	public float CachePreviewSongProgress
	{
		get
		{
			return cacheAllPreviewsSubProgress;
		}
	}
	
	/// <summary>
	/// Checked once per song, and again when the pass ends. Songs after the abort are passed over
	/// without downloading, and OnFullyAbortedCacheAllPreviews is raised once the loop finishes.
	/// </summary>
	public void AbortCacheAllPreviews()
	{
		cancledCacheAllPreviews = true;
	}

	public bool PreviewsCached
	{
		get
		{
			return previewsCached;
		}
	}
	
	/// <summary>
	/// Walks the enabled songs in one pass and fetches snippets for those that need them, waiting
	/// for each fetch before moving on. Losing the network marks the pass as aborted and stops the
	/// loop.
	/// </summary>
	public IEnumerator DoCacheAllPreviews()
	{
		cacheAllPreviewsProgress = 0f;
		cacheAllPreviewsSubProgress = 0f;

        float throttle = 1;
	    var orderedSongs = EnabledSongs;
		int i = 0;
		foreach (Song song in orderedSongs)
		{
			if (!SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
			{
				cancledCacheAllPreviews = true;
				break;
			}
			
			bool skipCache = false;
			if (song.IsAvailable)
			{
				bool hasPreview = false;
				// A song counts as having a preview if at least one snippet has a non-empty URL.
				foreach (Snippet snippet in song.snippets)
				{
					if (snippet.url != null && snippet.url.Length > 0)
					{
						hasPreview = true;
						break;
					}
				}
				
				if (hasPreview)
				{
                    if (song.previewCacheState != Song.CachedState.CACHED_FULLY_IF_ENABLED)
                    {
                        if (OnFinishCachePreview != null)
                        {
                            OnFinishCachePreview.Invoke(song.Title2);
                        }
                    }
				    else
                    {
                        skipCache = true;
                    }
				}
			}
			
			// Aborted or skipped songs still advance the index, so progress keeps counting across
			// them.
			if (cancledCacheAllPreviews || skipCache)
			{
				++i;
				continue;
			}

			// Snippet files are checked under the song's folder as snip-0, snip-1 and snip-2,
			// formatted into filenameFormat and passed through CreateSnippetVersionPath.
			var songDir = SubSystem<DownloadMgr>.Instance.CreateSongDict(song.RecordId);
			var filenameFormat = songDir + "snip-{0}";

            bool fileDownloaded = false;
            if( throttle >= 2 )
            {
                throttle = 1;
            }
            // Progress is the index over count minus one, so with five songs, index 2 gives 0.5.
            // The existence check runs only while this value is below throttle, which stays at 1,
            // so the last song in the list always goes without it.
            if( ( cacheAllPreviewsSubProgress = (1.0f * i) / (1.0f * orderedSongs.Count-1) ) < throttle )
            {
			    // All three snippet files must exist for the song to count as downloaded; if any
			    // one is missing, the fetch below is attempted.
			    fileDownloaded = DPath.FileExists( DownloadMgr.Instance.CreateSnippetVersionPath( String.Format(filenameFormat, 0))) 
								 && DPath.FileExists(DownloadMgr.Instance.CreateSnippetVersionPath(String.Format(filenameFormat, 1))) 
								 && DPath.FileExists(DownloadMgr.Instance.CreateSnippetVersionPath(String.Format(filenameFormat, 2)));
            }


			// A fetch also needs the song to be available and its preview state to be one of the
			// two fully cached states.
			if (!fileDownloaded && 
				song.IsAvailable && 
				(song.previewCacheState == Song.CachedState.CACHED_FULLY_IF_ENABLED || 
				 song.previewCacheState == Song.CachedState.CACHED_FULLY_IF_UNLOCKED))
			{
				bool hasPreview = false;
				foreach (Snippet snippet in song.snippets)
				{
					if (snippet.url != null && snippet.url.Length > 0)
					{
						hasPreview = true;
						break;
					}
				}
				
				if (hasPreview)
				{
					if (OnStartCachePreview != null)
					{
						OnStartCachePreview.Invoke(song.Title2);
					}
					
					// The fetch runs as a nested coroutine, and the loop waits for it before
					// moving to the next song.
					yield return StartCoroutine(SubSystem<DownloadMgr>.Instance.FetchAllSnippets(song, false, null, 0, true, 1));

                    throttle = 1f;
				}
			}
			
			++i;
		}
		
		// Cleared before either event is raised, so a handler can start another job straight away.
		isCachingAll = false;
		
		if (cancledCacheAllPreviews)
		{
			if (OnFullyAbortedCacheAllPreviews != null)
			{
				OnFullyAbortedCacheAllPreviews.Invoke();
			}
		}
		else
		{
			previewsCached = true;
			if (OnFinishedAllCachePreviews != null)
			{
				OnFinishedAllCachePreviews.Invoke();
			}
		}
	}

    private void Update()
    {
		// Starts a validation pass on any frame where none is running and gameplay is inactive. A
		// pass with no pending requests ends on the frame it starts, so a new one starts on the
		// next frame.
		if (!validateSongsInProgress)
		{
			if (!SubSystem<GameplayMgr>.Instance.IsActive)
			{
				validateSongsInProgress = true;
				StartCoroutine(ValidateAllSongs());
			}
		}
    }

    /// <summary>
    /// Sums each song's own CalcDiskUsage over the whole list, including never-disabled songs.
    /// </summary>
    public long CalcDiskUsage()
	{
		long total = 0;
		foreach (Song song in songs)
		{
			total += song.CalcDiskUsage();
		}
		return total;
	}

    public void InvalidateLibrary()
	{
		/* iterate over each song and clear the receipt in our user
		 * data store. this will trigger a sync during the next update
		 */
		foreach (Song song in songs)
		{
			// Same key format that ParseSyncResponse uses when it stores a receipt from the
			// server.
			SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.User, "SongReceipt_" + song.RecordId, "invalid", true);
		}
	}

    /// <summary>
    /// Clears the temporary local high score on each chart that exists; a missing chart is skipped.
    /// </summary>
    public void ClearTemporaryLocalHighScrore()
    {
    	foreach (Song song in songs)
    	{
    		if (song.EasyChart != null)
    		{
    			song.EasyChart.ClearTemporaryLocalHighScrore();
    		}
    		
    		if (song.HardChart != null)
    		{
    			song.HardChart.ClearTemporaryLocalHighScrore();
    		}
    		
    		if (song.MasterChart != null)
    		{
    			song.MasterChart.ClearTemporaryLocalHighScrore();
    		}
    		
    		if (song.WildChart != null)
    		{
    			song.WildChart.ClearTemporaryLocalHighScrore();
    		}
    	}
    }
    
    private IEnumerator ValidateAllSongs()
	{
		// Iterates over a snapshot, so removing finished requests from pendingRequests inside the
		// loop is safe. Requests with a null www are left pending.
		Request[] lastSongValidationRequests = pendingRequests.ToArray();
		for (int requestIndex = 0; requestIndex < lastSongValidationRequests.Length; requestIndex++)
		{
			var lastSongRequest = lastSongValidationRequests[requestIndex];
			if (lastSongRequest.www != null)
			{
				// Each pass subtracts one frame's deltaTime from the request's timeout.
				lastSongRequest.Timeout -= Time.deltaTime;

				string failReason = "UNKNOWN_ERROR";

				// When several conditions hold, the timeout message is chosen over the cancel
				// message, and the cancel message over the WWW error.
				if (lastSongRequest.www.error != null || lastSongRequest.Timeout <= 0 || skipDownloads)
				{
					if (lastSongRequest.Timeout <= 0)
						failReason = "User Request Timed out";
					else if (skipDownloads)
						failReason = "User Canceled";
					else
						failReason = "User Request Failed: " + lastSongRequest.www.error;

					lastSongRequest.handle.status = RequestHandle.Status.Failed;
					lastSongRequest.handle.error = failReason;
					
					// Any failed request, not only the sync one, falls back to reparsing the
					// stored response.
					pendingRequests.Remove(lastSongRequest);
					lastSongRequest.www.Dispose();
					lastSongRequest.www = null;
					
					ReportSyncResult();
				}
				else if (lastSongRequest.www.isDone)
				{
					bool failed = false;
					
					int bytesLength = lastSongRequest.www.bytes.Length;
					string incomingXmlString = String.Format("{0} Bytes - ", bytesLength) + lastSongRequest.www.text;

					int size = 2048;
					int length = incomingXmlString.Length;
					for (int currPos = 0; currPos < length; currPos += size)
					{
						if (currPos + size > length)
						{
							size = length - currPos;
						}
						
						yield return null;
					}

					try
					{
						// Songs in the response are added to the list during parsing. Exceptions,
						// including non-numeric Id or count text, are turned into a
						// SERVER_FORMAT_ERROR failure.
						var reader = new DbXmlReader(lastSongRequest.www.text);
						string songSyncError = ParseSyncResponse(reader, false);
						if (songSyncError != null)
						{
							failReason = songSyncError;
							failed = true;
						}
					}
					catch (Exception e)
					{
						failed = true;
						failReason = "SERVER_FORMAT_ERROR " + e.Message;
					}

					if (!failed)
					{
						lastSongRequest.handle.status = RequestHandle.Status.Succeeded;
						// Other requests are only marked as succeeded. For the sync request, a
						// response that leaves the song list empty falls back to the stored copy;
						// otherwise the raw XML replaces that copy, ranks are recalculated and
						// success is raised.
						if (lastSongRequest.handle == syncHandle)
						{
							if (songs.Count <= 0)
							{
								ReportSyncResult();
							}
							else
							{
								// cache the xml
								SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "SongList", lastSongRequest.www.text, true);
								CalcAndCacheSongPopularity();
								if (OnSyncSucceeded != null)
								{
									OnSyncSucceeded.Invoke();
								}
							}
						}
					}
					else
					{
						lastSongRequest.handle.status = RequestHandle.Status.Failed;
						lastSongRequest.handle.error = failReason;
						// A failed sync request falls back to the stored copy, while any other
						// failed request raises OnSyncFailed directly with its reason.
						if (lastSongRequest.handle == syncHandle)
						{
							ReportSyncResult();
						}
						else
						{
							if (OnSyncFailed != null)
							{
								OnSyncFailed.Invoke(failReason);
							}
                        }
					}
					
					pendingRequests.Remove(lastSongRequest);
					lastSongRequest.www.Dispose();
					lastSongRequest.www = null;
				}
			}
			
			// Yields a frame after each request, so a pass over N requests spans at least N
			// frames.
			yield return null;
		}
		
		validateSongsInProgress = false;
	}
	
	/// <summary>
	/// Walks a Result element. Inside Succeeded it handles Song, SongPlays, Receipts and WordFilter
	/// children, and each inner loop ends at its own closing tag. Returns null on success or, for a
	/// Failed element, the text of its last Error child.
	/// </summary>
	protected string ParseSyncResponse( DbXmlReader reader, bool useLocalDb = false )
	{
		string exception = null;

		while (reader.Read(false))
		{
			if (reader.tagName.Equals("Result")) 
			{
				if (reader.isOpeningTag)
				{
					while (reader.Read(false))
					{
						if (reader.tagName.Equals("Result") && !reader.isOpeningTag)
						{
							break;
						}
						else if (reader.tagName.Equals("Succeeded") && reader.isOpeningTag)
						{
							// step into "Succeeded"
							TimeStamp updatedAt = new TimeStamp(false);
							while (reader.Read(false))
							{
								if (reader.tagName.Equals("Succeeded") && !reader.isOpeningTag)
								{
									break;
								}
								else if (reader.tagName.Equals("Song") && reader.isOpeningTag)
								{
									var songRecord = DbSong.Table.UpdateRecord(reader, updatedAt);
									if (songRecord != null)
									{
										// Records are matched by FileName, so running the same
										// response through more than once, from the server and
										// then from the stored copy, adds each song only once.
										// Existing songs are not recreated.
										if (!songs.Exists(existing => existing.FileName.Equals(songRecord.FileName)))
										{
											var link = new DbRecordLink<DbSong>();
											link.Id = songRecord.Id;
											if (link.record != null) 
											{
												var obj = new GameObject(link.record.FileName);
		                                        // Parenting the song object under this manager means
		                                        // it is destroyed along with the manager.
		                                        obj.transform.parent = gameObject.transform;
		                                        var song = obj.AddComponent<Song>();
		                                        song = obj.GetComponent<Song>();
		                                        song.Init(link);
		                                        song.ValidateSongContent();
		                                        songs.Add(song);
		                                        
											}
										}
									}
								} 
								else if (reader.tagName.Equals("SongPlays") && reader.isOpeningTag)
								{
									bool hasId = false;
									int songId = -1;
									int lifetime = 0;
									int recent = 0;
									
									while (reader.Read(false))
									{
										if (reader.tagName.Equals("SongPlays") && !reader.isOpeningTag)
										{	
											// Written only when an Id was read. The local play
											// counter for that song is reset to 0 and the global
											// lifetime and recent counts are stored. Negative
											// counts were already clamped, so "-3" is stored as 0.
											if (hasId && songId > -1)
											{
												SubSystem<DataStoreMgr>.Instance.SetInt(
													DataStoreType.Machine, 
													"Local_Plays_Since_Last_Sync_" + songId, 
													0,
													true
												);
												
												SubSystem<DataStoreMgr>.Instance.SetInt(
													DataStoreType.Machine, 
													"Lifetime_Global_Plays_" + songId, 
													lifetime,
													false
												);
												
												SubSystem<DataStoreMgr>.Instance.SetInt(
													DataStoreType.Machine,
													"Recent_Global_Plays_" + songId, 
													recent,
													false
												);
											}
											
											break;
										}
										else if (reader.tagName.Equals("Id") && reader.isOpeningTag)
										{
											hasId = true;
											songId = Convert.ToInt32(reader.content);
										}
										else if (reader.tagName.Equals("Lifetime") && reader.isOpeningTag)
										{
											lifetime = Mathf.Max(0, Convert.ToInt32(reader.content));
										}
										else if (reader.tagName.Equals("Recent") && reader.isOpeningTag)
										{
											recent = Mathf.Max(0, Convert.ToInt32(reader.content));
										}
									}
								}
								else if (reader.tagName.Equals("Receipts"))
								{
									while (reader.Read(false))
									{
										if (reader.tagName.Equals("Receipts") && !reader.isOpeningTag)
										{
											break;
										}
										else if (reader.tagName.Equals("Song") && reader.isOpeningTag)
										{
											// read single sucess
											bool hasId = false;
											bool hasReceipt = false;
											int songId = -1;
											string receiptCode = "invalid";
											
											while (reader.Read(false))
											{
												if (reader.tagName.Equals("Song") && !reader.isOpeningTag)
												{
													break;
												}
												else if (reader.tagName.Equals("Id") && reader.isOpeningTag)
												{
													hasId = true;
													songId = Convert.ToInt32(reader.content);
												}
												else if (reader.tagName.Equals("ReceiptCode") && reader.isOpeningTag)
												{
													hasReceipt = true;
													receiptCode = reader.content;
												}
											}
											
											// A receipt entry that lacks either its Id or its
											// ReceiptCode is ignored.
											if (hasId && hasReceipt)
											{
												SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.User, "SongReceipt_" + songId, receiptCode, true);
											}
											
										}
                                    }
								}
                                else if (reader.tagName.Equals("WordFilter"))
                                {
                                    // The word filter table is updated with the same timestamp;
                                    // the returned record is not used here.
                                    var word = DbWordFilter.Table.UpdateRecord(reader, updatedAt);
                                }
							}
						}
						else if (reader.tagName.Equals("Failed") && reader.isOpeningTag)
						{
							while (reader.Read(false))
							{
								if (reader.tagName.Equals("Failed") && !reader.isOpeningTag)
								{
									break;
								}
								else if (reader.tagName.Equals("Error") && reader.isOpeningTag)
								{
									// When a Failed element holds several Error children, the last
									// one wins.
									exception = new string(reader.content.ToCharArray());
								}
							}
						}
					}
				}
			}
		}
		
		return exception;
	}

	protected override LibraryMgr GetInstance()
	{
		return this;
	}
	
	/// <summary>
	/// Reparses the stored copy of the last sync response through ParseSyncResponse, which adds any
	/// songs not already loaded. A parse error or exception raises OnSyncFailed; otherwise ranks
	/// are recalculated and OnSyncSucceeded is raised.
	/// </summary>
	protected void ReportSyncResult()
	{
		string failReason = "UNKNOWN_ERROR";

		// let's try to read from the cache first, if parse succeeds then we'll go with it
		bool failed = false;
		var cachedXml = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "SongList", string.Empty, true);
		try
		{
			var reader = new DbXmlReader(cachedXml);
			string songSyncError = ParseSyncResponse(reader, true);
			if (songSyncError != null)
			{
				failReason	= songSyncError;
				failed		= true;
			}
		}
		catch (Exception e)
		{
			failed = true;
			failReason = "OFFLINE_FORMAT_ERROR " + e.Message;
		}
		
		if (failed)
		{
			if (OnSyncFailed != null)
			{
				OnSyncFailed(failReason);
			}
		}
		else
		{
			CalcAndCacheSongPopularity();
			if (OnSyncSucceeded != null)
			{
				OnSyncSucceeded();
			}
		}
	}

    public void ResetAllLocalScores()
    {
        foreach (Song song in songs)
        {
            song.ResetLocalHighScores();
        }
    }

    public bool MatureContentAllowed
    {
        // Each getter re-reads the stored int, and any value other than 1 reads as false; each
        // setter writes 1 or 0 back to Prefs.
        get { return GetMatureContentAllowed(); }
        set { SetMatureContentAllowed(value); }
    }
    
    public bool InternationalContentAllowed
    {
        get { return GetInternationalContentAllowed(); }
        set { SetInternationalContentAllowed(value); }
    }

	public bool EnableAllSongs
	{
		get { return GetEnableAllSongs(); }
		set { SetEnableAllSongs(value); }
	}

	public void DefaultEnableAllSongs()
	{
		// Goes through the property setter, so it also clears IsDisabled on every visible song.
		EnableAllSongs = true;
	}

	bool GetEnableAllSongs()
	{
		// Defaults to enabled when nothing is stored.
		_enableAllSongs = (SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.Prefs, "EnableAllSongs", 1, true) == 1);
		return _enableAllSongs;
	}
	
	void SetEnableAllSongs(bool value)
	{
		_enableAllSongs = value;
		
		// Turning the setting on clears IsDisabled on every visible song. Turning it off leaves
		// each song's flag as it is and only stores the preference.
		if (_enableAllSongs == true)
		{
			foreach (var song in SubSystem<LibraryMgr>.Instance.VisibleSongs)
			{
				song.IsDisabled = false;
			}
		}
		
		SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.Prefs, "EnableAllSongs", _enableAllSongs ? 1 : 0, true);
	}

    public void DefaultMatureContentAllowed()
    {
        MatureContentAllowed = true;
    }

	bool GetMatureContentAllowed()
	{
        // Defaults to allowed when nothing is stored.
        mMatureContentAllowed =
            SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.Prefs, "MatureContentAllowed", 1, true) == 1 ? true : false;

		return mMatureContentAllowed;
	}

	void SetMatureContentAllowed(bool value)
	{
		mMatureContentAllowed = value;
		SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.Prefs, "MatureContentAllowed", mMatureContentAllowed ? 1 : 0, true);
	}
    
    public void DefaultInternationalContentAllowed()
    {
        InternationalContentAllowed = false;
    }

    bool GetInternationalContentAllowed()
    {
        // Defaults to not allowed when nothing is stored.
        _internationalContentAllowed =
            SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.Prefs, "InternationalContentAllowed", 0, true) == 1 ? true : false;

        return _internationalContentAllowed;
    }
    
    void SetInternationalContentAllowed(bool value)
    {
		_internationalContentAllowed = value;
        SubSystem<DataStoreMgr>.Instance.SetInt(
			DataStoreType.Prefs,
			"InternationalContentAllowed", 
			_internationalContentAllowed ? 1 : 0,
			true
		);
    }

    /// <summary>
    /// Restores mature content on, international content off and all songs enabled, which also
    /// re-enables every visible song.
    /// </summary>
    public void DefaultSongManager()
    {
        DefaultMatureContentAllowed();
        DefaultInternationalContentAllowed();
        DefaultEnableAllSongs();
    }
}
