/*
 * Downloads song data in two phases and shows progress while it runs. The first phase caches
 * previews. The second, started from the preview completion event, caches all content for the
 * songs. LibraryMgr drives both phases through events that this state subscribes to on entry and
 * unsubscribes from on exit. Those events update the current song name, advance the phase, or move
 * the machine to finished, failed or aborted states. The abort button asks the library to skip
 * downloads, and the label delegates read the same fields to show the current phase, song and
 * abort status.
 */
using UnityEngine;
using Game;

public class AutoUpdate_CacheSongs : State<AutoUpdate_CacheSongs>
{
	public Label2 LblTitle;
	public Label2 LblMessage;
	public Label2 LblSubAction;
	public Label2 LblAbort;
	public Btn BtnAbort;

	/// <summary>
	/// cachePhase only moves forward: it is reset to CacheAllHeaders on entry and set to
	/// CacheEntitledContent when previews finish.
	/// </summary>
	protected enum CachePhase
	{
		CacheAllHeaders,
		CacheEntitledContent,
	}

	protected CachePhase cachePhase;
	protected bool hasFinishedCaching;
	/// <summary>
	/// Holds the name of the song being cached, or empty between songs. Both phases' start and
	/// finish events share the same two handlers.
	/// </summary>
	protected string currentSongName = string.Empty;
	protected bool isAborting = false;

    public override void Init(StateMachine sm)
    {
		base.Init(sm);
		
		LblTitle = new Label2(() => Localize.GetText("AUTO_UPDATE_CACHE_TITLE"));
		// While aborting, the phase message is replaced by the validating message.
		LblMessage = new Label2(() => 
		                     {
								if (isAborting)
								{
									return Localize.GetText("AUTO_UPDATE_VALIDING_CONTENT_MSG");
								}
								else
								{
									switch (cachePhase)
									{
									case CachePhase.CacheAllHeaders: return Localize.GetText("AUTO_UPDATE_CACHE_HEADER_MSG");
									case CachePhase.CacheEntitledContent: return Localize.GetText("AUTO_UPDATE_CACHE_ENTITLED_SOURCE_MSG");
									}
									
									return string.Empty;
								}
							});
		
		LblSubAction = new Label2(() => 
		{
			// With no song in progress, the localized syncing text fills the placeholder.
			if (string.IsNullOrEmpty(PhaseLabel))
			{
				return Localize.GetText("AUTO_UPDATE_CACHE_SONG_PREVIEW").Replace("{1}", Localize.GetText("SYNCING"));
			}
			
			return Localize.GetText("AUTO_UPDATE_CACHE_SONG_PREVIEW").Replace("{1}", PhaseLabel);
		});
		
		LblAbort = new Label2(() =>
			{
				if (isAborting)
				{
					return Localize.GetText("SKIP_UPDATES_LBL");
				}
				else
				{
					return string.Empty;
				}
			});

		BtnAbort = new Btn(new Label2(() => Localize.GetText("SKIP_UPDATES_BTN")), new Btn.BtnPressEvent(OnAbort));

		// Register for mashing
		MashButtonRegistry.RegisterMashButton(BtnAbort, 1.0f, 360.0f, 0.5f, 2.0f);
    }
	
	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);
		
		cachePhase = CachePhase.CacheAllHeaders;
		
		// Register for events
		SubSystem<LibraryMgr>.Instance.OnStartCachePreview += OnSongCacheStarted;
		SubSystem<LibraryMgr>.Instance.OnFinishCachePreview += OnSongCacheFinished;
		SubSystem<LibraryMgr>.Instance.OnFinishedAllCachePreviews += OnAllPreviewsCached;
		SubSystem<LibraryMgr>.Instance.OnFullyAbortedCacheAllPreviews += OnCachePreviewsAborted;

		SubSystem<LibraryMgr>.Instance.OnStartCacheSongAllContent += OnSongCacheStarted;
		SubSystem<LibraryMgr>.Instance.OnFinishCacheSongAllContent += OnSongCacheFinished;
		SubSystem<LibraryMgr>.Instance.OnFinishedCacheAllSongsAllContent += OnAllContentCached;
		SubSystem<LibraryMgr>.Instance.OnFullyAbortedCacheAllContent += OnCacheContentAborted;

		// Reset button
		BtnAbort.Enabled = true;
		BtnAbort.Hidden = false;
		isAborting = false;

		// Request to cache all previews
		if (SubSystem<LibraryMgr>.Instance.CachePreviews() == false)
		{
			// The request was not accepted
			StateMachine.GotoState(State<AutoUpdate_CacheSongsFailed>.Instance);
			return;
		}
	}

	private void OnCachePreviewsAborted()
	{
		StateMachine.GotoState(State<AutoUpdate_Aborted>.Instance);
	}
	
	private void OnCacheContentAborted()
	{
		StateMachine.GotoState(State<AutoUpdate_Aborted>.Instance);
	}

	/// <summary>
	/// Detaching all eight handlers stops later library events from moving the machine after this
	/// state has been left.
	/// </summary>
	public override void ExitState (StateBase nextState)
	{
		// Deregister from events
		SubSystem<LibraryMgr>.Instance.OnStartCachePreview -= OnSongCacheStarted;
		SubSystem<LibraryMgr>.Instance.OnFinishCachePreview -= OnSongCacheFinished;
		SubSystem<LibraryMgr>.Instance.OnFinishedAllCachePreviews -= OnAllPreviewsCached;
		SubSystem<LibraryMgr>.Instance.OnFullyAbortedCacheAllPreviews -= OnCachePreviewsAborted;

		SubSystem<LibraryMgr>.Instance.OnStartCacheSongAllContent -= OnSongCacheStarted;
		SubSystem<LibraryMgr>.Instance.OnFinishCacheSongAllContent -= OnSongCacheFinished;
		SubSystem<LibraryMgr>.Instance.OnFinishedCacheAllSongsAllContent -= OnAllContentCached;
		SubSystem<LibraryMgr>.Instance.OnFullyAbortedCacheAllContent -= OnCacheContentAborted;

		hasFinishedCaching = false;
		base.ExitState (nextState);
	}

	public void OnAbort(Btn btn)
	{		
		// Only allow once
		if (isAborting == false)
		{
			SubSystem<AudioMgr>.Instance.SFX.Play(SystemSFX.Cue.YesCue);
			
			// Disable the button
			BtnAbort.Enabled = false;
			BtnAbort.Hidden = true;

			isAborting = true;
			
			// Skip the downloading process
			if (cachePhase == CachePhase.CacheAllHeaders)
			{
				SubSystem<LibraryMgr>.Instance.SkipDownloads();
			}
			else if (cachePhase == CachePhase.CacheEntitledContent)
			{
				SubSystem<LibraryMgr>.Instance.SkipDownloads();
			}
		}
	}
	
	protected void OnAllPreviewsCached()
	{
		cachePhase = CachePhase.CacheEntitledContent;

		// Cache all content of the songs
		if (SubSystem<LibraryMgr>.Instance.CacheAllContnet(SongArrayHolder.Songs) == false)
		{
			// The request was not accepted
			StateMachine.GotoState(State<AutoUpdate_CacheSongsFailed>.Instance);
			return;
		}
		else if (isAborting)
		{
			// In this phase, abort
			SubSystem<LibraryMgr>.Instance.SkipDownloads();
		}
	}
	
	protected void OnAllContentCached()
	{
		// Done
		StateMachine.GotoState(State<AutoUpdate_Finished>.Instance);
	}
	
	protected void OnSongCacheStarted(string songName)
	{
		currentSongName = songName;
	}
	
	protected void OnSongCacheFinished(string songName)
	{
		currentSongName = string.Empty;
	}
	
	public string CurrentSongName
	{
		get
		{
			return currentSongName;
		}
	}
	
	/// <summary>
	/// Progress within the current phase, read from the library counter that matches it.
	/// </summary>
	public float CurrentProgress
	{
		get
		{
			switch (cachePhase)
			{
			case CachePhase.CacheAllHeaders: return SubSystem<LibraryMgr>.Instance.CachePreviewProgress;
			case CachePhase.CacheEntitledContent: return SubSystem<LibraryMgr>.Instance.CacheAllProgress;
			}
			
			return 1.0f;
		}
	}
	
	/// <summary>
	/// Song-level progress for the current phase, reported separately from CurrentProgress.
	/// </summary>
	public float OverallProgress
	{
		get
		{
			switch (cachePhase)
			{
			case CachePhase.CacheAllHeaders: return SubSystem<LibraryMgr>.Instance.CachePreviewSongProgress;
			case CachePhase.CacheEntitledContent: return SubSystem<LibraryMgr>.Instance.CacheAllChartProgress;
			}
			
			return 1.0f;
		}
	}
	
	/// <summary>
	/// Builds the song name plus a suffix for the item being cached. For example, "X" during the
	/// content phase while the library reports CacheChartHard gives "X - Hard Chart". During the
	/// preview phase it always appends " - Preview". With no current song it returns empty.
	/// </summary>
	protected string PhaseLabel
	{
		get
		{
			if (string.IsNullOrEmpty(currentSongName) == false)
			{
				switch (cachePhase)
				{
				case CachePhase.CacheAllHeaders:
					return currentSongName + " - Preview" ;
				
				case CachePhase.CacheEntitledContent:
					string cacheItemStr = string.Empty;
					switch (SubSystem<LibraryMgr>.Instance.CurrentCacheAllContentPhase)
					{
					case LibraryMgr.CacheAllContentPhase.CacheHeader:
						cacheItemStr = " - Preview";
						break;							
					case LibraryMgr.CacheAllContentPhase.CacheSource:
						cacheItemStr = " - Song";
						break;							
					case LibraryMgr.CacheAllContentPhase.CacheChartEasy:
						cacheItemStr = " - Easy Chart";
						break;							
					case LibraryMgr.CacheAllContentPhase.CacheChartHard:
						cacheItemStr = " - Hard Chart";
						break;							
					case LibraryMgr.CacheAllContentPhase.CacheChartMaster:
						cacheItemStr = " - Master Chart";
						break;							
					case LibraryMgr.CacheAllContentPhase.CacheChartWild:
						cacheItemStr = " - Wild Chart";
						break;
					}
					
					return currentSongName + cacheItemStr;
				}
			}
			
			return string.Empty;
		}
	}

	public bool IsAborting
	{
		get
		{
			return isAborting;
		}
	}
}
