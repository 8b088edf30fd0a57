using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Main menu and song selection flows, driven from a fresh start through the guest setup.
	/// </summary>
	public class MenuTests
	{
		/// <summary>A fresh start through the guest setup to the main menu (the server has accounts for none).</summary>
		public static void GuestToMainMenu(Program program)
		{
			program.Until("SelectLanguage");
			// Each 0.3 second wait lets the next button's cool-down pass.
			program.Do("press BtnOK", "wait 0.3", "press BtnPlayAsGuest", "wait 0.3", "press BtnYes");
			program.Until("AccountSettings_GuestAccountVerifyAge");
			program.Do("press BtnOldEnough");
			program.Until("AccountSettings_ShowGuestTermsOfService");
			program.Do("press TglVerify", "wait 0.3", "press BtnAccept");
			program.Until("AccountSettings_ShowGuestEndUserLicenceAgreement");
			program.Do("press TglVerify", "wait 0.3", "press BtnAccept");
			program.Until("MainMenu", 20);
		}

		static string[] Covers()
		{
			ItemList<Song, SongSelect.LstSongCoverItm> covers = State<SongSelect>.Instance.LstCovers;
			// The titles come back in the list's current order, so sorts and filters can be
			// compared directly.
			return Enumerable.Range(0, covers.Count).Select(i => ItemList.CastItem<SongSelect.LstSongCoverItm>(covers.GetItem(i)).Data.Title2).ToArray();
		}

		static void Back(Program program, string to)
		{
			// The wait lets BtnBack cool down. The target state must then be reached within one
			// second.
			program.Do("wait 0.3", "press BtnBack");
			program.Until(to, 1);
		}

		[Fact]
		public void TheMainMenuPlaysTitleMusicAndItsButtonsGoWhereTheCodeSendsThemAndBackAgain()
		{
			using (Program program = new Program(offline: false))
			{
				GuestToMainMenu(program);
				// Single throws unless exactly one AudioSource named Title sits under a
				// SystemLoops parent.
				AudioSource title = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.gameObject.name == "Title" && s.transform.parent.GetComponent<SystemLoops>() != null);
				Assert.True(title.isPlaying);

				// The title music stops in song selection and resumes on the way back.
				program.Do("press BtnStart");
				program.Until("SongSelect", 1);
				Assert.False(title.isPlaying);
				Back(program, "MainMenu");
				Assert.True(title.isPlaying);

				program.Do("press BtnWebsite");
				Assert.True(State<ReRaveDotCom>.Instance.IsActive);
				Back(program, "MainMenu");

				program.Do("press BtnScores");
				program.Until("ScoreOverview", 1);
				program.Do("press BtnRankings");
				program.Until("ScoreOverview_OverallRankings", 1);
				Back(program, "ScoreOverview");
				Back(program, "MainMenu");

				program.Do("press BtnSettings");
				program.Until("Settings_Game", 1);
				Back(program, "MainMenu");

				// Credits is entered by a direct call, not a button press.
				State<MainMenu>.Instance.ChooseCredits(null);
				Credits credits = State<Credits>.Instance;
				Assert.True(credits.IsActive);
				Assert.Equal(VersionInfo.VersionString, credits.LblVersion.text);
				Assert.StartsWith("Ver ", credits.LblVersion.text);
				Assert.Equal(VersionInfo.CopyrightString, credits.LblCopyright.text);
				Assert.StartsWith("Copyright", credits.LblCopyright.text);
				Back(program, "MainMenu");

				program.Do("wait 0.3", "press BtnMarketplace");
				// The marketplace opens over the menu: Marketplace_Inactive is left while MainMenu
				// stays active.
				Assert.True(program.RunUntil(() => !State<Marketplace_Inactive>.Instance.IsActive, 1));
				Assert.True(State<MainMenu>.Instance.IsActive);
				program.Until("Marketplace_ShowOffers");
				program.Do("press Marketplace_ShowOffers.BtnBack");
				program.Until("Marketplace_Inactive");

				program.Do("wait 0.3", "press BtnAwards");
				Assert.True(State<MainMenu>.Instance.IsActive);

				// After the update pass the menu is usable again, with Start enabled.
				program.Do("press BtnUpdate");
				Assert.True(State<AutoUpdate>.Instance.IsActive);
				program.Until("MainMenu", 20);
				Assert.True(State<MainMenu>.Instance.BtnStart.Enabled);
			}
		}

		[Fact]
		public void SongSelectionSortsAndFiltersTheServersSongsAndLeadsWithTheChosenChartToSongDetails()
		{
			using (Program program = new Program(offline: false))
			{
				GuestToMainMenu(program);
				program.Do("press BtnStart");
				program.Until("SongSelect", 1);
				SongSelect select = State<SongSelect>.Instance;
				// The default sort is BPM, and the first cover is selected, showing its BPM.
				Assert.Equal(new[] { "Nightfall", "Metronome", "Offbeat", "Pulse", "Solstice" }, Covers());
				Assert.Equal("BPM", select.LblSortMethod.text);
				Assert.Equal("Nightfall", select.LblSongTitle.text);
				Assert.Equal("96", select.LblSongBPM.text);

				program.Do("press TglSortTitle");
				// Re-sorting moves Nightfall but keeps it selected.
				Assert.Equal(new[] { "Metronome", "Nightfall", "Offbeat", "Pulse", "Solstice" }, Covers());
				Assert.Equal("Title", select.LblSortMethod.text);
				Assert.Equal("Nightfall", select.LblSongTitle.text);
				program.Do("press TglSortArtist");
				Assert.Equal(new[] { "Stand-in", "Stand-in", "Vesper" }, Enumerable.Range(0, 3).Select(i => ItemList.CastItem<SongSelect.LstSongCoverItm>(select.LstCovers.GetItem(i)).Data.Artist2));
				Assert.Equal("Nightfall", Covers()[2]);
				program.Do("press TglSortDifficulty");
				Assert.Equal(new[] { "Offbeat", "Nightfall", "Metronome", "Pulse", "Solstice" }, Covers());
				program.Do("press TglSortBPM");
				Assert.Equal(new[] { "Nightfall", "Metronome", "Offbeat", "Pulse", "Solstice" }, Covers());

				program.Do("press TglFilterFree");
				// The free filter shows 2 of the 5 songs and moves the selection to the first
				// shown. The second press, after a cool-down, restores all 5.
				Assert.Equal(new[] { "Offbeat", "Solstice" }, Covers());
				Assert.Equal("Offbeat", select.LblSongTitle.text);
				program.Do("wait 0.3", "press TglFilterFree");
				Assert.Equal(5, Covers().Length);

				program.Do("press TglHard");
				Assert.Equal(new[] { "Metronome" }, Covers());
				Assert.Equal("Metronome", select.LblSongTitle.text);
				program.Do("press TglWild");
				// With no song left the title is empty and Select does nothing.
				Assert.Empty(Covers());
				Assert.Equal("", select.LblSongTitle.text);
				program.Do("press BtnSelectSong");
				Assert.True(select.IsActive);

				program.Do("wait 0.3", "press TglHard", "wait 0.3", "press BtnSelectSong");
				Assert.True(State<SongDetails>.Instance.IsActive);
				Assert.True(State<SongDetails_Base>.Instance.IsActive);
				// The chosen chart's difficulty follows the pressed difficulty toggle.
				Assert.Equal("Metronome", State<SongDetails>.Instance.SelectedSong.Title2);
				Assert.Equal(Song.Difficulty.Hard, State<SongDetails>.Instance.SelectedSongDifficulty);
				Back(program, "SongSelect");
				// Returning from the details keeps the chosen song selected.
				Assert.Equal("Metronome", select.LblSongTitle.text);
			}
		}

		[Fact]
		public void SongDetailsRankTheSongsPopularityByTheirPlays()
		{
			using (Program program = new Program(offline: false))
			{
				GuestToMainMenu(program);
				// The plays are recorded on the server directly: 2 for chart 41 and 1 for chart
				// 11. The expected ranking follows the play counts.
				SettingsTests.Get(program, "action=register&username=bob_2&email=bob_2@example.com&password=secret12&terms_id=1&eula_id=1");
				SettingsTests.As(program, "bob_2", "sync_score&chart_id=41&scoring_version=1&points=600&play_count=2");
				SettingsTests.As(program, "bob_2", "sync_score&chart_id=11&scoring_version=1&points=600&play_count=1");
				// Only an update pass brings the new play counts to the client.
				program.Do("wait 0.3", "press BtnUpdate");
				program.Until("AutoUpdate_Finished", 20);
				program.Until("MainMenu", 20);

				foreach (var song in new[] { ("Pulse", "1st"), ("Metronome", "2nd") })
				{
					program.Do("wait 0.3", "press BtnStart");
					program.Until("SongSelect", 1);
					// The index is looked up by title because the sort order decides each cover's
					// position.
					program.Do("wait 0.3", "select LstCovers " + Array.IndexOf(Covers(), song.Item1), "press BtnSelectSong");
					program.Until("SongDetails_Base", 1);
					program.Do("wait 0.3", "press BtnInfo");
					program.Until("SongDetails_Info", 1);
					Assert.Equal(song.Item1, State<SongDetails>.Instance.SelectedSong.Title2);
					Assert.Equal(song.Item2, State<SongDetails_Info>.Instance.LblPopularity.text);
					Back(program, "SongDetails_Base");
					Back(program, "MainMenu");
				}
			}
		}

		[Fact]
		public void AnOfflineStartWithNoCachedSongsShowsTheEmptySongListAndHowToPlayWithNoTutorialLeavesTheMenuUsable()
		{
			using (Program program = new Program(offline: true))
			{
				program.Until("SelectLanguage");
				program.Do("press BtnOK", "wait 0.3", "press BtnPlayAsGuest", "wait 0.3", "press BtnYes");
				// Offline, the guest setup skips the age and terms screens and stops at the failed
				// sync.
				program.Until("AutoUpdate_SyncInfoFailed");
				program.Do("press BtnOK");
				program.Until("MainMenu", 20);
				UIXSongSelect panel = UnityEngine.Object.FindObjectOfType<UIXSongSelect>();

				program.Do("press BtnStart");
				Assert.True(program.RunUntil(() => panel.IsVisible, 1));
				program.Do("wait 0.1");
				Assert.True(State<SongSelect>.Instance.SongListEmtpy);
				Assert.True(panel.EmptySongListText.activeSelf);
				Assert.False(panel.LstCovers.gameObject.activeSelf);
				Assert.Equal("No Songs", panel.LblEmptyListTitle.Label.text);
				Assert.Equal("", panel.SongTitleLbl.Label.text);

				// None of these buttons leaves song selection while the list is empty.
				program.Do("press BtnSelectSong", "press BtnSelectRight", "press BtnRandom");
				Assert.True(State<SongSelect>.Instance.IsActive);
				Back(program, "MainMenu");

				// With no tutorial, How To Play leaves the menu active, and Start still works.
				program.Do("wait 0.3", "press BtnHowToPlay", "wait 0.3");
				Assert.True(State<MainMenu>.Instance.IsActive);
				program.Do("press BtnStart");
				program.Until("SongSelect", 1);
			}
		}

		[Fact]
		public void EnteringTheMainMenuChecksTheAwardsOfASignedInPlayer()
		{
			using (Program program = new Program(offline: false))
			{
				List<AwardCheckTriggers> checks = new List<AwardCheckTriggers>();
				// AwardsMgr.Instance is null until the manager exists. The handler is added before
				// SelectLanguage so the check on entering the menu is caught.
				Assert.True(program.RunUntil(() => AwardsMgr.Instance != null));
				AwardsMgr.Instance.OnCheckAwardsFinished += checks.Add;
				program.Until("SelectLanguage");
				program.Do("press BtnOK", "wait 0.3", "press BtnNewAccount", "wait 0.3",
					"type InptUsername ann_1", "type InptEmailAddress ann@example.com",
					"type InptChoosePassword secret12", "type InptConfirmPassword secret12", "press BtnRegister");
				program.Until("AccountSettings_CreateAccountVerifyAge");
				program.Do("press BtnOldEnough");
				program.Until("AccountSettings_ShowTermsOfService");
				program.Do("press TglVerify", "wait 0.3", "press BtnAccept");
				program.Until("AccountSettings_ShowEndUserLicenceAgreement");
				program.Do("press TglVerify", "wait 0.3", "press BtnAccept");
				program.Until("AccountSettings_CreateAccountSucceeded");
				program.Do("press BtnOK");
				program.Until("MainMenu", 20);
				// The award check can finish after the menu is entered, so up to two seconds are
				// allowed.
				Assert.True(program.RunUntil(() => checks.Contains(AwardCheckTriggers.OnEnterMainMenu), 2));
			}
		}
	}
}
