using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Song selection. The enabled songs are shown as covers, sorted by the user's sort method and
/// filtered by content type and by the preferred difficulty, which the difficulty toggles set. The
/// selected song plays its preview, and choosing it configures its chart and opens SongDetails.
/// </summary>
public class SongSelect : Common_Back<SongSelect>
{
	#region Types

	public class LstSongCoverItm : ItemList<Song, LstSongCoverItm>.Item
	{
		public Btn BtnSelect;

		public LstSongCoverItm()
		{
			// The label reads Data each time it is evaluated, so a cover shows its current song's
			// title, or "" when it has none.
			BtnSelect = new Btn(new Label2(() => Data != null ? Data.Title2 : string.Empty), OnSelectPressed);
		}

		void OnSelectPressed(Btn btn)
		{
			// Pressing the cover that is already selected does nothing and plays no sound.
			if (!IsSelected())
			{
				SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
				Select();
			}
		}
	}

	#endregion	// Types



	#region Fields

	public Label2 LblWindowTitle;
	public Label2 LblSongTitle;
	public Label2 LblSongArtist;
	public Label2 LblBPM;
	public Label2 LblSongBPM;
	public Label2 LblSortMethod;
	public Label2 LblEmptyListTitle;
	public Label2 LblEmptyListSubtitle;

	public Toggle TglEasy;
	public Toggle TglHard;
	public Toggle TglMaster;
	public Toggle TglWild;

	public Toggle TglFilterFree;
	public Toggle TglFilterPremium;
	public Toggle TglFilterSubscription;

	public Toggle TglSortBPM;
	public Toggle TglSortTitle;
	public Toggle TglSortArtist;
	public Toggle TglSortGenre;
	public Toggle TglSortDate;
	public Toggle TglSortDifficulty;
	public Toggle TglSortPopularity;
	public TglGroup PopupTglGroupSort;

	public Btn BtnRandom;
	public Btn BtnSelectSong;
	public Btn BtnSelectLeft;
	public Btn BtnSelectRight;

	public ItemList<Song, LstSongCoverItm> LstCovers;

	public Song selectedSong;

	bool m_ShowFree = true;
	bool m_ShowPremium = true;
	bool m_ShowSubscription = true;

	#endregion	// Fields



	#region Accessors

	public bool SongListEmtpy
	{
		get { return LstCovers.Count == 0; }
	}

	public Song LoadedSong
	{
		get { return selectedSong; }
	}

	#endregion	// Accessors



	#region State

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		LblWindowTitle = new Label2(() => Localize.GetText("SONG_SELECT_TITLE"));
		LblSongTitle = new Label2(() => selectedSong != null ? selectedSong.Title2 : string.Empty);
		LblSongArtist = new Label2(() => selectedSong != null ? selectedSong.Artist2 : string.Empty);
		LblBPM = new Label2(() => Localize.GetText("SONG_BPM_LBL"));
		// The BPM is truncated, not rounded, so 127.9 shows as "127".
		LblSongBPM = new Label2(() => selectedSong != null ? ((int)selectedSong.Bpm).ToString() : string.Empty);
		LblSortMethod = new Label2(() => Localize.GetText(GetSortMethodKey(SubSystem<UserAccountMgr>.Instance.SongSort)));
		LblEmptyListTitle = new Label2(() => Localize.GetText("SONG_SELECT_EMPTY_TITLE"));
		LblEmptyListSubtitle = new Label2(() => Localize.GetText("SONG_SELECT_EMPTY_MSG"));

		TglEasy = NewDifficultyToggle("DIFFICULTY_EASY", Song.Difficulty.Easy);
		TglHard = NewDifficultyToggle("DIFFICULTY_HARD", Song.Difficulty.Hard);
		TglMaster = NewDifficultyToggle("DIFFICULTY_MASTER", Song.Difficulty.Master);
		TglWild = NewDifficultyToggle("DIFFICULTY_WILD", Song.Difficulty.Wild);

		// Each filter field is set before OnFilterChanged, because its RebuildCovers reads the
		// field through IsShown.
		TglFilterFree = new Toggle(new Label2(() => Localize.GetText("FREE_CONTENT")), () => m_ShowFree, (bool selected) => { m_ShowFree = selected; OnFilterChanged(selected); return m_ShowFree; });
		TglFilterPremium = new Toggle(new Label2(() => Localize.GetText("PREMUIM_CONTENT")), () => m_ShowPremium, (bool selected) => { m_ShowPremium = selected; OnFilterChanged(selected); return m_ShowPremium; });
		TglFilterSubscription = new Toggle(new Label2(() => Localize.GetText("SUBSCRIPTION_EXCLUSIVE_CONTENT")), () => m_ShowSubscription, (bool selected) => { m_ShowSubscription = selected; OnFilterChanged(selected); return m_ShowSubscription; });

		TglSortBPM = NewSortToggle(Song.SortMethod.BPM);
		TglSortTitle = NewSortToggle(Song.SortMethod.Title);
		TglSortArtist = NewSortToggle(Song.SortMethod.Artist);
		TglSortGenre = NewSortToggle(Song.SortMethod.Genre);
		TglSortDate = NewSortToggle(Song.SortMethod.Date);
		TglSortDifficulty = NewSortToggle(Song.SortMethod.Difficulty);
		TglSortPopularity = NewSortToggle(Song.SortMethod.Popularity);
		// GetSortToggle indexes this array by the SortMethod value, so the order here must follow
		// the enum's numbering.
		PopupTglGroupSort = new TglGroup(new Toggle[] { TglSortBPM, TglSortTitle, TglSortArtist, TglSortGenre, TglSortDate, TglSortDifficulty, TglSortPopularity }, GetSortToggle);

		BtnRandom = new Btn(new Label2(() => Localize.GetText("SONG_SELECT_RANDOM_BTN")), OnRandomPressed);
		BtnSelectSong = new Btn(new Label2(() => Localize.GetText("START_BTN")), OnSelectSongPressed);
		BtnSelectLeft = new Btn(new Label2(() => "<"), (Btn btn) => { MoveSelection(-1); });
		BtnSelectRight = new Btn(new Label2(() => ">"), (Btn btn) => { MoveSelection(1); });

		LstCovers = new ItemList<Song, LstSongCoverItm>(GetSongs, null);
		LstCovers.OnSelectionChanged += OnSelectionChanged;
	}

	public override void EnterState(StateBase priorState)
	{
		// This re-enables the buttons that OnSelectSongPressed and OnBackPressed disable when
		// leaving.
		BtnSelectSong.Enabled = true;
		BtnBack.Enabled = true;

		RebuildCovers();

		base.EnterState(priorState);
	}

	public override void ExitState(StateBase nextState)
	{
		if (selectedSong != null)
		{
			selectedSong.StopMusicPreview();
		}

		base.ExitState(nextState);
	}

	#endregion	// State



	#region Songs

	List<Song> GetSongs()
	{
		// FindAll returns a new list, so the sort below leaves EnabledSongs in its own order.
		List<Song> songs = SubSystem<LibraryMgr>.Instance.EnabledSongs.FindAll(IsShown);
		songs.Sort(GetComparer(SubSystem<UserAccountMgr>.Instance.SongSort));
		return songs;
	}

	bool IsShown(Song song)
	{
		// A song without a chart record at the preferred difficulty is hidden, whatever the
		// content filters say.
		if (!song.GetChart(SubSystem<UserAccountMgr>.Instance.PreferredDifficulty).HasRecord)
		{
			return false;
		}

		switch (song.ContentType2)
		{
			case Song.ContentType.Free:
				return m_ShowFree;
			case Song.ContentType.Premium:
				return m_ShowPremium;
			// Every content type other than Free and Premium follows the subscription filter.
			default:
				return m_ShowSubscription;
		}
	}

	static IComparer<Song> GetComparer(Song.SortMethod method)
	{
		switch (method)
		{
			case Song.SortMethod.BPM:
				return new SongCmpByBPM();
			case Song.SortMethod.Artist:
				return new SongCmpByArtist();
			case Song.SortMethod.Genre:
				return new SongCmpByGenre();
			case Song.SortMethod.Date:
				return new SongCmpByDate();
			case Song.SortMethod.Difficulty:
				return new SongCmpByDifficulty();
			case Song.SortMethod.Popularity:
				return new SongCmpByPopularity();
			// Title is also the fallback for any other method value.
			default:
				return new SongCmpByTitle();
		}
	}

	static string GetSortMethodKey(Song.SortMethod method)
	{
		// This builds the localization key: SortMethod.BPM gives "SORT_BY_BPM", and Title gives
		// "SORT_BY_TITLE".
		return "SORT_BY_" + method.ToString().ToUpperInvariant();
	}

	/// <summary>
	/// Builds the covers again and keeps the selected song selected when it is still listed,
	/// otherwise the song being played, otherwise the first cover (none when the list is empty).
	/// </summary>
	void RebuildCovers()
	{
		// The song is taken before the rebuild so that it can be found again in the new list.
		Song keep = selectedSong != null ? selectedSong : SubSystem<GameplayMgr>.Instance.CurrentSong;

		LstCovers.Rebuild();

		int index = LstCovers.FindIndex((ItemList.ItmBase item) => ItemList.CastItem<LstSongCoverItm>(item).Data == keep);
		LstCovers.Select(index >= 0 ? index : 0);
		// This is called directly as well as through the event, and it returns early for a song
		// already selected, so the preview is not restarted.
		OnSelectionChanged(null, ItemList.CastItem<LstSongCoverItm>(LstCovers.GetItem(LstCovers.SelectedIndex)));
	}

	void OnSelectionChanged(ItemList<Song, LstSongCoverItm>.Item prior, ItemList<Song, LstSongCoverItm>.Item selected)
	{
		Song song = selected != null ? selected.Data : null;
		// For the same song, the preview keeps playing rather than restarting.
		if (song == selectedSong)
		{
			return;
		}

		if (selectedSong != null)
		{
			selectedSong.StopMusicPreview();
		}

		selectedSong = song;

		if (selectedSong != null)
		{
			selectedSong.PlayMusicPreview();
		}
	}

	void MoveSelection(int step)
	{
		if (LstCovers.Count == 0)
		{
			return;
		}

		SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
		// The index wraps both ways: with 5 covers, index 0 and step -1 give 4, and index 4 and
		// step 1 give 0.
		int index = (LstCovers.SelectedIndex + step + LstCovers.Count) % LstCovers.Count;
		LstCovers.Select(index);
	}

	#endregion	// Songs



	#region Toggles

	Toggle NewDifficultyToggle(string key, Song.Difficulty difficulty)
	{
		return new Toggle(new Label2(() => Localize.GetText(key)),
			() => SubSystem<UserAccountMgr>.Instance.PreferredDifficulty == difficulty,
			(bool selected) =>
			{
				// Only a change to another difficulty rebuilds; turning off the current one is
				// refused, since the value returned still reports it as selected.
				if (selected && SubSystem<UserAccountMgr>.Instance.PreferredDifficulty != difficulty)
				{
					SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
					SubSystem<UserAccountMgr>.Instance.PreferredDifficulty = difficulty;
					RebuildCovers();
				}
				return SubSystem<UserAccountMgr>.Instance.PreferredDifficulty == difficulty;
			});
	}

	Toggle NewSortToggle(Song.SortMethod method)
	{
		return new Toggle(new Label2(() => Localize.GetText(GetSortMethodKey(method))), null,
			(bool selected) =>
			{
				if (selected && SubSystem<UserAccountMgr>.Instance.SongSort != method)
				{
					SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
					SubSystem<UserAccountMgr>.Instance.SongSort = method;
					RebuildCovers();
				}
				return selected;
			});
	}

	Toggle GetSortToggle()
	{
		return PopupTglGroupSort.Toggles[(int)SubSystem<UserAccountMgr>.Instance.SongSort];
	}

	void OnFilterChanged(bool selected)
	{
		if (selected)
		{
			SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
		}
		else
		{
			SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();
		}

		RebuildCovers();
	}

	#endregion	// Toggles



	#region Buttons

	void OnRandomPressed(Btn btn)
	{
		if (LstCovers.Count > 0)
		{
			SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
			// Unity's int Random.Range excludes the maximum, so the index runs from 0 to Count -
			// 1.
			LstCovers.Select(Random.Range(0, LstCovers.Count));
		}
	}

	/// <summary>
	/// Configures the selected song's chart of the preferred difficulty and opens SongDetails; a
	/// song with no such chart plays the error sound.
	/// </summary>
	void OnSelectSongPressed(Btn btn)
	{
		Chart chart = selectedSong != null ? selectedSong.GetChart(SubSystem<UserAccountMgr>.Instance.PreferredDifficulty) : null;
		if (chart == null || !chart.HasRecord)
		{
			SubSystem<AudioMgr>.Instance.SFX.Error.Play();
			return;
		}

		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
		// The button stays disabled until EnterState runs again, so a second press cannot
		// configure another chart.
		BtnSelectSong.Enabled = false;
		SubSystem<GameplayMgr>.Instance.Configure(chart);
		StateMachine.GotoState(State<SongDetails>.Instance);
	}

	protected override void OnBackPressed()
	{
		SubSystem<AudioMgr>.Instance.SFX.Back.Play();
		BtnBack.Enabled = false;
		StateMachine.GotoState(State<MainMenu>.Instance);
	}

	#endregion	// Buttons
}
