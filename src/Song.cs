/*
 * Wraps one song record from the database as a scene component. It exposes the record's fields
 * through lazily cached properties and builds one Chart child per difficulty. It also manages the
 * song's versioned header and source asset-bundle packs under persistentDataPath: it finds the
 * newest usable version, downloads a missing one, and deletes stale or broken ones. Cover
 * textures, preview clips and full audio clips are loaded from those bundles by coroutines. Static
 * flags make cover loads across all songs run one at a time, and per-song reference counters keep
 * a bundle open while any coroutine is still reading from it. Validation must run before bundle
 * loading, because the loaders open the file at the cached version number that validation stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;

using CielaSpike;

public partial class Song : EnhancedMonoBehavior
{
    //----------------------------------------------------------------------------------------------------------------------------------------
    // *** RETURN VALUE OPTIMIZATION ***
    private Color32? _cachedThemeColor;
    /// <summary>
    /// Nullable caches where null means the value has not yet been read from the record; once
    /// filled, they keep their value until ResetRecordValueCache clears them.
    /// </summary>
    private uint? _cachedRecordSortKey;
    private int? _cachedRecordId;
    
    //----------------------------------------------------------------------------------------------------------------------------------------
    public class CacheSongSourceWebRequest : WebRequest
    {
        // ======================================================================================================================
        // WEB REQUEST -----------------------------------------------------------------------------------------------------------
        public enum CacheSongSourceFailedReason
        {
            /// <summary>
            /// Aborted starts the numbering at 1, so the implicit members run from 1 to 9; Unknown
            /// is pinned to 12 and the account and purchase codes continue from 13 to 16.
            /// </summary>
            Aborted = 1,
            NoConnection,
            NoServer,
            ServerClosed,
            ServerDatabase,
            ServerFormat,
            InvalidParameters,
            SessionInvalid,
            ClientUpdateRequired,
            
            Unknown = 12,
            AccountRequired = 13,
            SubscriptionRequired,
            SubscriptionExpired,
            PurchaseRequired,
        }
        
        // ======================================================================================================================
        // INITIALIZATION --------------------------------------------------------------------------------------------------------
        protected Song song;
        /// <summary>
        /// Song's constructor calls Init with itself, so the song field refers to the Song that
        /// owns this request.
        /// </summary>
        public CacheSongSourceWebRequest() : base() {}
        public override void Init(EnhancedMonoBehavior behavior)
        {
            base.Init(behavior);
            song = behavior as Song;
        }
        
        /// <summary>
        /// Adds string keys for the four account and purchase codes on top of whatever the base
        /// class registers, so server replies carrying those codes can be reported.
        /// </summary>
        protected override void SetupErrors()
        {
            base.SetupErrors();
            
            RegisterError((int) CacheSongSourceFailedReason.AccountRequired, "ACCOUNT_REQUIRED");
            RegisterError((int) CacheSongSourceFailedReason.SubscriptionRequired, "SUBSCRIPTION_REQUIRED");
            RegisterError((int) CacheSongSourceFailedReason.SubscriptionExpired, "SUBSCRIPTION_EXPIRED");
            RegisterError((int) CacheSongSourceFailedReason.PurchaseRequired, "PURCHASE_REQUIRED");
        }
        
        // ======================================================================================================================
        // MISC METHODS ----------------------------------------------------------------------------------------------------------
        public void Execute()
        {    
            // Builds the download URL from the cache_song_source action. For user 42 with an empty
            // LoginAuth, no receipt and file name abc, the query part becomes
            // &user_id=42&auth=invalid&song=abc. The receipt_code parameter is included only when
            // a receipt is stored.
            string webRequest =
                SubSystem<ConnectionMgr>.Instance.UrlRequestAction("cache_song_source") +
                "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
                "&auth=" + (SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid") +
                (song.ReceiptCode.Length > 0 ? "&receipt_code=" + song.ReceiptCode : string.Empty) +
                "&song=" + song.FileName;

            Start(webRequest, null);
        }

        /// <summary>
        /// Coroutine run for each request. With no network it fails with NoConnection. Otherwise it
        /// polls the download every 0.1 s, copying its progress into Progress, until the download
        /// completes, reports an error, or the abort flag is seen. A body containing the bundle
        /// marker is written as the source pack for SourceVersion; any other body is parsed as an
        /// XML result.
        /// </summary>
        protected override IEnumerator DoUpdate(string webRequestUrl, string traceData = null)
        {
            int wr_failureCode;
            WWW wr_webRequest;
            
            // skip webrequest if we are working in offline mode
            if (SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
            {
                wr_webRequest = new WWW(webRequestUrl);
                
                // main loop
                while (!wr_webRequest.isDone && wr_webRequest.error == null)
                {
                    // yield until we can check again
                    yield return new WaitForSeconds(0.1f);
                    
                    // if we were flagged to abort, clean things up then exit
                    if (wasAbortFlagSet)
                    {
                        wr_webRequest.Dispose();
                        wr_webRequest = null;
                        break;
                    }
                    
                    // update the progress value
                    this.Progress = wr_webRequest.progress;
                }
                
                // The abort case is handled first because the request was disposed and nulled
                // above, so reading its error would fail.
                if (!wasAbortFlagSet)
                {
                    // if the web request finished OK
                    if (wr_webRequest.error == null)
                    {
                        // Starts as Unknown so that every branch that does not explicitly succeed
                        // ends up reported as Unknown, for example a bundle that was written but
                        // then failed validation.
                        wr_failureCode = (int) CacheSongSourceFailedReason.Unknown;
                        try
                        {
                            string wr_webData = wr_webRequest.text;
                            
                            // if the webdata contains a unity web bundle
                            if (wr_webData.Contains("UnityWeb"))
                            {
                                bool bRawDataWriteError = false;
                                
                                // save web data contents directly to a file
                                try
                                {
                                    // FileMode.Create overwrites any existing pack with the same
                                    // version number.
                                    var bw = new FileStream(song.GetSongSourceFile(song.SourceVersion), FileMode.Create);
                                    bw.Write(wr_webRequest.bytes, 0, (int) wr_webRequest.bytes.Length);
                                    bw.Close();
                                    
                                    // Re-validating reads back the file just written: a
                                    // zero-length write deletes every source version up to
                                    // SourceVersion and leaves bRawDataWriteError set.
                                    if (song.ValidateSongSource())
                                    {
                                        // SourceVersion is unsigned, so without this guard 0 - 1
                                        // would wrap to uint.MaxValue. On success with
                                        // SourceVersion 3, this deletes versions 0, 1 and 2.
                                        if (song.SourceVersion > 0)
                                        {
                                            song.RemoveCachedSourceContentOfVersion(song.SourceVersion - 1);
                                        }
                                    }
                                    else
                                    {
                                        bRawDataWriteError = true;
                                    }
                                }
                                catch
                                {
                                    // Exceptions from the file write or the validation land here
                                    // instead of in the outer catch, so they are reported as
                                    // Unknown rather than ServerFormat.
                                    bRawDataWriteError = true;
                                }
                                
                                if (!bRawDataWriteError)
                                {
                                    wr_failureCode = WebRequest.Succeeded;
                                }
                            }
                            else
                            {
                                // read the result into a new xdoc
                                var xdoc = new DbXmlReader(wr_webRequest.text);
                                
                                // Non-bundle replies are read as an XML document, and the code
                                // returned by PostResultProcessing decides between success and a
                                // specific error.
                                wr_failureCode = PostResultProcessing(xdoc);
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception from reading the text, parsing the XML or
                            // post-processing is reported as a format error.
                            wr_failureCode = (int) CacheSongSourceFailedReason.ServerFormat;
                        }
                        
                        if (wr_failureCode == WebRequest.Succeeded)
                        {
                            SucceedTask(traceData != null);
                        }
                        else
                        {
                            ErrorTask(wr_failureCode, traceData != null);
                        }
                    }
                    else
                    {
                        // Every transport-level error from the download is reported as NoServer,
                        // whatever its cause.
                        ErrorTask((int) CacheSongSourceFailedReason.NoServer, traceData != null);
                    }
                }
                else
                {
                    // the abort flag was set
                    ErrorTask((int) CacheSongSourceFailedReason.Aborted, traceData != null);
                }
            }
            else
            {
                ErrorTask((int) CacheSongSourceFailedReason.NoConnection, traceData != null);
            }
            
            // Reached on every path, including offline and aborted runs, so the request is always
            // marked as no longer in flight when the coroutine ends.
            httpRequest = false;
        }
        
        /// <summary>
        /// Returns Succeeded without reading webResult.
        /// </summary>
        protected override int ParseResponse(DbXmlReader webResult)
        {
            return WebRequest.Succeeded;
        }
    }
    
    // ==========================================================================================================================
    // DELEGATES AND TYPES ------------------------------------------------------------------------------------------------------
    public delegate void CacheHeaderDataFinished(Song s, bool succeeded);
    /// <summary>
    /// Completion callbacks for the two cache coroutines receive the song and a success flag; the
    /// preload and play-start events receive a single bool.
    /// </summary>
    public delegate void CacheSourceDataFinished(Song s, bool succeeded);
    public delegate void PlayMusicSourceStartedEvent(bool b);
    public delegate void PreLoadEventResult(bool b);

    /// <summary>
    /// IsAccessible grants Tutorial and Free songs without checks, accepts a matching receipt for
    /// any type, and uses the subscription state for the two subscription types; ContentType2
    /// reports Free when no record is linked.
    /// </summary>
    public enum ContentType
    {
        Free = 0,
        Premium = 1,
        SubscriptionExclusive = 2,
        SubscriptionEarlyAccessFree = 3,
        SubscriptionEarlyAccessPremium = 4,
        Tutorial = 5,
        Unknown = -1,
    }

    /// <summary>
    /// GetChart maps only the first four values; Custom and Unknown yield null.
    /// </summary>
    public enum Difficulty
    {
        Easy = 0,
        Hard = 1,
        Master = 2,
        Wild = 3,
        Custom = 4,
        Unknown = 5,
    }

    /// <summary>
    /// One bit per difficulty; CustomFlag is int.MinValue, the sign bit (0x80000000), so it cannot
    /// clash with the low bits.
    /// </summary>
    [Flags]
    public enum DifficultyFlags
    {
        EasyFlag = 1,
        HardFlag = 2,
        MasterFlag = 4,
        WildFlag = 8,
        CustomFlag = int.MinValue,
    }

    public enum SortMethod
    {
        BPM = 0,
        Title = 1,
        Artist = 2,
        Genre = 3,
        Date = 4,
        Difficulty = 5,
        Popularity = 6,
    }

    /// <summary>
    /// Unlock_n is the bit 1 &lt;&lt; (n - 1), so Unlock_5 is 16; Unlock_32 uses int.MinValue
    /// because bit 31 is the sign bit of the int backing type.
    /// </summary>
    public enum UnlocksKeys
    {
        Unlock_1 = 1,
        Unlock_2 = 2,
        Unlock_3 = 4,
        Unlock_4 = 8,
        Unlock_5 = 16,
        Unlock_6 = 32,
        Unlock_7 = 64,
        Unlock_8 = 128,
        Unlock_9 = 256,
        Unlock_10 = 512,
        Unlock_11 = 1024,
        Unlock_12 = 2048,
        Unlock_13 = 4096,
        Unlock_14 = 8192,
        Unlock_15 = 16384,
        Unlock_16 = 32768,
        Unlock_17 = 65536,
        Unlock_18 = 131072,
        Unlock_19 = 262144,
        Unlock_20 = 524288,
        Unlock_21 = 1048576,
        Unlock_22 = 2097152,
        Unlock_23 = 4194304,
        Unlock_24 = 8388608,
        Unlock_25 = 16777216,
        Unlock_26 = 33554432,
        Unlock_27 = 67108864,
        Unlock_28 = 134217728,
        Unlock_29 = 268435456,
        Unlock_30 = 536870912,
        Unlock_31 = 1073741824,
        Unlock_32 = int.MinValue,
    }
    
    // ==========================================================================================================================
    // COVER LOADING ------------------------------------------------------------------------------------------------------------
    protected static Song cachedSongCoverLoader = null;
    /// <summary>
    /// Shared by all songs: while isCachedLoadCoverExecuting is true, DoLoadCover in any other song
    /// waits unless that song holds the priority flag.
    /// </summary>
    protected static bool  isCachedLoadCoverExecuting = false;
    /// <summary>
    /// Asset name looked up in the header bundle for the cover Texture2D.
    /// </summary>
    protected static string cachedCoverLoaderRequest = "cover";
    protected static string fixUnityFileHeaderStandAlone = "file://";
    /// <summary>
    /// The Windows value is the standalone prefix repeated, giving a doubled file scheme; both
    /// loaders pick it on the Windows editor and player.
    /// </summary>
    protected static string fixUnityFileHeaderEditor = "file://" + fixUnityFileHeaderStandAlone;
    /// <summary>
    /// DoLoadHeaderBundle accepts a header only if its first 128 bytes, read as ASCII, contain both
    /// of these strings.
    /// </summary>
    protected static string unityWebString = "3.x.x";
    protected static string unityWebString2 = "UnityWeb";

    /// <summary>
    /// The constructor adds each new Song here and the finalizer removes it.
    /// </summary>
    protected static List<Song> allSongs = new List<Song>();
    protected static uint songCounter = 0;
    public delegate void LoadCoverEventSucceeded(Song s);
    public LoadCoverEventSucceeded OnLoadCoverSucceeded;
    public enum LoadCoverFailedReason
    {
        InvalidImage,
        InvalidPack,
    }
    public delegate void LoadCoverEventFailed(Song s, LoadCoverFailedReason reason);
    public LoadCoverEventFailed OnLoadCoverFailed;
    /// <summary>
    /// Lets DoLoadCover skip both of its waiting loops; the flag is cleared once the load actually
    /// starts, so it lasts for one load only.
    /// </summary>
    private bool _isSongCoverLoadPriority;
    
    /// <summary>
    /// Set after a load that ends with a texture; UnloadCover refuses to drop the cover while this
    /// is true, and ReleaseCover clears it.
    /// </summary>
    protected bool coverLoaded;
    protected bool coverLoading;
    protected bool previewLoading;
    protected bool sourceLoading;
    /// <summary>
    /// Checked by DoLoadCover after each await, and reset when every cover load ends.
    /// </summary>
    protected bool coverAbortRequested;
    protected bool previewPlaying;
    protected bool musicSourcePlaying;

    public PreLoadEventResult OnPreLoadFinished;
    public PlayMusicSourceStartedEvent OnPlayMusicSourceStarted;
    /// <summary>
    /// Cancels the preview load in DoLoadSource; StopMusicPreview sets it and DoLoadSource clears
    /// it when it finishes.
    /// </summary>
    private bool _requestCancel;
    /// <summary>
    /// Cancels clip assignment and playback in DoPreLoadSource and DoPlayMusicSource;
    /// StopMusicSource sets it only while a source load is running.
    /// </summary>
    private bool _cachedSongRequestCancelledDuringLoad;

    public CacheSourceDataFinished OnCacheSourceDataFinished;
    private bool _abortCacheSourceData;
    /// <summary>
    /// Keeps DoCacheSourceData polling; the request's success and failure handlers clear it.
    /// </summary>
    protected bool cacheSourceRunning;
    public CacheHeaderDataFinished OnCacheHeaderDataFinished;
    private bool _abortCacheHeaderData;

    private string _cachedFileName;
    private string _cachedTitle;
    private string _cachedSubTitle;
    private string _cachedArtistName;
    private float? _cachedBpm;
    private float? _cachedMinBpm;
    private float? _cachedMaxBpm;
    private uint _numberRankingByPopularity;
    private Song.ContentType? _cachedContentType = null;

    protected Chart easyChart;
    protected Chart hardChart;
    protected Chart masterChart;
    protected Chart wildChart;
    protected Material coverMaterial;
    protected Texture2D _cachedSongCover;
    protected AudioClip previewClip;
    protected AudioClip sourceClip;

    /// <summary>
    /// Header bundle, shared by cover and preview loading, and unloaded when _numOfCoverFactors
    /// falls back to zero.
    /// </summary>
    private AssetBundle _cachedSongBundle;
    private uint _numOfCoverFactors;
    /// <summary>
    /// Set while DoLoadHeaderBundle has a file load in progress, so a second caller waits instead
    /// of opening the same bundle twice.
    /// </summary>
    private bool _cachedLoadHeaderBundleExecuting;
    /// <summary>
    /// Source bundle for the full track, counted by _numOfSourceFactors and guarded by
    /// _cachedLoadSourceBundleExecuting in the same way.
    /// </summary>
    private AssetBundle _cachedSourceBundle;
    private uint _numOfSourceFactors;
    private bool _cachedLoadSourceBundleExecuting;

    /// <summary>
    /// The retrieve-failed flags record that validation found an empty file and deleted it; the
    /// other flags mirror the most recent validation result.
    /// </summary>
    private bool _headerRetrieveFailed;
    private bool _sourceRetrieveFailed;
    private bool _usesCachedHeader;
    private bool _usesCachedSource;
    private bool _needsCacheHeader;
    private bool _needsCacheSource;
    private bool _headerValidated;
    private bool _sourceValidated;
    private float _cacheSourceDataProgress;
    private float _cacheHeaderDataProgress;

    /// <summary>
    /// One request object per song; the constructor binds it to this Song.
    /// </summary>
    public CacheSongSourceWebRequest CacheSongSourceRequest = new CacheSongSourceWebRequest();
    protected DbRecordLink<DbSong> songLink = new DbRecordLink<DbSong>();
    /// <summary>
    /// History entries whose play counts are summed, capped at 30 entries, when no recent global
    /// count is stored.
    /// </summary>
    private List<DailyPlayCount> playsHistory = new List<DailyPlayCount>();

    //----------------------------------------------------------------------------------------------------------------------------
    const int MAX_NATIVE_SONG_COVER_SIZE_REQUEST = 100;
    /// <summary>
    /// Upper bound on the number of playsHistory entries summed by
    /// GetTotalNumberOfGlobalPlaysFromLeastResults.
    /// </summary>
    const int MAX_LEAST_GLOBAL_PLAY_SONG_NUM = 30;

    public Song()
    {
        // Registers the song in the static list; the finalizer removes it again.
        allSongs.Add(this);
        
        // Binds the download request to this song so that Execute can read FileName, ReceiptCode
        // and SourceVersion.
        CacheSongSourceRequest.Init(this);
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    ~Song()
    {
        allSongs.Remove(this);
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void ResetRecordValueCache()
    {
        // Clears the cached record values so the next property read fetches them from the record
        // again; _cachedThemeColor is not cleared here.
        _cachedRecordId = null;
        
        this._cachedFileName = null;
        this._cachedTitle = null;
        this._cachedArtistName = null;
        
        this._cachedBpm = null;
        
        this._cachedMaxBpm = null;
        this._cachedMinBpm = null;
        
        _cachedRecordSortKey = null;
        
        _cachedSubTitle = null;
        
        _cachedContentType = null;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void Init(DbRecordLink<DbSong> dbLinkSong)
    {
        // save link to stringtable data
        songLink.Id = dbLinkSong.Id;
        
        // if the basic Song object is valid...
        if (songLink.record != null)
        {
            // Runs only when the link resolves to a record. It creates four child GameObjects
            // named Easy, Hard, Master and Wild, each holding a Chart bound to the matching chart
            // data of the record.
            GameObject gameobj;
            
            gameobj = new GameObject();
            gameobj.transform.parent = this.gameObject.transform;
            gameobj.name = "Easy";
            easyChart = gameobj.AddComponent<Chart>();
            easyChart.Init(this, songLink.record.EasyChart);
            
            gameobj = new GameObject();
            gameobj.name = "Hard";
            gameobj.transform.parent = this.gameObject.transform;
            hardChart = gameobj.AddComponent<Chart>();
            hardChart.Init(this, songLink.record.HardChart);
            
            gameobj = new GameObject();
            gameobj.name = "Master";
            gameobj.transform.parent = this.gameObject.transform;
            masterChart = gameobj.AddComponent<Chart>();
            masterChart.Init(this, songLink.record.MasterChart);
            
            gameobj = new GameObject();
            gameobj.name = "Wild";
            gameobj.transform.parent = this.gameObject.transform;
            wildChart = gameobj.AddComponent<Chart>();
            // The Wild chart is built from the record's BossChart field.
            wildChart.Init(this, songLink.record.BossChart);
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public Chart EasyChart
    {
        get { return this.easyChart; }
    }
    
    public Chart HardChart
    {
        get { return this.hardChart; }
    }
    
    public Chart MasterChart
    {
        get { return this.masterChart; }
    }
    
    public Chart WildChart
    {
        get { return this.wildChart; }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public Chart GetChart(Song.Difficulty difficulty)
    {
             // Maps a difficulty to its chart; the result is null until Init has built the charts.
             if (difficulty == Song.Difficulty.Easy)   return EasyChart;
        else if (difficulty == Song.Difficulty.Hard)   return HardChart;
        else if (difficulty == Song.Difficulty.Master) return MasterChart;
        else if (difficulty == Song.Difficulty.Wild)   return WildChart;
        else                                           return null;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    private bool _recentlyAdded;
    public bool RecentlyAdded
    {
        get { return this._recentlyAdded; }
        set { this._recentlyAdded = value; }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsFavorite
    {
        // Stored per user under Favorite_ plus FileName, with 1 meaning favorite; songs without a
        // record all share the UnknownFileName key.
        get
        {
            return
                1 == SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "Favorite_" + this.FileName, 0, true);
        }

        set
        {
            SubSystem<DataStoreMgr>.Instance.SetInt(
                DataStoreType.User, "Favorite_" + this.FileName, value ? 1 : 0, true
            );
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool HasBeenPlayed
    {
        // Read-only here: true only when the user store holds 1 under Played_ plus FileName.
        get
        {
            return
                1 == SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "Played_" + this.FileName, 0, true);
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsAccessible
    {
        get
        {
            // Checks run in order. For example, a Premium song passes only through a matching
            // receipt, while a SubscriptionExclusive song without a receipt depends on
            // IsSubscriptionValid. Unknown and SubscriptionEarlyAccessPremium without a receipt
            // return false.
            if (this.ContentType2 == Song.ContentType.Tutorial ||
                this.ContentType2 == Song.ContentType.Free)
            {
                return true;
            }
            else if (this.DoValidationOfSongReceipt())
            {
                return true;
            }
            else if (
                this.ContentType2 == Song.ContentType.SubscriptionEarlyAccessFree ||
                this.ContentType2 == Song.ContentType.SubscriptionExclusive)
            {
                return SubSystem<UserAccountMgr>.Instance.IsSubscriptionValid;
            }
            else
            {
                return false;
            }
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public Color32 ThemeColor
    {
        get
        {
            // Cached from the record's CoverLoadingColor; the white fallback is not cached, so a
            // record linked later is still picked up.
            if (_cachedThemeColor != null)
            {
                return _cachedThemeColor.Value;
            }
            else if (HasRecord)
            {
                _cachedThemeColor = songLink.record.CoverLoadingColor; 
                return _cachedThemeColor.Value;
            }
            else
            {
                return (Color32) Color.white;
            }
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public uint RecordSortKey
    {
        get
        {
            if (_cachedRecordSortKey != null)
            {
                return _cachedRecordSortKey.Value;
            }
            else if (HasRecord)
            {
                // The sort key is taken from the record's Cost field.
                _cachedRecordSortKey = songLink.record.Cost; 
                return _cachedRecordSortKey.Value;
            }
            else
            {
                return 0;
            }
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public int RecordId
    {
        // Returns -1 without a record, and the play-count keys built from RecordId then all end in
        // -1.
        get
        {
            if (_cachedRecordId != null)
            {
                return _cachedRecordId.Value;
            }
            else if (HasRecord)
            {
                _cachedRecordId = songLink.record.Id;
                return _cachedRecordId.Value;
            }
            else
            {
                return -1;
            }
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public void SetHighPriorityCoverLoad()
    {
        // Takes effect only when there is no cover and no load running; a running load has already
        // cleared the flag when it started.
        if (!HasCover) {
            if (!IsCoverLoading) {
                _isSongCoverLoadPriority = this != null;
            }
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public void SetLoadCoverPrority(bool highPriority)
    {
        // Priority is granted only when no cover is cached. LoadCover calls this, so
        // LoadCover(false) clears a priority set earlier by SetHighPriorityCoverLoad.
        if (!HasCover) {
            if (highPriority) {
                _isSongCoverLoadPriority = true;
            } else {
                _isSongCoverLoadPriority = false;
            }
        } else {
            _isSongCoverLoadPriority = false;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void LoadCover(bool highPriority = false)
    {
        this.SetLoadCoverPrority(highPriority);
        
        // Starts a load only when none is running. With a cached cover it fires the success
        // callback immediately; while a load is running it does nothing, and that load fires the
        // callbacks itself.
        if (!HasCover && !IsCoverLoading) {
            StartCoroutine(DoLoadCover());
        } else if (HasCover && OnLoadCoverSucceeded != null) {
            OnLoadCoverSucceeded.Invoke(this);
        }
    }

    /// <summary>
    /// Reference counters: each coroutine that reads from a bundle retains before loading and
    /// releases afterwards, so the bundle stays open while any reader is still active.
    /// </summary>
    protected void RetainCoverFactor()
    {
        _numOfCoverFactors++;
    }

    protected void RetainSourceFactor() 
    {
        _numOfSourceFactors++;
    }

    protected void ReleaseCoverFactor()
    {

        // The zero guard stops an unmatched release from wrapping the unsigned counter to
        // uint.MaxValue.
        if (_numOfCoverFactors == 0)
        {
            return;
        }

        _numOfCoverFactors--;

        if (_numOfCoverFactors == 0)
        {
            // At zero the bundle is unloaded with Unload(false), which frees the bundle but leaves
            // already loaded assets, such as the cover texture, alive.
            UnloadCoverBundle();
        }
    }

    protected void UnloadCoverBundle()
    {
        if (_cachedSongBundle != null)
        {
            // Can be called directly, but it has no effect while any reader still holds a cover
            // reference.
            if (_numOfCoverFactors == 0)
            {
                _cachedSongBundle.Unload(false);
                _cachedSongBundle = null;
            }
        }
    }

    protected void ReleaseSourceFactor() 
    {
        if (_numOfSourceFactors == 0) 
        {
            return;
        }

        _numOfSourceFactors--;

        // Mirrors ReleaseCoverFactor for the source bundle, doing the unload inline.
        if (_cachedSourceBundle != null && _numOfSourceFactors == 0)
        {
            _cachedSourceBundle.Unload(false);
            _cachedSourceBundle = null;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    protected IEnumerator DoLoadCover()
    {
        // wait for other cover loads unless this one has priority
        while (Song.isCachedLoadCoverExecuting && !_isSongCoverLoadPriority)
        {
            // First wait: holds back while another song's cover load runs, unless this song has
            // priority. The 1 ms wait resumes in practice on the next frame.
            yield return new WaitForSeconds(0.001f);
        }

        // Second wait: also holds back while a different song is named as the shared cover loader,
        // again unless this song has priority.
        while (!_isSongCoverLoadPriority &&
               Song.cachedSongCoverLoader != null &&
               Song.cachedSongCoverLoader != this)
        {
            yield return new WaitForSeconds(0.001f);
        }

        // Claims the shared slot; it is released at the end of the coroutine on every path.
        Song.isCachedLoadCoverExecuting = true;
        Song.cachedSongCoverLoader = null;

        // Does no work when a texture is already cached or an abort was requested before the load
        // started.
        if (this._cachedSongCover == null && !this.coverAbortRequested)
        {
            coverLoading = true;
            _isSongCoverLoadPriority = false;
            // Retained before the asynchronous header load and released after the texture load, so
            // the header bundle cannot be unloaded mid-load.
            RetainCoverFactor();
            Task task;
            // Runs through the Thread Ninja extension with validation skipped, so the bundle is
            // opened at the CachedHeaderVersion stored by an earlier validation.
            yield return this.StartCoroutineAsync(DoLoadHeaderBundle(true), out task);

            if (!this.coverAbortRequested)
            {
                if (this._cachedSongBundle != null)
                {
                    AssetBundleRequest resourceRequest = this._cachedSongBundle.LoadAsync(cachedCoverLoaderRequest, typeof(Texture2D));
                    yield return resourceRequest;
                    if (!this.coverAbortRequested)
                    {
                        // A missing or wrongly typed asset yields null, which reports InvalidImage
                        // instead of building a material.
                        this._cachedSongCover = (Texture2D) resourceRequest.asset;
                        if (this._cachedSongCover != null)
                        {
                            // The material uses the library's cover shader, and the single-frame
                            // yields spread material creation and texture assignment over separate
                            // frames.
                            this.coverMaterial = new Material(
                                SubSystem<LibraryMgr>.Instance.coverShader
                            );
                            yield return null;
                            this.coverMaterial.mainTexture = this._cachedSongCover;
                            yield return null;
                            if (OnLoadCoverSucceeded != null)
                            {
                                OnLoadCoverSucceeded.Invoke(this);
                            }
                        }
                        else
                        {
                            if (OnLoadCoverFailed != null)
                            {
                                OnLoadCoverFailed.Invoke(this, LoadCoverFailedReason.InvalidImage);
                            }
                        }
                    }
                }
                else
                {
                    // No header bundle could be opened, so the pack itself is reported as invalid;
                    // aborted loads fire neither callback.
                    if (OnLoadCoverFailed != null)
                    {
                        OnLoadCoverFailed.Invoke(this, LoadCoverFailedReason.InvalidPack);
                    }
                }
            }

            this.ReleaseCoverFactor();
        }

        // Set whenever a texture exists, including one cached before this call, which is what
        // makes UnloadCover refuse to drop it.
        if (this._cachedSongCover != null)
        {
            this.coverLoaded = true;
        }

        this.coverLoading = false;

        // Consumes the abort request so that the next load starts clean.
        this.coverAbortRequested = false;

        // ensure reset of cache loader
        Song.isCachedLoadCoverExecuting = false;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsCoverLoading
    {
        get
        {
            return coverLoading;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool HasCover
    {
        get
        {
            // Checks the texture itself, so HasCover can be true while coverLoaded is false after
            // ReleaseCover.
            return this._cachedSongCover != null;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void ReleaseCover()
    {
        // Only clears the loaded flag; the texture and material stay in place until UnloadCover is
        // called, which now succeeds.
        this.coverLoaded = false;
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public void AbortCoverLoad()
    {
        if (IsCoverLoading)
        {
            // Takes effect at DoLoadCover's next abort check; the priority flag is dropped so the
            // song does not jump ahead of others again.
            this.coverAbortRequested = true;
            
            this._isSongCoverLoadPriority = false;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool UnloadCover() 
    {

        // Refuses while coverLoaded is set. Otherwise it flags any running load to abort and drops
        // the references to the texture and material.
        if (coverLoaded)
        {
            return false;
        }

        coverAbortRequested = IsCoverLoading;

        this._cachedSongCover = null;
        this.coverMaterial = null;
        
        return true;
    }

    public Material CoverMaterial
    {
        get
        {
            // Touch has an empty body, so these getters simply return the cached objects.
            Touch();
            return this.coverMaterial;
        }
    }

    public Texture2D CoverTexture
    {
        get
        {
            Touch();
            return this._cachedSongCover;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public float VisualOffset
    {
        get
        {
            // Keeps the offset entries whose Platform equals SCREEN_TYPE, prefers one whose Device
            // matches DEVICE_NAME, and otherwise takes one with an empty Device. For example, if
            // only a device-less entry with offset 0.02 matches the screen type, the result is
            // 0.02; with no match it is 0.
            if (HasRecord)
            {
                var matchingResults = songLink.record.VisualOffsets.FindAll(IsScreenUniqueScreenOffsetType);

                if (matchingResults.Count != 0)
                {
                    // first search for something with our device
                    var resultLink = matchingResults.Find(IsScreenUniqueScreenOffset);
                    // then something without a device
                    if (resultLink == null)
                    {
                        resultLink = matchingResults.Find(IsScreenUnspecifiedScreenOffset);
                    }

                    if (resultLink != null && resultLink.record != null)
                    {
                        return resultLink.record.Offset;
                    }
                }
            }

            return 0.0f;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string ReceiptCode
    {
        get
        {
            // Read per user under SongReceipt_ plus the link id; without a record the getter
            // returns an empty string.
            return
                HasRecord
                    ? SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.User, "SongReceipt_" + this.songLink.Id, string.Empty, true)
                    : string.Empty;
        }

        set
        {
            // Without a record the value is written under SongReceipt_-1, a key the getter does
            // not read.
            SubSystem<DataStoreMgr>.Instance.SetString(
                DataStoreType.User,
                "SongReceipt_" + (this.HasRecord ? this.songLink.Id : -1),
                value,
                true);
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool ValidateSongContent()
    {
        // validate header
        return (
            ValidateSongHeader() &&
            // validate source
            ValidateSongSource()
        );
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    protected bool ValidateSongHeader()
    {
        // check if header already available
        string filename = GetSongHeaderFile(HeaderVersion);
        // Looks for the pack at HeaderVersion and falls back to the newest older version on disk,
        // storing the version found in CachedHeaderVersion. For example, with HeaderVersion 3 and
        // only version 1 on disk, the search checks 2 and then 1, stores 1, sets _usesCachedHeader
        // and clears _needsCacheHeader.
        bool result = File.Exists(filename);

        if (!result)
        {
            // search for older versions
            if (HeaderVersion > 0)
            {
                // The counter is an int so that i >= 0 can end the loop; an unsigned counter would
                // wrap past zero and never stop.
                for (int i = (int)HeaderVersion - 1; i >= 0; i--)
                {
                    var traceBackFilename = GetSongHeaderFile((uint)i);

                    result = File.Exists(traceBackFilename);

                    if (result == true)
                    {
                        filename = traceBackFilename;
                        CachedHeaderVersion = (uint) i;
                        break;
                    }
                }
            }
        }
        else
        {
            CachedHeaderVersion = HeaderVersion;
        }

        if (result)
        {
            // A zero-length file counts as missing: every header version up to HeaderVersion is
            // deleted, which includes the empty file found, and the stored cached version is reset
            // to 0.
            long length = new System.IO.FileInfo(filename).Length;

            // file is empty! delete file
            if (length == 0)
            {
                result = false;
                _headerRetrieveFailed = true;
                RemoveCachedHeaderContentOfVersion(HeaderVersion);
                CachedHeaderVersion = 0;
            }
            else
            {
                _headerRetrieveFailed = false;
            }
        }

        _needsCacheHeader = !result;
        // True only when a usable file was found at a version older than the current
        // HeaderVersion.
        _usesCachedHeader = (result && HeaderVersion != CachedHeaderVersion);
        _headerValidated = result;

        return result;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    protected bool ValidateSongSource()
    {
        // check if source already available
        string filename = GetSongSourceFile(SourceVersion);
        // Mirrors ValidateSongHeader for source packs, storing the version found in
        // CachedSourceVersion.
        bool result = File.Exists(filename);

        if (!result)
        {
            // search for older versions
            if (SourceVersion > 0)
            {
                // A signed counter for the same reason as in the header search: an unsigned one
                // would wrap past zero.
                for (int i = (int)SourceVersion - 1; i >= 0; i--)
                {
                    var traceBackFilename = GetSongSourceFile((uint)i);

                    result = File.Exists(traceBackFilename);

                    if (result == true)
                    {
                        filename = traceBackFilename;
                        CachedSourceVersion = (uint) i;
                        break;
                    }
                }
            }
        }
        else
        {
            CachedSourceVersion = SourceVersion;
        }

        if (result)
        {
            long length = new System.IO.FileInfo(filename).Length;

            // file is empty! delete file
            if (length == 0)
            {
                result = false;
                _sourceRetrieveFailed = true;
                // Deletes every source version from 0 up to SourceVersion, which includes the
                // empty file found.
                RemoveCachedSourceContentOfVersion(SourceVersion);
                CachedSourceVersion = 0;
            }
            else
            {
                _sourceRetrieveFailed = false;
            }
        }

        _needsCacheSource = !result;
        _usesCachedSource = (result && SourceVersion != CachedSourceVersion);
        _sourceValidated = result;

        return result;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public IEnumerator DoLoadHeaderBundle(bool skipValidation = false)
    {
        // Started through StartCoroutineAsync, so it first switches to the Unity main thread. It
        // skips all work when the bundle is already open, waits for a concurrent load, and then
        // opens the pack at CachedHeaderVersion. A pack that fails the marker check is deleted and
        // the header is validated again.
        yield return Ninja.JumpToUnity;
        if (_cachedSongBundle == null)
        {
            if (skipValidation || ValidateSongHeader())
            {
                // Checked again after validation and again after waiting, because another load may
                // have opened the bundle in the meantime.
                if (_cachedSongBundle == null)
                {
                    // wait until another load of this bundle is done
                    while (_cachedLoadHeaderBundleExecuting)
                    {
                        yield return null;
                    }

                    if (_cachedSongBundle == null)
                    {
                        _cachedLoadHeaderBundleExecuting = true;

                        WWW www = null;
                        // The path uses the persisted CachedHeaderVersion, so with skipValidation
                        // set it depends on an earlier validation having stored the right version.
                        string headerPath = GetSongHeaderFile(CachedHeaderVersion);
                        // The file-existence check runs on a background thread; WWW has to be
                        // created back on the main thread.
                        yield return Ninja.JumpBack;

                        if (System.IO.File.Exists(headerPath))
                        {
                            yield return Ninja.JumpToUnity;

                            // Path must be prefixed with "file://file://" on Windows if it is an absolute file path.
                            string prefix;
                            if (UnityEngine.Application.platform == RuntimePlatform.WindowsEditor ||
                                UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
                            {
                                prefix = Song.fixUnityFileHeaderEditor;
                            } else {
                                prefix = Song.fixUnityFileHeaderStandAlone;
                            }

                            www = new WWW(prefix + headerPath);
                            www.threadPriority = ThreadPriority.High;

                            yield return www;
                        }

                        // Also needed when the file is missing, because execution is then still on
                        // the background thread; it has no effect when already on the main thread.
                        yield return Ninja.JumpToUnity;

                        // Bundle state and bytes are read on the main thread; when no file was
                        // found, www is null and the header is treated as invalid.
                        bool isValidBundle = www != null && www.error == null && www.assetBundle != null;
                        IEnumerable<byte> partialWebDataForBundleCheck = www != null ? www.bytes.Take(128) : Enumerable.Empty<byte>();
                        yield return Ninja.JumpBack;

                        // Decodes at most the first 128 bytes as ASCII for the marker test, on the
                        // background thread.
                        string partialDataString = Encoding.ASCII.GetString(partialWebDataForBundleCheck.ToArray());

                        if (isValidBundle &&
                            partialDataString.Contains(Song.unityWebString2) &&
                            partialDataString.Contains(Song.unityWebString))
                        {
                            yield return Ninja.JumpToUnity;
                            _cachedSongBundle = www.assetBundle;
                        }
                        else
                        {
                            yield return Ninja.JumpToUnity;
                            if (ValidateSongHeader())
                            {
                                // The version is captured before deletion. Removal deletes
                                // versions 0 through it, and the validation that follows marks the
                                // header as needing a download again.
                                uint errorDeleteVersion = CachedHeaderVersion;
                                yield return Ninja.JumpToUnity;
                                RemoveCachedHeaderContentOfVersion(errorDeleteVersion);
                                ValidateSongHeader();
                            }
                        }

                        // Released only on the path that loaded a file; every earlier exit leaves
                        // the flag untouched.
                        _cachedLoadHeaderBundleExecuting = false;
                    }
                }
            }
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public IEnumerator DoLoadSourceBundle()
    {
        // A plain main-thread coroutine: it opens the pack at CachedSourceVersion without
        // validating first, so callers rely on an earlier ValidateSongSource having stored that
        // version.
        if (_cachedSourceBundle == null)
        {
            string filename = GetSongSourceFile(CachedSourceVersion);

            bool result = System.IO.File.Exists(
                filename
            );

            if (result && _cachedSourceBundle == null)
            {
                // Polls every 0.1 s while another caller is loading this song's source bundle.
                while (_cachedLoadSourceBundleExecuting)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                if (_cachedSourceBundle == null)
                {
                    _cachedLoadSourceBundleExecuting = true;
                    
                    WWW www;
                    if (UnityEngine.Application.platform == RuntimePlatform.WindowsEditor ||
                        UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
                    {
                        // Path must be prefixed with "file://file://" on Windows if it is an absolute file path.
                        www = new WWW(Song.fixUnityFileHeaderEditor + filename);
                    } else {
                        www = new WWW(Song.fixUnityFileHeaderStandAlone + filename);
                    }

                    www.threadPriority = ThreadPriority.High;

                    yield return www;

                    // If the pack fails to load, it is deleted only when validation still finds a
                    // file; validation then runs again to refresh the cache flags.
                    if (www.error == null && www.assetBundle != null)
                    {
                        _cachedSourceBundle = www.assetBundle;
                    }
                    else if (ValidateSongSource()) 
                    {
                        // the cached file could not be loaded, delete it
                        RemoveCachedSourceContentOfVersion(CachedSourceVersion);
                        ValidateSongSource();
                    }

                    _cachedLoadSourceBundleExecuting = false;
                }
            }
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public void PlayMusicPreview()
    {
        // Clears any earlier cancel request before the load starts, so only a StopMusicPreview
        // made after this call cancels it.
        _requestCancel = false;
        this.StartCoroutine(DoLoadSource());
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void PreloadMusicSource()
    {
        this.StartCoroutine(DoPreLoadSource());
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void PlayMusicSource()
    {
        // Loading and playback run inside the coroutine; the Coroutine handle is not kept.
        Coroutine c = this.StartCoroutine(DoPlayMusicSource());
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void PauseMusicSource()
    {
        SubSystem<AudioMgr>.Instance.PauseMusic();
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void ResumeMusicSource()
    {
        SubSystem<AudioMgr>.Instance.ResumeMusic();
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    protected IEnumerator DoLoadSource()
    {
        previewLoading = true;

        // Waits ten frames before touching any bundle, so quickly switching songs cancels or
        // deselects this one cheaply.
        for (int waitIndex = 0; waitIndex < 10; waitIndex++)
        {
            yield return null;
        }

        // Loads only while this song is still the selected one on SongSelect and no preview clip
        // is cached; selection is checked again after each await.
        if (_requestCancel == false && State<SongSelect>.Instance.selectedSong == this &&
            previewClip == null)
        {
            RetainCoverFactor();
            Task task;
            yield return this.StartCoroutineAsync(DoLoadHeaderBundle(true), out task);

            if (!_requestCancel && State<SongSelect>.Instance.selectedSong == this &&
                _cachedSongBundle != null)
            {
                // The preview clip is stored in the header bundle under the file name plus
                // -Preview, so file abc looks up abc-Preview.
                string mSongPreviewName = FileName + "-Preview";

                AssetBundleRequest resourceRequest = _cachedSongBundle.LoadAsync(mSongPreviewName, typeof(AudioClip));

                yield return resourceRequest;

                if (!_requestCancel && State<SongSelect>.Instance.selectedSong == this)
                {
                    previewClip = (AudioClip) resourceRequest.asset;
                }
            }

            // Released whether or not the clip loaded, balancing the retain above so the header
            // bundle can unload.
            ReleaseCoverFactor();
        }

        // A clip cached by an earlier run plays without being reloaded.
        if (previewClip != null && !_requestCancel)
        {
            SubSystem<AudioMgr>.Instance.PlayMusic(previewClip, false);
            previewPlaying = true;
        }

        previewLoading = false;
        _requestCancel = false;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    protected IEnumerator DoPreLoadSource()
    {
        // Loads the full-track clip, named exactly FileName, from the source bundle without
        // playing it; the event reports whether a clip is now cached.
        this.sourceLoading = true;
        
        if (this.sourceClip == null)
        {
            RetainSourceFactor();
            yield return this.StartCoroutine(DoLoadSourceBundle());

            if (!_cachedSongRequestCancelledDuringLoad && _cachedSourceBundle != null)
            {
                string mSongSourceName = FileName;

                AssetBundleRequest resourceRequest = _cachedSourceBundle.LoadAsync(mSongSourceName, typeof(AudioClip));

                yield return resourceRequest;

                if (!_cachedSongRequestCancelledDuringLoad)
                {
                    this.sourceClip = (AudioClip) resourceRequest.asset;
                }
            }

            this.ReleaseSourceFactor();
        }

        this.sourceLoading = false;
        // The cancel flag is consumed here, so a stop request affects only the load that was
        // running at the time.
        _cachedSongRequestCancelledDuringLoad = false;

        if (OnPreLoadFinished != null)
        {
            OnPreLoadFinished.Invoke(this.sourceClip != null);
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    protected IEnumerator DoPlayMusicSource()
    {
        // Same loading steps as DoPreLoadSource, then plays the clip. OnPlayMusicSourceStarted is
        // invoked only with true, and only when playback actually starts.
        this.sourceLoading = true;

        if (this.sourceClip == null)
        {
            RetainSourceFactor();
            yield return StartCoroutine(DoLoadSourceBundle());

            if (!_cachedSongRequestCancelledDuringLoad && _cachedSourceBundle != null)
            {
                string mSongSourceName = FileName;

                AssetBundleRequest resourceRequest = _cachedSourceBundle.LoadAsync(mSongSourceName, typeof(AudioClip));

                yield return resourceRequest;

                if (!_cachedSongRequestCancelledDuringLoad)
                {
                    this.sourceClip = (AudioClip) resourceRequest.asset;
                }
            }

            this.ReleaseSourceFactor();
        }

        if (sourceClip != null && !_cachedSongRequestCancelledDuringLoad) 
        {
            SubSystem<AudioMgr>.Instance.PlayMusic(this.sourceClip, false);
            musicSourcePlaying = true;

            if (OnPlayMusicSourceStarted != null)
            {
                OnPlayMusicSourceStarted.Invoke(true);
            }
        }
        
        this.sourceLoading = false;
        _cachedSongRequestCancelledDuringLoad = false;
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsPreviewPlaying
    {
        get
        {
            // Reports musicSourcePlaying, which DoPlayMusicSource sets and StopMusicSource clears;
            // previewPlaying is not consulted.
            return musicSourcePlaying;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public void StopMusicPreview()
    {
        // Cancellation is flagged only while a load is running, and audio is stopped only if the
        // preview was playing; in both cases the clip is destroyed so the next preview reloads it
        // from the bundle.
        if (previewLoading == true)
        {
            this._requestCancel = true;
        }
        
        if (previewPlaying == true)
        {
            SubSystem<AudioMgr>.Instance.StopMusic();
            previewPlaying = false;
        }

        // DestroyImmediate with allowDestroyingAssets set destroys the clip asset loaded from the
        // bundle.
        UnityEngine.Object.DestroyImmediate(previewClip, true);
        previewClip = null;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public void StopMusicSource()
    {
        if (this.sourceLoading == true)
        {
            _cachedSongRequestCancelledDuringLoad = true;
        }
        
        if (musicSourcePlaying == true)
        {
            SubSystem<AudioMgr>.Instance.StopMusic();
            musicSourcePlaying = false;
        }

        UnityEngine.Object.DestroyImmediate(sourceClip, true);
        sourceClip = null;

        // Asks Unity to release assets that are no longer referenced, now that the clip is gone;
        // the returned operation is not awaited.
        AsyncOperation operation = Resources.UnloadUnusedAssets();
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool HasHeaderFile
    {
        get
        {
            // Checks only the current HeaderVersion file, unlike ValidateSongHeader, which also
            // accepts older versions.
            bool nResult = File.Exists(GetSongHeaderFile(HeaderVersion));
            return nResult;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool HasSourceFile
    {
        get
        {
            bool nResult = File.Exists(GetSongSourceFile(SourceVersion));
            return nResult;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsSourceReady
    {
        get
        {
            // When the current source file exists and neither needs-cache flag is set, the result
            // is whether an empty-file retrieval was recorded; in every other case it returns
            // true.
            if (HasSourceFile && !HeaderReady)
            {
                return SourceReady;
            }

            return true;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsDisabled
    {
        get
        {
            // Stored in the system store under FileName plus _Disabled, with 1 meaning disabled.
            return SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.System, FileName + "_Disabled", 0, true) == 1;
        }
        
        set
        {
            SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.System, FileName + "_Disabled", (value ? 1 : 0), true);
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool HeaderReady
    {
        get
        {
            // True when the last validation of either the header or the source found nothing
            // usable.
            return _needsCacheHeader || _needsCacheSource;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool SourceReady
    {
        get
        {
            // True when the last validation of either the header or the source found an empty file
            // and deleted it.
            return _headerRetrieveFailed || _sourceRetrieveFailed;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsLibraryHidden
    {
        get
        {
            // Songs flagged as mature content are hidden only while the library disallows mature
            // content.
            return !SubSystem<LibraryMgr>.Instance.MatureContentAllowed && IsExcluded;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsNeverDisabled
    {
        get
        {
            // Constant false, so it adds nothing to IsUnavailable.
            return false;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsUnavailable
    {
        get
        {
            return IsNeverDisabled || IsLibraryHidden || IsDisabled;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public void DeleteCachedContentIfDisabled()
    {
        if (IsDisabled)
        {
            // Deletes every version from 0 up to the stored cached version, for both the header
            // and the source packs.
            RemoveCachedHeaderContentOfVersion(CachedHeaderVersion);
            RemoveCachedSourceContentOfVersion(CachedSourceVersion);
        }
    }

    // ==========================================================================================================================
    // CACHE SOURCE DATA --------------------------------------------------------------------------------------------------------
    public float CacheSourceDataProgress
    {
        get { return _cacheSourceDataProgress; }
        protected set { _cacheSourceDataProgress = value; }
    }

    public void AbortDoCacheSourceData()
    {
        _abortCacheSourceData = true;
    }

    /// <summary>
    /// Downloads the source pack only when validation fails, the call is not validate-only and
    /// offline mode is not simulated; in every other case the finish event fires at once with true,
    /// including when validation failed.
    /// </summary>
    public IEnumerator DoCacheSourceData(bool bValidateOnly)
    {
        _abortCacheSourceData = false;
        CacheSourceDataProgress = 0f;

        if (!ValidateSongSource() && !bValidateOnly && !SubSystem<ConnectionMgr>.Instance.SimulateOfflineMode)
        {
            cacheSourceRunning = true;
            // Handlers are attached for this run only and detached after the loop, so repeated
            // calls do not add up subscriptions.
            CacheSongSourceRequest.OnRequestSucceeded += OnCacheSourceRequestSucceeded;
            CacheSongSourceRequest.OnRequestFailed += OnCacheSourceRequestFailed;
            CacheSongSourceRequest.Execute();

            // Polls every 0.1 s until a handler clears cacheSourceRunning. After an abort, Abort
            // is called on every tick until the request reports failure, and progress is taken
            // from the request each tick.
            while (cacheSourceRunning)
            {
                if (_abortCacheSourceData)
                {
                    CacheSourceDataProgress = 1f;
                    CacheSongSourceRequest.Abort();
                }

                CacheSourceDataProgress = CacheSongSourceRequest.Progress;
                yield return new WaitForSeconds(0.1f);
            }

            CacheSourceDataProgress = 1f;
            CacheSongSourceRequest.OnRequestSucceeded -= OnCacheSourceRequestSucceeded;
            CacheSongSourceRequest.OnRequestFailed -= OnCacheSourceRequestFailed;
        }
        else
        {
            if (OnCacheSourceDataFinished != null)
            {
                OnCacheSourceDataFinished.Invoke(this, true);
            }
        }

        CacheSourceDataProgress = 1f;
        _abortCacheSourceData = false;
    }

    protected void OnCacheSourceRequestSucceeded(bool traced)
    {
        // Clearing the running flag ends the polling loop in DoCacheSourceData before the finish
        // event is raised.
        cacheSourceRunning = false;
        if (OnCacheSourceDataFinished != null)
        {
            OnCacheSourceDataFinished.Invoke(this, true);
        }
    }

    protected void OnCacheSourceRequestFailed(int errorCode, string errorMessage, bool traced)
    {
        cacheSourceRunning = false;
        if (OnCacheSourceDataFinished != null)
        {
            OnCacheSourceDataFinished.Invoke(this, false);
        }
    }

    // ==========================================================================================================================
    // CACHE HEADER DATA --------------------------------------------------------------------------------------------------------
    public float CacheHeaderDataProgress
    {
        get { return _cacheHeaderDataProgress; }
        protected set { _cacheHeaderDataProgress = value; }
    }

    public void AbortDoCacheHeaderData()
    {
        _abortCacheHeaderData = true;
    }

    /// <summary>
    /// Downloads the header pack when validation fails, unless the call is validate-only or offline
    /// mode is simulated. The response is kept only if it contains the bundle marker and then
    /// passes validation. The finish event fires once on every path, and an aborted download
    /// reports false.
    /// </summary>
    public IEnumerator DoCacheHeaderData(bool bValidateOnly = false)
    {
        bool succeeded = false;
        CacheHeaderDataProgress = 0f;
        string headerRequestUrl = GetSongReuqestCache();

        if (ValidateSongHeader() || bValidateOnly || SubSystem<ConnectionMgr>.Instance.SimulateOfflineMode)
        {
            succeeded = true;
        }
        else
        {
            // Yields one frame per poll; an abort disposes the download and nulls it before the
            // next frame.
            WWW www = new WWW(headerRequestUrl);

            while (www != null && !www.isDone && www.error == null)
            {
                if (_abortCacheHeaderData)
                {
                    www.Dispose();
                    www = null;
                    CacheHeaderDataProgress = 1f;
                    break;
                }

                yield return null;
                CacheHeaderDataProgress = www.progress;
            }

            // After an abort the result is not examined, which avoids touching the nulled
            // download.
            if (!_abortCacheHeaderData)
            {
                if (www.error != null)
                {
                    CacheHeaderDataProgress = 1f;
                }
                else if (!www.text.Contains("UnityWeb"))
                {
                    CacheHeaderDataProgress = 1f;
                }
                else
                {
                    // save web data contents directly to a file
                    try
                    {
                        // Write errors are swallowed; the validation that follows decides the
                        // outcome, because a missing or empty file fails it.
                        var bw = new FileStream(GetSongHeaderFile(HeaderVersion), FileMode.Create);
                        bw.Write(www.bytes, 0, www.bytes.Length);
                        bw.Close();
                    }
                    catch (Exception)
                    {
                    }

                    if (ValidateSongHeader())
                    {
                        if (HeaderVersion > 0)
                        {
                            // After a successful download of version 3, this deletes versions 0 to
                            // 2; the guard keeps 0 - 1 from wrapping the unsigned version.
                            RemoveCachedHeaderContentOfVersion(HeaderVersion - 1);
                        }

                        succeeded = true;
                    }
                }
            }
        }

        if (OnCacheHeaderDataFinished != null)
        {
            OnCacheHeaderDataFinished.Invoke(this, succeeded);
        }

        // Reset on every path, so an abort affects only the download that was running.
        _abortCacheHeaderData = false;
    }

    //----------------------------------------------------------------------------------------------------------------------------
    protected void RemoveCachedHeaderContentOfVersion(uint version)
    {
        // Deletes every version from 0 up to and including version, not just that one; removing
        // version 2 deletes packs .0, .1 and .2.
        for (uint v = 0; v <= version; v++)
        {
            string path = GetSongHeaderFile(v);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    protected void RemoveCachedSourceContentOfVersion(uint version)
    {
        for (uint v = 0; v <= version; v++)
        {
            string path = GetSongSourceFile(v);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }

    #region CONTENT PARAMETERS
    
    //----------------------------------------------------------------------------------------------------------------------------        
    public string FileName
    {
        get
        {
            // Cached once a record is linked; the placeholder name is not cached, so a record
            // linked later is still picked up.
            if (_cachedFileName != null)
                return _cachedFileName;
            else if (HasRecord)
            {
                _cachedFileName = songLink.record.FileName;
                
                return _cachedFileName;
            }
            else
                return "UnknownFileName";
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string Title2
    {
        get
        {
            if (_cachedTitle != null)
                return _cachedTitle;
            else if (HasRecord)
            {
                // Adds the subtitle in parentheses when present, so title Song with subtitle Remix
                // becomes Song (Remix).
                if (string.IsNullOrEmpty(songLink.record.SubTitle))
                {
                    _cachedTitle = songLink.record.Title; 
                }
                else
                {
                    _cachedTitle = songLink.record.Title + " (" + songLink.record.SubTitle + ")";   
                }
                
                return _cachedTitle;
            }
            else 
                return "Unknown Title";
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string SubTitle
    {
        get
        {
            if (_cachedSubTitle != null)
                return _cachedSubTitle;
            else if (HasRecord)
            {
                _cachedSubTitle = songLink.record.SubTitle; 
                
                return _cachedSubTitle;
            }
            else
                return "Unknown Sub Title";
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string Artist2
    {
        get
        {
            if (_cachedArtistName != null)
                return _cachedArtistName;
            else if (HasRecord)
            {
                _cachedArtistName = songLink.record.Artist; 
                
                return _cachedArtistName;
            }
            else
                return "Unknown Artist"; 
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public float Bpm
    {
        get
        {
            if (_cachedBpm != null)
                return _cachedBpm.Value;
            else if (HasRecord)
            {
                _cachedBpm = songLink.record.Bpm;
                
                return _cachedBpm.Value;
            }
            else
                return 0.0f;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public float MinBpm
    {
        // Uses the record's MinBpm unless it is zero or above Bpm. With Bpm 140, a record MinBpm
        // of 0 or 150 gives 140, and 120 gives 120. Without a record, Bpm's fallback of 0 is
        // cached.
        get
        {
            if (_cachedMinBpm != null)
            {
                return _cachedMinBpm.Value;
            }

            float bpm = Bpm;

            if (HasRecord)
            {
                float nRealMinBpm = this.songLink.record.MinBpm;
            
                // float.Epsilon is the smallest positive float, so this test catches a MinBpm of
                // zero or below.
                if (nRealMinBpm < float.Epsilon || bpm < nRealMinBpm)
                {
                    _cachedMinBpm = bpm;
                }
                else
                {
                    _cachedMinBpm = nRealMinBpm;
                }

                return _cachedMinBpm.Value;
            }
            else
            {
                _cachedMinBpm = bpm;
                
                return _cachedMinBpm.Value;
            }
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public float MaxBpm
    {
        get
        {
            if (_cachedMaxBpm != null)
            {
                return _cachedMaxBpm.Value;
            }

            float bpm = Bpm;

            if (HasRecord)
            {
                float nRealMaxBpm = songLink.record.MaxBpm;
                
                // The result is the larger of Bpm and the record's MaxBpm; with Bpm 140 and MaxBpm
                // 0 it is 140, and with MaxBpm 180 it is 180.
                if (bpm > nRealMaxBpm)
                {
                    _cachedMaxBpm = bpm;
                    
                    return _cachedMaxBpm.Value;
                }
                else
                {
                    _cachedMaxBpm = nRealMaxBpm;
                
                    return _cachedMaxBpm.Value;
                }
            }
            else
            {
                _cachedMaxBpm = bpm;
                
                return _cachedMaxBpm.Value;
            }
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public DateTime ReleaseDate
    {
        get
        {
            // Without a record this reports the current local time, which is not cached.
            return
                HasRecord
                    ? songLink.record.ReleaseDate
                    : DateTime.Now;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public uint GlobalPlayCount
    {
        get
        {
            // Prefers the machine-store count under Recent_Global_Plays_ plus RecordId while
            // online; the default of -1 marks a missing value and sends the call to the history
            // sum.
            if (SubSystem<ConnectionMgr>.Instance != null && SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
            {
                int result = SubSystem<DataStoreMgr>.Instance.GetInt(
                    DataStoreType.Machine, "Recent_Global_Plays_" + this.RecordId
                , -1, false);

                if (result > -1)
                {
                    return (uint)result;
                }
            }

            return GetTotalNumberOfGlobalPlaysFromLeastResults();
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public uint PlayCountBase
    {
        get
        {
            if (HasRecord)
            {
                // Reads the record's DownloadPriorityWeight; the setter changes only the in-memory
                // record.
                return this.songLink.record.DownloadPriorityWeight;
            }
            
            return 0;
        }

        set { if (HasRecord) this.songLink.record.DownloadPriorityWeight = value; }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public void RecomputePopularity()
    {
        // Sorts the library's enabled-song list with the popularity comparer and stores a 1-based
        // rank, so index 0 gives rank 1; a song not in the list gets rank 0.
        SongCmpByPopularity popularityComparer = new SongCmpByPopularity();
        var songs = SubSystem<LibraryMgr>.Instance.EnabledSongs;
        songs.Sort(popularityComparer);
        int rank = songs.IndexOf(this) ;
        
        if (rank >= 0)
        {
            this._numberRankingByPopularity = (uint)rank + 1;
            return; 
        } else {
            this._numberRankingByPopularity = 0;
        }
    }

    public uint PopularityRank
    {
        get 
        {
            return _numberRankingByPopularity;
        }

        set
        {
            _numberRankingByPopularity = value;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public uint PlaysSinceSync
    {
        get
        {
            // Adds the plays counted locally since the last sync to the stored lifetime global
            // plays for this record.
            uint n = (uint)SubSystem<DataStoreMgr>.Instance.GetInt(
                DataStoreType.Machine, "Local_Plays_Since_Last_Sync_" + this.RecordId, 0, true
            );

            uint lifetime = (uint)SubSystem<DataStoreMgr>.Instance.GetInt(
                DataStoreType.Machine, "Lifetime_Global_Plays_" + this.RecordId, 0, false
            );

            return n + lifetime;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public uint LocalPlayCount
    {
        get
        {
            return GetTotalNumberOfLocalPlays();
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string Label
    {
        get
        {
            if (HasRecord)
            {
                return songLink.record.Label;
            }
            
            return "Unknown Label";
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string Genre2
    {
        get
        {
            if (HasRecord)
            {
                return this.songLink.record.Genre;
            }
            
            return "Unknown Genre";
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string Url
    {
        get
        {
            if (HasRecord)
            {
                return this.songLink.record.Url;
            }
            
            // Placeholder returned when no record is linked.
            return "http://UnknownURL";
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsExcluded
    {
        get
        {
            if (HasRecord)
            {
                // The record's MatureContent flag; IsLibraryHidden uses it.
                return this.songLink.record.MatureContent;
            }
            
            return false;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsExclusive
    {
        get
        {
            return this.ContentType2 == Song.ContentType.SubscriptionExclusive;
        }
    }
    
    public Song.ContentType ContentType2
    {
        get
        {
            // Free is returned without being cached when there is no record, so a record linked
            // later still applies.
            if (_cachedContentType != null)
            {
                return _cachedContentType.Value;
            }
            
            if (HasRecord)
            {
                _cachedContentType = this.songLink.record.ContentType;
                return _cachedContentType.Value;
            }
            else
            {
                return Song.ContentType.Free;
            }
        }
    }

    #endregion

    //----------------------------------------------------------------------------------------------------------------------------
    public uint HeaderVersion
    {
        get
        {
            // Without a record the version is 0, so file paths end in .0.pack.
            return HasRecord ? this.songLink.record.HeaderVersion : 0;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public uint CachedHeaderVersion
    {
        get
        {
            // Read from the system store under FileName plus _Cached_Header_Ver; Max clamps
            // negative stored ints to 0 before the unsigned cast.
            return (uint) Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.System, this.FileName + "_Cached_Header_Ver", 0, true));
        }
        
        set
        {
            SubSystem<DataStoreMgr>.Instance.SetInt(
                DataStoreType.System, FileName + "_Cached_Header_Ver", (int) value, true
            );
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public uint SourceVersion
    {
        get
        {
            return HasRecord ? this.songLink.record.SourceVersion : 0;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public uint CachedSourceVersion
    {
        get
        {
            // Same scheme as the header version, under FileName plus _Cached_Source_Ver.
            return (uint) UnityEngine.Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.System, this.FileName + "_Cached_Source_Ver", 0, true));
        }
        
        set
        {
            SubSystem<DataStoreMgr>.Instance.SetInt(
                DataStoreType.System, FileName + "_Cached_Source_Ver", (int) value, true
            );
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool HasRecord
    {
        get
        {
            // Nearly every content property falls back to a placeholder when this is false.
            return this.songLink != null && this.songLink.record != null;
        }
    }
    
    //-----------------------------------------------------------------------------------------------------------------------------
    public void Touch()
    {
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    private DateTime _lastUpdateDate = DateTime.UtcNow;
    /// <summary>
    /// Returns the UTC time captured by the field initializer when this instance was created.
    /// </summary>
    public DateTime CreatedAt
    {
        get 
        {
            return this._lastUpdateDate;
        }
    }
    
    public Location.Region Region
    {
        get {
            if (HasRecord)
            {
                return this.songLink.record.HomeRegion;
            }
            
            // Default region when no record is linked.
            return Location.Region.RestOfWorld;
        }
    }
    
    /// <summary>
    /// Without a record the key is uint.MaxValue, which places unlinked songs last in an ascending
    /// sort.
    /// </summary>
    public uint SortKeyPrimary
    {
        get
        {
            if (HasRecord)
            {
                return this.songLink.record.RegionFlags;
            }
            else
            {
                return uint.MaxValue;
            }
        }
    }

    public uint SortKeySecondary
    {
        get
        {
            if (HasRecord)
            {
                return this.songLink.record.RegionLockFlags;
            }
            else
            {
                return uint.MaxValue;
            }
        }
    }

    public bool IsFreeToPlay
    {
        get
        {
            // Constant false.
            return false;
        }
    }

    //----------------------------------------------------------------------------------------------------------------------------
    public long CalcDiskUsage()
    {
        // Sums the sizes of the header and source packs at their stored cached versions; a missing
        // file adds 0.
        long length = 0;

        uint headerVersion = CachedHeaderVersion;
        uint sourceVersion = CachedSourceVersion;

        bool hasHeader = System.IO.File.Exists(GetSongHeaderFile(headerVersion));
        bool hasSource = System.IO.File.Exists(GetSongSourceFile(sourceVersion));

        if (hasHeader)
        {
            length += new System.IO.FileInfo(GetSongHeaderFile(headerVersion)).Length;
        }

        if (hasSource)
        {
            length += new System.IO.FileInfo(GetSongSourceFile(sourceVersion)).Length;
        }
        
        return length;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool IsHeaderDownloaded
    {
        get
        {
            // Reflects only the most recent ValidateSongHeader result, and is false before any
            // validation has run.
            return _headerValidated;
        }
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public bool HasCachedContent
    {
        get
        {
            // True when the last validation fell back to an older header or source version.
            return _usesCachedHeader || _usesCachedSource;
        }
    }
    
    private string GetSongReuqestCache()
    {
        // Header download URL: the cache_song_header action plus the song's file name.
        return SubSystem<ConnectionMgr>.Instance.UrlRequestAction("cache_song_header") + "&song=" + FileName;
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string GetSongHeaderFile(uint ver)
    {
        // Builds the pack path persistentDataPath/FileName-Header. plus the database tag plus the
        // platform bundle suffix, version and .pack. For example, the Test database and version 2
        // give abc-Header.Test.suffix.2.pack. Live and any unlisted database add no tag.
        var stringAppend = "";
        switch (SubSystem<ConnectionMgr>.Instance.ServerDatabase)
        {
            case ConnectionMgr.EServerDatabase.Live:
                stringAppend += "";
                break;
            case ConnectionMgr.EServerDatabase.Test:
                stringAppend += "Test.";
                break;
            case ConnectionMgr.EServerDatabase.Dev:
                stringAppend += "Dev.";
                break;
        }
        
        return Application.persistentDataPath + "/" + FileName + "-Header." + stringAppend + PlatformInfo.ASSET_BUNDLE_SUFFIX + "." + ver + ".pack";
    }
    
    //----------------------------------------------------------------------------------------------------------------------------
    public string GetSongSourceFile(uint ver)
    {
        // Same naming scheme as the header path, with -Source in place of -Header.
        var stringAppend = "";
        switch (SubSystem<ConnectionMgr>.Instance.ServerDatabase)
        {
            case ConnectionMgr.EServerDatabase.Live:
                stringAppend += "";
                break;
            case ConnectionMgr.EServerDatabase.Test:
                stringAppend += "Test.";
                break;
            case ConnectionMgr.EServerDatabase.Dev:
                stringAppend += "Dev.";
                break;
        }
        
        return Application.persistentDataPath + "/" + FileName + "-Source." + stringAppend + PlatformInfo.ASSET_BUNDLE_SUFFIX + "." + ver + ".pack";
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void AddLocalPlays(uint n)
    {
        // Increments two counters: the per-user lifetime local count and the per-machine count
        // since the last sync; with 5 stored, adding 2 writes 7 to each key.
        uint nCurrentPlayCount = (uint)SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "Local_Plays_" + RecordId, 0, true);
        
        SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "Local_Plays_" + RecordId, (int) (nCurrentPlayCount + n), true);
        
        uint nCurrentPlayCountSinceLastSync = (uint)SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.Machine, "Local_Plays_Since_Last_Sync_" + RecordId, 0, true);
        
        SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.Machine, "Local_Plays_Since_Last_Sync_" + RecordId, (int)(nCurrentPlayCountSinceLastSync + n), true);
    }
    
    protected uint GetTotalNumberOfGlobalPlaysFromLeastResults()
    {
        uint n = 0;
        
        // Sums at most the first 30 history entries. The non-short-circuit & evaluates both bounds
        // on every pass, which gives the same result as && here.
        for (int i = 0; (
            (i < playsHistory.Count) &
            (i < MAX_LEAST_GLOBAL_PLAY_SONG_NUM)
        ); ++i)
        {
            n = n + playsHistory[i].plays;
        }
        
        return n;
    }
    
    protected uint GetTotalNumberOfLocalPlays()
    {
        // Per-user count kept under Local_Plays_ plus RecordId, and updated by AddLocalPlays.
        return (uint)SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "Local_Plays_" + RecordId, 0, true);
    }
    
    //-----------------------------------------------------------------------------------------------------------------------------
    private bool DoValidationOfSongReceipt()
    {
        // An empty receipt always fails. Otherwise the 16-byte MD5 of the ASCII FileName followed
        // by the user id is written as 32 lowercase hex characters with the dashes removed, and
        // must equal the stored receipt exactly.
        if (string.IsNullOrEmpty(ReceiptCode)) {
            return false;
        }
        string mTempIdString = FileName + SubSystem<UserAccountMgr>.Instance.UserId.ToString();
        byte[] tmpSource = Encoding.ASCII.GetBytes(mTempIdString);
        byte[] tmpHash = MD5.Create().ComputeHash(tmpSource);
        string sSubscriptionId = System.BitConverter.ToString(tmpHash).Replace("-", string.Empty).ToLower();
        return String.Compare(sSubscriptionId, ReceiptCode, StringComparison.InvariantCulture) == 0;
    }
    
    public void ResetLocalHighScores()
    {
        // Each chart is checked for null because the charts exist only after Init found a record.
        if (EasyChart != null)
        {
            EasyChart.ResetLocalHighScores();
        }
        
        if (HardChart != null)
        {
            HardChart.ResetLocalHighScores();
        }
        
        if (MasterChart != null)
        {
            MasterChart.ResetLocalHighScores();
        }
        
        if (WildChart != null)
        {
            WildChart.ResetLocalHighScores();
        }
    }
    
    //--------------------------------------------------------------------------------------------------------
    private static bool IsScreenUniqueScreenOffsetType(DbRecordLink<DbSongVisualOffset> s)
    {
        // Used with FindAll in VisualOffset; links without a record are dropped here, before the
        // device checks run.
        return (
            s.record != null && 
            s.record.Platform == PlatformInfo.SCREEN_TYPE
        );
    }

    //--------------------------------------------------------------------------------------------------------
    private static bool IsScreenUniqueScreenOffset(DbRecordLink<DbSongVisualOffset> s)
    {
        // Matches offset entries made for this exact device name.
        return (
            s.record != null &&
            s.record.Device == PlatformInfo.DEVICE_NAME
        );

    }
        
    //--------------------------------------------------------------------------------------------------------
    private static bool IsScreenUnspecifiedScreenOffset(DbRecordLink<DbSongVisualOffset> s)
    {
        // Dereferences the record without its own null check; this relies on VisualOffset only
        // passing entries already filtered by IsScreenUniqueScreenOffsetType.
        return (
            s != null &&
            string.IsNullOrEmpty(s.record.Device)
        );
    }
}
