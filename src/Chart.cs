/*
 * Links one song chart's database record to the player's stored stats, the online leaderboard and
 * a cached chart file on disk. Init must run first: it sets the parent song, copies the record id
 * and binds both web requests to this component. Per-user stats are kept in DataStoreMgr under
 * keys built from the song file name, difficulty and Variant. RefreshScoreInfo has the score
 * request write the rank fields through getter/setter pairs, then passes xp and level on to
 * UserAccountMgr. DoCacheChartData runs CacheChartDataWebRequest, which checks the cached file by
 * CRC32 or downloads it, and LoadChartData parses that file into ChartData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class Chart : EnhancedMonoBehavior
{
  /// <summary>
  /// Set by Init and returned by LinkedSong. Its FileName is part of every stat key, so the stat
  /// properties need Init to have run.
  /// </summary>
  protected Song ParentSong;
  /// <summary>
  /// Blocks overlapping refreshes. It is true from RefreshScoreInfo until one of the two score
  /// callbacks clears it.
  /// </summary>
  protected bool ScoreRefreshing;
  private List<LocalHighScore> localHighScores = new List<LocalHighScore>();
  /// <summary>
  /// Init copies only the Id into this link. The record may still be null, so readers check
  /// HasRecord first.
  /// </summary>
  protected DbRecordLink<DbChart> ChartLink = new DbRecordLink<DbChart>();
  protected SyncScoreWebRequest ScoreRequest = new SyncScoreWebRequest();
  /// <summary>
  /// The rank name, country and points fields are written by the score request through the Ref
  /// delegates, and ResetScoreInfo clears them.
  /// </summary>
  private string rank1Name = string.Empty;
  private Country.Code rank1Country;
  private uint rank1Points;
  private string rank2Name = string.Empty;
  private Country.Code rank2Country;
  private uint rank2Points;
  private string rank3Name = string.Empty;
  private Country.Code rank3Country;
  private uint rank3Points;
  private string rank4Name = string.Empty;
  private Country.Code rank4Country;
  private uint rank4Points;
  private uint globalRank;
  /// <summary>
  /// xp and level are filled by the score request and handed to UserAccountMgr only when it
  /// succeeds.
  /// </summary>
  private float xp;
  private uint level;
  public Chart.CacheChartDataWebRequest CacheChartDataRequest = new Chart.CacheChartDataWebRequest();
  /// <summary>
  /// Checked on each pass of the DoCacheChartData loop. AbortDoCacheChartData sets it and
  /// DoCacheChartData resets it.
  /// </summary>
  private bool abortCaching;
  /// <summary>
  /// Set when caching starts and cleared by OnCacheSucceeded or OnCacheFailed, which ends the
  /// DoCacheChartData loop.
  /// </summary>
  protected bool IsCaching;
  /// <summary>
  /// Parsed lazily by LoadChartData and dropped by ReleaseChartData; null means nothing is loaded.
  /// </summary>
  private ChartData chartData;
  /// <summary>
  /// These three flags are written only by CacheChartDataWebRequest.IsCacheValid, so they describe
  /// the last check, not the disk right now.
  /// </summary>
  private bool chartFileCorrupt;
  private bool chartFileMissing;
  private bool cachedOnDisk;
  private float cacheProgress;
  /// <summary>
  /// Optional listener. Both cache callbacks check it for null before calling it.
  /// </summary>
  public Chart.CacheChartDataFinished OnCacheChartDataFinished;

  public void Init(Song parentSong, DbRecordLink<DbChart> dbLinkChart)
  {
    this.ParentSong = parentSong;
    // Only the id is taken from the passed link, not its record.
    this.ChartLink.Id = dbLinkChart.Id;
    this.ScoreRequest.Init((EnhancedMonoBehavior) this);
    this.CacheChartDataRequest.Init((EnhancedMonoBehavior) this);
  }

  public void ResetLocalHighScores()
  {
  }

  public Song LinkedSong
  {
    get
    {
      return this.ParentSong;
    }
  }

  /// <summary>
  /// Without a record this is Easy. A stored value above Wild is clamped and written back into the
  /// record. The result is part of every stat key.
  /// </summary>
  public Song.Difficulty SelectedDifficulty
  {
    get
    {
      if (!this.HasRecord)
        return Song.Difficulty.Easy;
      if (this.ChartLink.record.difficulty > Song.Difficulty.Wild)
        this.ChartLink.record.difficulty = Song.Difficulty.Wild;
      return this.ChartLink.record.difficulty;
    }
  }

  /// <summary>
  /// Unlike the other counters, this also needs IsAvailable and returns 0 when the chart is not
  /// available.
  /// </summary>
  public uint ClearCount
  {
    get
    {
      if (this.HasRecord && this.IsAvailable)
        return this.ChartLink.record.ClearCount;
      return 0;
    }
  }

  public uint FullComboCount
  {
    get
    {
      if (this.HasRecord)
        return this.ChartLink.record.FullComboCount;
      return 0;
    }
  }

  public uint FailCount
  {
    get
    {
      if (this.HasRecord)
        return this.ChartLink.record.FailCount;
      return 0;
    }
  }

  public uint RetryCount
  {
    get
    {
      if (this.HasRecord)
        return this.ChartLink.record.RetryCount;
      return 0;
    }
  }

  public uint PlayTime
  {
    get
    {
      if (!this.HasRecord)
        return 0;
      return this.ChartLink.record.PlayTime;
    }
  }

  public ChartGrade BestGrade
  {
    get
    {
      // Example key: FileName "song", difficulty Wild and Variant 2 give "BestGrade_song_Wild_2".
      // Negative stored values read back as 0.
      return (ChartGrade) Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "BestGrade_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0, true));
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "BestGrade_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, (int) value, true);
    }
  }

  public ChartGrade Grade
  {
    get
    {
      return (ChartGrade) Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "Grade_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0, true));
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "Grade_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, (int) value, true);
    }
  }

  /// <summary>
  /// Stored as int. A uint above int.MaxValue becomes negative through the cast and reads back as 0
  /// because of Mathf.Max.
  /// </summary>
  public uint BestPoints
  {
    get
    {
      return (uint) Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "BestPoints_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0, true));
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "BestPoints_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, (int) value, true);
    }
  }

  public uint BestPointsPrior
  {
    get
    {
      return (uint) Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "BestPointsPrior_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0, true));
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "BestPointsPrior_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, (int) value, true);
    }
  }

  public uint TapHits
  {
    get
    {
      return (uint) Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "TapHits_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0, true));
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "TapHits_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, (int) value, true);
    }
  }

  /// <summary>
  /// Clamped to 0..1 both on write and on read, so 1.3 is stored as 1 and a negative value as 0.
  /// </summary>
  public float TapHitsPercentage
  {
    get
    {
      return Mathf.Clamp01(SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.User, "TapHitsPercentage_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0.0f, true));
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.User, "TapHitsPercentage_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, Mathf.Clamp01(value), true);
    }
  }

  public uint MaxCombo
  {
    get
    {
      return (uint) Mathf.Max(0, SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.User, "MaxCombo_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0, true));
    }
    set
    {
      // A value above int.MaxValue becomes negative in the cast, so it is stored as 0.
      SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "MaxCombo_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, Mathf.Max(0, (int) value), true);
    }
  }

  /// <summary>
  /// The timing and placement floats are stored and read without any range check, and default to 0.
  /// </summary>
  public float LateTiming
  {
    get
    {
      return SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.User, "LateTiming_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0.0f, true);
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.User, "LateTiming_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, value, true);
    }
  }

  public float EarlyTiming
  {
    get
    {
      return SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.User, "EarlyTiming_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0.0f, true);
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.User, "EarlyTiming_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, value, true);
    }
  }

  public float Timing
  {
    get
    {
      return SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.User, "Timing_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0.0f, true);
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.User, "Timing_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, value, true);
    }
  }

  public float Placement
  {
    get
    {
      return SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.User, "Placement_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, 0.0f, true);
    }
    set
    {
      SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.User, "Placement_" + this.LinkedSong.FileName + "_" + (object) this.SelectedDifficulty + "_" + (object) this.Variant, value, true);
    }
  }

  public uint LegacyPoints
  {
    get
    {
      return 0;
    }
  }

  public bool IsLocalHighScore(uint points)
  {
    if (points == 0U)
      return false;
    return false;
  }

  public int RankAsLocalHighScore(uint points)
  {
    return -1;
  }

  public LocalHighScore[] GetLocalHighScores(bool bWithTemporarys = false)
  {
    return (LocalHighScore[]) null;
  }

  public void ClearTemporaryLocalHighScrore()
  {
  }

  public bool PostTemporaryLocalHighScore(LocalHighScore score)
  {
    return false;
  }

  public bool PostLocalHighScore(LocalHighScore score)
  {
    return false;
  }

  /// <summary>
  /// Picks the cache file name through GetCachePath; it is 0 without a record.
  /// </summary>
  public uint CacheVersion
  {
    get
    {
      if (!this.HasRecord)
        return 0;
      return this.ChartLink.record.CacheVersion;
    }
  }

  public uint CachedVersion
  {
    get
    {
      if (!this.HasRecord)
        return 0;
      return this.ChartLink.record.CacheVersion;
    }
  }

  /// <summary>
  /// True when the current version's file is absent. Otherwise it returns the corrupt flag from the
  /// last IsCacheValid call and does not re-check the file.
  /// </summary>
  public bool NeedsRedownload
  {
    get
    {
      if (File.Exists(this.GetCachePath(this.CacheVersion)))
        return this.IsChartFileCorrupt;
      return true;
    }
  }

  /// <summary>
  /// The record's version is part of each stat key, so a new chart version reads fresh stats under
  /// new keys.
  /// </summary>
  public uint Variant
  {
    get
    {
      if (!this.HasRecord)
        return 0;
      return this.ChartLink.record.version;
    }
  }

  public string ExpectedChecksum
  {
    get
    {
      if (!this.HasRecord)
        return string.Empty;
      return this.ChartLink.record.ExpectedChecksum;
    }
  }

  public uint MinClientVersion
  {
    get
    {
      if (!this.HasRecord)
        return 0;
      return this.ChartLink.record.MinClientVersion;
    }
  }

  public bool IsScoreRefreshing
  {
    get
    {
      return this.ScoreRefreshing;
    }
  }

  /// <summary>
  /// Returns false while a refresh is running. Otherwise it clears the old ranks, subscribes both
  /// callbacks and starts the request, which writes straight into this object's fields.
  /// </summary>
  public bool RefreshScoreInfo()
  {
    if (this.ScoreRefreshing)
      return false;
    this.ResetScoreInfo();
    this.ScoreRefreshing = true;
    this.ScoreRequest.OnRequestSucceeded += new WebRequest.RequestSucceededEvent(this.OnScoreRefreshSucceeded);
    this.ScoreRequest.OnRequestFailed += new WebRequest.RequestFailedEvent(this.OnScoreRefreshFailed);
    // Each Ref pairs a getter with a setter on a field. The order is xp, level, global rank, then
    // name, points and country for ranks 1 to 4.
    this.ScoreRequest.Execute(this, 0U, 0.0f, new Ref<float>(() => this.xp, (Ref<float>.Action) (value => this.xp = value)), new Ref<uint>(() => this.level, (Ref<uint>.Action) (value => this.level = value)), new Ref<uint>(() => this.globalRank, (Ref<uint>.Action) (value => this.globalRank = value)), new Ref<string>((Ref<string>.Func) (() => this.rank1Name), (Ref<string>.Action) (value => this.rank1Name = value)), new Ref<uint>(() => this.rank1Points, (Ref<uint>.Action) (value => this.rank1Points = value)), new Ref<Country.Code>(() => this.rank1Country, (Ref<Country.Code>.Action) (value => this.rank1Country = value)), new Ref<string>((Ref<string>.Func) (() => this.rank2Name), (Ref<string>.Action) (value => this.rank2Name = value)), new Ref<uint>(() => this.rank2Points, (Ref<uint>.Action) (value => this.rank2Points = value)), new Ref<Country.Code>((Ref<Country.Code>.Func) (() => this.rank2Country), (Ref<Country.Code>.Action) (value => this.rank2Country = value)), new Ref<string>((Ref<string>.Func) (() => this.rank3Name), (Ref<string>.Action) (value => this.rank3Name = value)), new Ref<uint>(() => this.rank3Points, (Ref<uint>.Action) (value => this.rank3Points = value)), new Ref<Country.Code>((Ref<Country.Code>.Func) (() => this.rank3Country), (Ref<Country.Code>.Action) (value => this.rank3Country = value)), new Ref<string>((Ref<string>.Func) (() => this.rank4Name), (Ref<string>.Action) (value => this.rank4Name = value)), new Ref<uint>(() => this.rank4Points, (Ref<uint>.Action) (value => this.rank4Points = value)), new Ref<Country.Code>((Ref<Country.Code>.Func) (() => this.rank4Country), (Ref<Country.Code>.Action) (value => this.rank4Country = value)));
    return true;
  }

  protected void OnScoreRefreshSucceeded(bool a)
  {
    SubSystem<UserAccountMgr>.Instance.SetXp(this.xp);
    SubSystem<UserAccountMgr>.Instance.SetLevel(this.level);
    // Both callbacks unsubscribe both handlers, so the next RefreshScoreInfo does not add a second
    // pair.
    this.ScoreRequest.OnRequestSucceeded -= new WebRequest.RequestSucceededEvent(this.OnScoreRefreshSucceeded);
    this.ScoreRequest.OnRequestFailed -= new WebRequest.RequestFailedEvent(this.OnScoreRefreshFailed);
    this.ScoreRefreshing = false;
  }

  /// <summary>
  /// Clears names, points and global rank but leaves the countries. The country getters still hide
  /// them, because they return WD when the name is empty.
  /// </summary>
  protected void OnScoreRefreshFailed(int a, string b, bool c)
  {
    this.ScoreRequest.OnRequestSucceeded -= new WebRequest.RequestSucceededEvent(this.OnScoreRefreshSucceeded);
    this.ScoreRequest.OnRequestFailed -= new WebRequest.RequestFailedEvent(this.OnScoreRefreshFailed);
    this.ScoreRefreshing = false;
    this.globalRank = 0U;
    this.rank1Name = string.Empty;
    this.rank1Points = 0U;
    this.rank2Name = string.Empty;
    this.rank2Points = 0U;
    this.rank3Name = string.Empty;
    this.rank3Points = 0U;
    this.rank4Name = string.Empty;
    this.rank4Points = 0U;
  }

  public uint GlobalRank
  {
    get
    {
      return this.globalRank;
    }
  }

  public string Rank1Name
  {
    get
    {
      return this.rank1Name;
    }
  }

  public Country.Code Rank1Country
  {
    get
    {
      // Returns WD whenever the rank slot has no name, whatever country is stored.
      if (string.IsNullOrEmpty(this.Rank1Name))
        return Country.Code.WD;
      return this.rank1Country;
    }
  }

  public uint Rank1Points
  {
    get
    {
      return this.rank1Points;
    }
  }

  public string Rank2Name
  {
    get
    {
      return this.rank2Name;
    }
  }

  public Country.Code Rank2Country
  {
    get
    {
      if (string.IsNullOrEmpty(this.Rank2Name))
        return Country.Code.WD;
      return this.rank2Country;
    }
  }

  public uint Rank2Points
  {
    get
    {
      return this.rank2Points;
    }
  }

  public string Rank3Name
  {
    get
    {
      return this.rank3Name;
    }
  }

  public Country.Code Rank3Country
  {
    get
    {
      if (string.IsNullOrEmpty(this.Rank3Name))
        return Country.Code.WD;
      return this.rank3Country;
    }
  }

  public uint Rank3Points
  {
    get
    {
      return this.rank3Points;
    }
  }

  public string Rank4Name
  {
    get
    {
      return this.rank4Name;
    }
  }

  public Country.Code Rank4Country
  {
    get
    {
      if (string.IsNullOrEmpty(this.Rank4Name))
        return Country.Code.WD;
      return this.rank4Country;
    }
  }

  public uint Rank4Points
  {
    get
    {
      return this.rank4Points;
    }
  }

  public int ChartId
  {
    get
    {
      if (!this.HasRecord)
        return -1;
      return this.ChartLink.record.Id;
    }
  }

  public bool IsOffline
  {
    get
    {
      return false;
    }
  }

  /// <summary>
  /// Checks both the link and its record, since Init sets only the link's Id.
  /// </summary>
  public bool HasRecord
  {
    get
    {
      if (this.ChartLink != null)
        return this.ChartLink.record != null;
      return false;
    }
  }

  /// <summary>
  /// Marks the song as played under a key without difficulty or variant. BestGrade is raised on its
  /// own. The other stats change only when the new points reach BestPoints; a tie also overwrites
  /// them.
  /// </summary>
  public void SaveLocalScore(ScoreInfo score)
  {
    SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.User, "Played_" + this.LinkedSong.FileName, 1, true);
    if (score.grade >= this.BestGrade)
      this.BestGrade = score.grade;
    // Example: best 900, new score 850 returns here after the grade check. A new score of 900
    // continues and overwrites the detail stats.
    if (this.BestPoints > score.points)
      return;
    // This must run before BestPoints is overwritten, or the prior value would equal the new one.
    this.BestPointsPrior = this.BestPoints;
    this.BestPoints = score.points;
    this.MaxCombo = score.maxCombo;
    this.TapHitsPercentage = score.tapHitPercentage;
    this.TapHits = score.tapHits;
    this.EarlyTiming = score.earlyTiming;
    this.LateTiming = score.lateTiming;
    this.Timing = score.timing;
    this.Placement = score.placement;
    this.Grade = score.grade;
  }

  /// <summary>
  /// Unlike the failure handler, this also resets the countries to WD. It leaves xp and level as
  /// they are.
  /// </summary>
  private void ResetScoreInfo()
  {
    this.rank1Name = string.Empty;
    this.rank1Country = Country.Code.WD;
    this.rank1Points = 0U;
    this.rank2Name = string.Empty;
    this.rank2Country = Country.Code.WD;
    this.rank2Points = 0U;
    this.rank3Name = string.Empty;
    this.rank3Country = Country.Code.WD;
    this.rank3Points = 0U;
    this.rank4Name = string.Empty;
    this.rank4Country = Country.Code.WD;
    this.rank4Points = 0U;
    this.globalRank = 0U;
  }

  public float CacheChartDataProgress
  {
    get
    {
      return this.cacheProgress;
    }
    protected set
    {
      this.cacheProgress = value;
    }
  }

  /// <summary>
  /// Only sets a flag. The DoCacheChartData loop aborts the request on its next pass.
  /// </summary>
  public void AbortDoCacheChartData()
  {
    this.abortCaching = true;
  }

  /// <summary>
  /// Coroutine. It runs until a cache callback clears IsCaching and copies the request's Progress
  /// into CacheChartDataProgress while it waits.
  /// </summary>
  public IEnumerator DoCacheChartData(bool bValidateOnly)
  {
    this.IsCaching = true;
    this.abortCaching = false;
    // Handlers are removed before they are added so that repeated runs do not stack subscriptions
    // on the same request.
    this.CacheChartDataRequest.OnRequestSucceeded -= new WebRequest.RequestSucceededEvent(this.OnCacheSucceeded);
    this.CacheChartDataRequest.OnRequestFailed -= new WebRequest.RequestFailedEvent(this.OnCacheFailed);
    this.CacheChartDataRequest.OnRequestSucceeded += new WebRequest.RequestSucceededEvent(this.OnCacheSucceeded);
    this.CacheChartDataRequest.OnRequestFailed += new WebRequest.RequestFailedEvent(this.OnCacheFailed);
    this.CacheChartDataProgress = 0.0f;
    // The second argument is IsOffline; the request stores it as keepInMemory.
    this.CacheChartDataRequest.Execute(bValidateOnly, this.IsOffline);
    while (this.IsCaching)
    {
      if (this.abortCaching)
      {
        this.CacheChartDataProgress = 1f;
        this.CacheChartDataRequest.Abort();
      }
      // Copies the request's progress on every pass, right after the abort branch.
      this.CacheChartDataProgress = this.CacheChartDataRequest.Progress;
      // In validate-only mode the loop does not yield. Execute starts no download in that mode.
      if (!bValidateOnly)
        yield return (object) new WaitForSeconds(0.1f);
    }
    this.CacheChartDataProgress = 1f;
  }

  /// <summary>
  /// Clearing IsCaching ends the DoCacheChartData loop. The listener then gets true.
  /// </summary>
  protected void OnCacheSucceeded(bool a)
  {
    this.IsCaching = false;
    if (this.OnCacheChartDataFinished == null)
      return;
    this.OnCacheChartDataFinished(this, true);
  }

  /// <summary>
  /// Same as OnCacheSucceeded, but the listener gets false. The error code and message are not
  /// passed on.
  /// </summary>
  protected void OnCacheFailed(int a, string b, bool c)
  {
    this.IsCaching = false;
    if (this.OnCacheChartDataFinished == null)
      return;
    this.OnCacheChartDataFinished(this, false);
  }

  protected string GetCachePath(uint a)
  {
    string str = string.Empty;
    // Live adds nothing to the name, so ChartId 42, version 3 on Live gives
    // "/C42.<PlatformInfo.ASSET_BUNDLE_SUFFIX>.3.chart". Any database value not listed also adds
    // nothing.
    switch (SubSystem<ConnectionMgr>.Instance.ServerDatabase)
    {
      case ConnectionMgr.EServerDatabase.Live:
        str += string.Empty;
        break;
      case ConnectionMgr.EServerDatabase.Test:
        str += "Test.";
        break;
      case ConnectionMgr.EServerDatabase.Dev:
        str += "Dev.";
        break;
    }
    // Each server database gets its own file name so caches do not mix, and the version number is
    // part of the name. ChartId 42, Test, version 3 gives "/C42.Test.<PlatformInfo.ASSET_BUNDLE_SUFFIX>.3.chart".
    // Without a record the id is -1.
    return Application.persistentDataPath + "/C" + (object) this.ChartId + "." + str + PlatformInfo.ASSET_BUNDLE_SUFFIX + "." + (object) a + ".chart";
  }

  /// <summary>
  /// Deletes every version from 0 up to and including the one given. For example, 3 removes
  /// versions 0, 1, 2 and 3.
  /// </summary>
  protected void DeleteCacheFiles(uint a)
  {
    for (uint version = 0U; version <= a; ++version)
    {
      string path = this.GetCachePath(version);
      if (File.Exists(path))
        File.Delete(path);
    }
  }

  /// <summary>
  /// Does nothing if data is already loaded. Otherwise it parses the current version's file and
  /// keeps it only if it has at least one note. Exceptions from reading or parsing are swallowed,
  /// so false is the only sign of failure.
  /// </summary>
  public bool LoadChartData()
  {
    if (this.chartData == null)
    {
      string path = this.GetCachePath(this.CacheVersion);
      if (File.Exists(path))
      {
        try
        {
          string input = File.ReadAllText(path);
          DbXmlReader simpleXmlReader = new DbXmlReader(input);
          simpleXmlReader.Read(false);
          string tagName = simpleXmlReader.tagName;
          this.chartData = new ChartData(simpleXmlReader);
          if (this.chartData.Notes.Count <= 0)
            this.chartData = null;
        }
        catch (Exception)
        {
        }
      }
    }
    return !object.ReferenceEquals((object) this.chartData, null);
  }

  public void ReleaseChartData()
  {
    this.chartData = null;
  }

  public bool IsChartDataLoaded
  {
    get
    {
      return !object.ReferenceEquals((object) this.chartData, null);
    }
  }

  public ChartData ChartDataContent
  {
    get
    {
      return this.chartData;
    }
  }

  /// <summary>
  /// Requires the chart to be available, its file not flagged corrupt, and MinClientVersion no
  /// higher than VersionInfo.RevisionNumber.
  /// </summary>
  public bool IsCompatible
  {
    get
    {
      if (this.IsAvailable && !this.IsChartFileCorrupt)
        return this.MinClientVersion <= VersionInfo.RevisionNumber;
      return false;
    }
  }

  public bool IsAvailable
  {
    get
    {
      // Available must be set. When SubscriptionRequired is also set, a valid subscription is required.
      if (this.HasRecord && this.ChartLink.record.Available)
        return !this.ChartLink.record.SubscriptionRequired || SubSystem<UserAccountMgr>.Instance.IsSubscriptionValid;
      return false;
    }
  }

  public bool IsChartFileCorrupt
  {
    get
    {
      return this.chartFileCorrupt;
    }
  }

  public bool IsChartFileMissing
  {
    get
    {
      return this.chartFileMissing;
    }
  }

  /// <summary>
  /// Returns the cachedOnDisk flag from the last IsCacheValid call, or false when IsOffline is
  /// true.
  /// </summary>
  public bool IsCachedOnDisk
  {
    get
    {
      if (!this.IsOffline)
        return this.cachedOnDisk;
      return false;
    }
  }

  public bool IsDownloadable
  {
    get
    {
      if (this.IsAvailable)
        return !this.IsOffline;
      return false;
    }
  }

  /// <summary>
  /// Requires the chart to be available, IsOffline to be false and no cached copy recorded on disk.
  /// </summary>
  public bool CanBeDownloaded
  {
    get
    {
      if (this.IsAvailable && !this.IsOffline)
        return !this.IsCachedOnDisk;
      return false;
    }
  }

  /// <summary>
  /// Size in bytes of the current version's file only; older versions are not counted.
  /// </summary>
  public long CalcDiskUsage()
  {
    if (!this.IsOffline)
    {
      string fileName = this.GetCachePath(this.CacheVersion);
      if (File.Exists(fileName))
        return new FileInfo(fileName).Length;
    }
    return 0L;
  }

  /// <summary>
  /// Request owned by a Chart. It downloads the chart file, or confirms the copy on disk, and
  /// reports through the base WebRequest events.
  /// </summary>
  public class CacheChartDataWebRequest : WebRequest
  {
    protected Chart OwnerChart;
    protected bool keepInMemory;

    public override void Init(EnhancedMonoBehavior behavior)
    {
      base.Init(behavior);
      // Looks up the Chart component on the GameObject of the passed behavior; Chart.Init passes
      // itself.
      this.OwnerChart = ((Component) behavior).GetComponent<Chart>();
    }

    protected override void SetupErrors()
    {
      base.SetupErrors();
      // Codes 13 to 18 match the last six CacheChartDataFailedReason values.
      this.RegisterError(13, "ACCOUNT_REQUIRED");
      this.RegisterError(14, "SUBSCRIPTION_REQUIRED");
      this.RegisterError(15, "SUBSCRIPTION_EXPIRED");
      this.RegisterError(16, "PURCHASE_REQUIRED");
      this.RegisterError(17, "UPDATE_REQUIRED");
      this.RegisterError(18, "RESTRCITED_ACCESS");
    }

    /// <summary>
    /// A valid cache succeeds at once, with no network call. In validate-only mode it also succeeds
    /// without downloading even when the cache is invalid, so callers read the Chart flags set by
    /// IsCacheValid.
    /// </summary>
    public void Execute(bool bValidateOnly, bool bKeepInMemory)
    {
      this.keepInMemory = bKeepInMemory;
      if (this.IsCacheValid())
      {
        this.SucceedTask(true);
      }
      else
      {
        string morpher;
        if (!bValidateOnly)
        {
          // The URL carries user id, the auth token ("invalid" when empty), the song receipt code
          // only when it is not empty, and the chart id.
          morpher = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("cache_chart_data") + "&user_id=" + (object) SubSystem<UserAccountMgr>.Instance.UserId + "&auth=" + (SubSystem<UserAccountMgr>.Instance.LoginAuth.Length <= 0 ? (object) "invalid" : (object) SubSystem<UserAccountMgr>.Instance.LoginAuth) + (this.OwnerChart.LinkedSong.ReceiptCode.Length <= 0 ? (object) string.Empty : (object) ("&receipt_code=" + this.OwnerChart.LinkedSong.ReceiptCode)) + "&chart_id=" + (object) this.OwnerChart.ChartId;
          this.Start(morpher, null);
        }
        else
          this.SucceedTask(true);
      }
    }

    /// <summary>
    /// Checks the download every 0.1 s and reports its progress. A body containing
    /// "&lt;NoteChart&gt;" is written to disk as the chart; any other body is parsed as a server
    /// result.
    /// </summary>
    protected override IEnumerator DoUpdate(string url, string tag = null)
    {
      string cachePath = this.OwnerChart.GetCachePath(this.OwnerChart.CacheVersion);
      if (SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
      {
        WWW www = new WWW(url);
        while (!www.isDone && www.error == null)
        {
          yield return (object) new WaitForSeconds(0.1f);
          // On abort the WWW is disposed and the loop stops; the Aborted error is reported below.
          if (this.wasAbortFlagSet)
          {
            www.Dispose();
            www = null;
            break;
          }
          this.Progress = www.progress;
        }
        if (!this.wasAbortFlagSet)
        {
          if (www.error == null)
          {
            // Unknown is reported when writing or validating the downloaded file fails.
            int resultCode = (int)CacheChartDataFailedReason.Unknown;
            try
            {
              if (www.text.Contains("<NoteChart>"))
              {
                bool writeFailed = false;
                try
                {
                  File.WriteAllText(cachePath, www.text);
                  // IsCacheValid checks the written file against ExpectedChecksum.
                  writeFailed = !this.IsCacheValid();
                }
                catch
                {
                  writeFailed = true;
                }
                // In keep-in-memory mode the chart is loaded into memory, then every version up to
                // and including the current file is deleted.
                if (this.keepInMemory)
                {
                  this.OwnerChart.LoadChartData();
                  if (this.OwnerChart.CacheVersion > 0U)
                    this.OwnerChart.DeleteCacheFiles(this.OwnerChart.CacheVersion);
                }
                else if (this.OwnerChart.CacheVersion > 0U)
                  this.OwnerChart.DeleteCacheFiles((uint) Mathf.Max(0.0f, (float) ((int) this.OwnerChart.CacheVersion - 1)));
                if (!writeFailed)
                  resultCode = WebRequest.Succeeded;
              }
              else
              {
                DbXmlReader xmlReader = new DbXmlReader(www.text);
                // A body without "<NoteChart>" is handed to the base class result handling, which
                // sets the result code.
                resultCode = this.PostResultProcessing(xmlReader);
              }
            }
            catch (Exception)
            {
              // The body could not be handled.
              resultCode = (int)CacheChartDataFailedReason.ServerFormat;
            }
            if (resultCode == WebRequest.Succeeded)
              this.SucceedTask(tag.NotNull());
            else
              this.ErrorTask(resultCode, tag.NotNull());
          }
          else
            this.ErrorTask((int)CacheChartDataFailedReason.NoServer, tag.NotNull());
        }
        else
          this.ErrorTask((int)CacheChartDataFailedReason.Aborted, tag.NotNull());
      }
      else
        this.ErrorTask((int)CacheChartDataFailedReason.NoConnection, tag.NotNull());
      // Runs at the end of every path, including aborts and errors.
      this.httpRequest = false;
    }

    /// <summary>
    /// Always returns Succeeded, whatever the reader holds.
    /// </summary>
    protected override int ParseResponse(DbXmlReader a)
    {
      return WebRequest.Succeeded;
    }

    /// <summary>
    /// Checks the current version's file and sets the owner's missing, on-disk and corrupt flags.
    /// An empty file is flagged corrupt and every version up to the current one is deleted.
    /// </summary>
    protected bool IsCacheValid()
    {
      string cachedChartDataPath = this.OwnerChart.GetCachePath(this.OwnerChart.CacheVersion);
      // Keep-in-memory mode always counts as missing, even when the file exists.
      bool flag = !this.keepInMemory && File.Exists(cachedChartDataPath);
      this.OwnerChart.chartFileMissing = !flag;
      this.OwnerChart.cachedOnDisk = flag;
      this.OwnerChart.chartFileCorrupt = false;
      if (flag)
      {
        if (new FileInfo(cachedChartDataPath).Length == 0L)
        {
          flag = false;
          this.OwnerChart.chartFileCorrupt = true;
          this.OwnerChart.DeleteCacheFiles(this.OwnerChart.CacheVersion);
        }
        else
        {
          try
          {
            // Compares the CRC32 of the file text, encoded as UTF-8, with ExpectedChecksum read as
            // hex. For example "1A2B" parses to 6699. A checksum that fails to parse, such as the
            // empty string used without a record, lands in the catch.
            if ((long) Crc32.Compute(new UTF8Encoding().GetBytes(File.ReadAllText(cachedChartDataPath))) != (long) uint.Parse(this.OwnerChart.ExpectedChecksum, NumberStyles.HexNumber))
            {
              flag = false;
              this.OwnerChart.chartFileCorrupt = true;
            }
          }
          catch
          {
            flag = false;
            this.OwnerChart.chartFileCorrupt = true;
          }
        }
      }
      return flag;
    }

    /// <summary>
    /// DoUpdate reports Aborted, NoConnection, NoServer, ServerFormat and Unknown itself. Values 13
    /// to 18 match the codes registered in SetupErrors.
    /// </summary>
    public enum CacheChartDataFailedReason
    {
      Aborted = 1,
      NoConnection = 2,
      NoServer = 3,
      ServerClosed = 4,
      ServerDatabase = 5,
      ServerFormat = 6,
      InvalidParameters = 7,
      SessionInvalid = 8,
      ClientUpdateRequired = 9,
      Unknown = 12,
      AccountRequired = 13,
      SubscriptionRequired = 14,
      SubscriptionExpired = 15,
      PurchaseRequired = 16,
      UpdateRequired = 17,
      RestrcitedAccess = 18,
    }
  }

  /// <summary>
  /// Called with true by OnCacheSucceeded and with false by OnCacheFailed.
  /// </summary>
  public delegate void CacheChartDataFinished(Chart c, bool succeeded);
}
