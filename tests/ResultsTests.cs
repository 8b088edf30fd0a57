// After a played chart: the best saved and the score synced with the server stand-in, level-up
// and rank-up, the results screen, continue and replay, the ranking pages, the awards and the share
// options, each driven from the program's start with the start's typed commands. The chart is played by
// autoplay (Playspace.AutoPlay), to its end or ended early from the pause menu.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ResultsTests
	{
		#region Helpers

		/// <summary>Starts the program and registers through the start's screens; ends in the main menu, logged in.</summary>
		static Program Registered(string username, string serverData = null)
		{
			return ToMainMenu(serverData, p =>
			{
				p.Do("press BtnOK", "wait 0.3", "press BtnNewAccount", "type InptUsername " + username, "type InptEmailAddress " + username + "@example.com",
					"type InptChoosePassword secret12", "type InptConfirmPassword secret12", "press BtnRegister");
				Answer(p, "AccountSettings_CreateAccountVerifyAge", "press BtnOldEnough");
				Answer(p, "AccountSettings_ShowTermsOfService", "press TglVerify", "press BtnAccept");
				Answer(p, "AccountSettings_ShowEndUserLicenceAgreement", "press TglVerify", "press BtnAccept");
				Answer(p, "AccountSettings_CreateAccountSucceeded", "press BtnOK");
			});
		}

		/// <summary>Starts the program and plays as a guest through the start's screens; ends in the main menu.</summary>
		static Program Guest()
		{
			return ToMainMenu(null, p =>
			{
				p.Do("press BtnOK", "wait 0.3", "press BtnPlayAsGuest");
				Answer(p, "AccountSettings_Guest", "press BtnYes");
				Answer(p, "AccountSettings_GuestAccountVerifyAge", "press BtnOldEnough");
				Answer(p, "AccountSettings_ShowGuestTermsOfService", "press TglVerify", "press BtnAccept");
				Answer(p, "AccountSettings_ShowGuestEndUserLicenceAgreement", "press TglVerify", "press BtnAccept");
			});
		}

		static Program ToMainMenu(string serverData, System.Action<Program> fromLanguage)
		{
			Program p = new Program(offline: false, serverData: serverData);
			try
			{
				p.Until("SelectLanguage");
				fromLanguage(p);
				p.Until("MainMenu", 20);
				return p;
			}
			catch
			{
				p.Dispose();
				throw;
			}
		}

		static void Answer(Program p, string state, params string[] commands)
		{
			p.Until(state, 10);
			p.Do("wait 0.3");
			p.Do(commands);
		}

		/// <summary>From the main menu to the details of the song the song list shows first (its Easy chart).</summary>
		static void ToSongDetails(Program p)
		{
			p.Do("wait 0.3", "press BtnStart");
			Answer(p, "SongSelect", "press BtnSelectSong");
			p.Until("SongDetails");
			p.Do("wait 0.3");
		}

		/// <summary>
		/// Plays the chart of the song details by autoplay, to its end or, with seconds, for that long and then
		/// ends it from the pause menu; ends on the results screen.
		/// </summary>
		static void Play(Program p, float seconds = 0f)
		{
			SubSystem<GameplayMgr>.Instance.GamePlayspace.AutoPlay = true;
			p.Do("press BtnPlay");
			p.Until("Gameplay", 20);
			if (seconds > 0f)
			{
				p.Do("wait " + seconds, "press BtnPause", "press BtnEnd");
			}
			p.Until("Results_Ready", 60);
			p.Do("wait 0.3");
		}

		/// <summary>The names of the states entered from now on, in order.</summary>
		static List<string> Entered(params StateBase[] states)
		{
			List<string> entered = new List<string>();
			foreach (StateBase state in states)
			{
				state.OnEnterState += (s, prior) => entered.Add(s.GetStateName());
			}
			return entered;
		}

		/// <summary>Another player's device: asks the server stand-in directly and returns its answer.</summary>
		static string Ask(Program p, string action, string query)
		{
			WWW www = new WWW(SubSystem<ConnectionMgr>.Instance.UrlRequestAction(action) + query);
			Assert.True(p.RunUntil(() => www.isDone));
			Assert.Contains("<Succeeded>", www.text);
			return www.text;
		}

		/// <summary>Registers and logs in another player; returns its session query (user_id and auth).</summary>
		static string OtherPlayer(Program p, string username)
		{
			Ask(p, "register", "&username=" + username + "&email=" + username + "@example.com&password=secret12&newsletter=0&terms_id=1&eula_id=1");
			Match m = Regex.Match(Ask(p, "login", "&email=" + username + "&password=secret12"), "<UserAccount><Id>(\\d+)</Id><Username>[^<]*</Username><Auth>([^<]+)</Auth>");
			return "&user_id=" + m.Groups[1].Value + "&auth=" + m.Groups[2].Value;
		}

		static string Session()
		{
			return "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId + "&auth=" + SubSystem<UserAccountMgr>.Instance.LoginAuth;
		}

		static void SyncScore(Program p, string session, Chart chart, uint points, ChartGrade grade, uint plays = 1)
		{
			Ask(p, "sync_score", session + "&chart_id=" + chart.ChartId + "&version=" + chart.Variant + "&scoring_version=" + chart.Variant
				+ "&points=" + points + "&best_grade=" + (int)grade + "&play_count=" + plays + "&play_time=" + plays * 90);
		}

		static string[] Rows(ItemList<uint, LstChartRanksItm> ranks, int count)
		{
			return Enumerable.Range(0, count).Select(i => ItemList.CastItem<LstChartRanksItm>(ranks.GetItem(i)))
				.Select(r => r.mIsFooter ? "end" : r.LblRank.text + " " + r.LblPlayer.text + " " + r.LblPoints.text).ToArray();
		}

		static T Panel<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().Single();
		}

		#endregion

		[Fact]
		public void APlayedChartIsSavedAndSyncedThenLevelUpRankUpAndTheResultsShowAndContinueLeadsToSongSelect()
		{
			using (Program p = Registered("ann_1"))
			{
				UserAccountMgr account = SubSystem<UserAccountMgr>.Instance;
				// A score from another device ranks the player in the top fifth; the tier last shown was the third.
				Chart other = SubSystem<LibraryMgr>.Instance.VisibleSongs.Single(s => s.FileName == "Offbeat").EasyChart;
				SyncScore(p, Session(), other, 1, ChartGrade.D, 0);
				bool synced = false;
				account.SyncProfileRequest.OnRequestSucceeded += fromCache => synced = true;
				account.SyncProfileRequest.Execute();
				Assert.True(p.RunUntil(() => synced));
				Assert.Equal(0, account.GlobalRankTier);
				account.GlobalRankTierLastDisplayed = 2;
				List<string> entered = Entered(State<Results_Pending>.Instance, State<Results_LevelUp>.Instance, State<Results_RankUp>.Instance, State<Results_Ready>.Instance);
				string levelShown = null;
				State<Results_LevelUp>.Instance.OnEnterState += (s, prior) => levelShown = State<Results_LevelUp>.Instance.LblLevel.text;
				ToSongDetails(p);
				Chart chart = SubSystem<GameplayMgr>.Instance.CurrentChart;
				float xp = account.Experience;
				Play(p);

				Assert.Equal(new[] { "Results_Pending", "Results_LevelUp", "Results_RankUp", "Results_Ready" }, entered);
				// Results_Pending sends the 90 XP a play earns; the server's level is the root of the XP.
				Assert.Equal(xp + 90f, account.Experience);
				Assert.Equal(9u, account.Level);
				Assert.Equal("9", levelShown);
				Assert.False(State<Results_RankUp>.Instance.RankDown);
				Assert.Equal("1st", State<Results_RankUp>.Instance.LblRankValue.text);
				Assert.Equal(0, account.GlobalRankTierLastDisplayed);

				ScoreInfo score = SubSystem<GameplayMgr>.Instance.CurrentScore;
				Assert.True(score.points > 0);
				Assert.Equal(score.points, chart.BestPoints);
				Assert.Equal(ChartGrade.HexStar, chart.BestGrade);

				Results_Ready ready = State<Results_Ready>.Instance;
				Assert.Equal(chart.LinkedSong.Title2, ready.LblSongTitle.text);
				Assert.Equal("Easy", ready.LblDifficulty.text);
				Assert.Equal(ChartGrade.HexStar, ready.ResultGrade);
				Assert.Equal(string.Format("{0:#,###0}", score.points), ready.LblTotalScoreValue.text);
				Assert.Equal(ready.LblTotalScoreValue.text, ready.LblScoreGainValue.text);
				Assert.Equal("100.00%", ready.LblNotesHitValue.text);
				Assert.Equal(score.maxCombo.ToString(), ready.LblMaxComboValue.text);
				Assert.True(score.maxCombo > 2);
				Assert.Equal("Timing 100.00%", ready.LblTiming.text);
				Assert.Equal("Placement 100.00%", ready.LblPlacement.text);
				// A first clear is no new record.
				Assert.False(ready.IsNewRecord);
				UIXSongResults view = Panel<UIXSongResults>();
				Assert.True(view.IsVisible);
				Assert.False(view.NewRecordObj.activeSelf);

				Assert.True(p.RunUntil(() => !chart.IsScoreRefreshing));
				Assert.Equal(1u, chart.GlobalRank);
				Assert.Equal("ann_1", ready.LblOtherUserName.text);

				p.Do("press BtnContinue");
				p.Until("SongSelect", 5);
				Assert.False(view.IsVisible);
				// The account's 91 XP is 10 of the 19 between level 9 (81) and level 10 (100).
				p.Until("UserAccount_Ready");
				Assert.Equal(91f, account.Experience);
				Assert.Equal("XP 52.63", State<UserAccount_Ready>.Instance.LblXp.text);
				Assert.Equal(10f / 19f, Panel<UIXUserAccountBar>().ProgreesXP.value, 4);
			}
		}

		[Fact]
		public void EachOfThreePlaysInARowThatRaisesTheLevelShowsTheLevelUp()
		{
			using (Program p = Registered("ann_1"))
			{
				List<string> entered = Entered(State<Results_LevelUp>.Instance, State<Results_Ready>.Instance);
				ToSongDetails(p);
				for (int play = 1; play <= 3; play++)
				{
					uint level = SubSystem<UserAccountMgr>.Instance.Level;
					Play(p);
					Assert.True(SubSystem<UserAccountMgr>.Instance.Level > level);
					Assert.Equal(Enumerable.Repeat(new[] { "Results_LevelUp", "Results_Ready" }, play).SelectMany(e => e), entered);
					p.Do("press BtnReplay");
					p.Until("SongDetails", 5);
					p.Do("wait 0.3");
				}
			}
		}

		[Fact]
		public void AGuestsResultsShowANewRecordOnlyWhenTheBestRoseReplayLeadsToTheSongAndTheShareOptionsFailSignedOut()
		{
			using (Program p = Guest())
			{
				List<string> entered = Entered(State<Results_Pending>.Instance, State<Results_LevelUp>.Instance, State<Results_RankUp>.Instance, State<Results_Ready>.Instance);
				ToSongDetails(p);
				Chart chart = SubSystem<GameplayMgr>.Instance.CurrentChart;
				Results_Ready ready = State<Results_Ready>.Instance;

				Play(p, 4f);
				// The server refuses a guest's score; the results go on without its answer.
				Assert.Equal(new[] { "Results_Pending", "Results_Ready" }, entered);
				uint first = ready.ResultTotalScore;
				Assert.True(first > 0);
				Assert.Equal(first, chart.BestPoints);
				Assert.False(ready.IsNewRecord);

				p.Do("press BtnReplay");
				p.Until("SongDetails", 5);
				Play(p, 8f);
				uint second = ready.ResultTotalScore;
				Assert.True(second > first);
				Assert.True(ready.IsNewRecord);
				Assert.Equal(second - first, ready.ResultScoreGain);
				Assert.True(Panel<UIXSongResults>().NewRecordObj.activeSelf);

				p.Do("press BtnReplay");
				p.Until("SongDetails", 5);
				Play(p, 1f);
				Assert.True(ready.ResultTotalScore < second);
				Assert.False(ready.IsNewRecord);
				Assert.Equal(0u, ready.ResultScoreGain);
				Assert.Equal(second, chart.BestPoints);
				Assert.False(Panel<UIXSongResults>().NewRecordObj.activeSelf);

				Results_Ready_ShareOptions share = State<Results_Ready_ShareOptions>.Instance;
				p.Do("press BtnShare");
				p.Until("Results_Ready_ShareOptions");
				p.Do("press BtnTwitter", "wait 0.2", "press BtnFacebook", "wait 0.2");
				Assert.True(share.IsActive);
				Assert.True(share.BtnTwitter.Enabled);
				Assert.True(share.BtnFacebook.Enabled);
				Assert.Equal("Not connected", share.LblTwitterStatus.text);
				p.Do("press BtnOther");
				p.Until("Results_Ready_ShareScreenshot");
				p.Until("Results_Ready_Base", 3);
				Assert.Equal(0u, SubSystem<UserAccountMgr>.Instance.Stats.TwitterPosts);

				p.Do("press BtnContinue");
				p.Until("SongSelect", 5);
			}
		}

		[Fact]
		public void TheRankingPagesListTheServersScoresGlobalAndAmongFriends()
		{
			using (Program p = Registered("ann_1"))
			{
				ToSongDetails(p);
				Chart chart = SubSystem<GameplayMgr>.Instance.CurrentChart;
				string bob = OtherPlayer(p, "bob_2");
				string carol = OtherPlayer(p, "carol_3");
				SyncScore(p, bob, chart, 9000, ChartGrade.A);
				SyncScore(p, carol, chart, 7000, ChartGrade.B);
				Ask(p, "add_friend", bob + "&friend=ann_1");
				Ask(p, "add_friend", Session() + "&friend=bob_2");
				Play(p, 3f);
				uint mine = State<Results_Ready>.Instance.ResultTotalScore;
				Assert.True(mine < 7000);
				Assert.True(p.RunUntil(() => !chart.IsScoreRefreshing));
				Assert.Equal("bob_2", State<Results_Ready>.Instance.LblOtherUserName.text);

				p.Do("press BtnRankingPopup");
				p.Until("Results_Ready_SongGlobalRankings");
				Results_Ready_SongGlobalRankings global = State<Results_Ready_SongGlobalRankings>.Instance;
				UIXRankingDialog dialog = Panel<UIXRankingDialog>();
				Assert.True(dialog.IsVisible);
				Assert.True(p.RunUntil(() => Rows(global.LstRanks, 1)[0] != "1 Loading score... "));
				Assert.Equal(new[] { "1 bob_2 9000", "2 carol_3 7000", "3 ann_1 " + mine, "end" }, Rows(global.LstRanks, 4));
				Assert.True(SubSystem<HighScoreMgr>.Instance.GetHighScoreRank(3, HighScoreLists.Global).Highlight);
				Assert.Equal(3, dialog.LstRankings.GetListSize());

				p.Do("press BtnSwapLeaderboards");
				p.Until("Results_Ready_SongFriendRankings");
				Results_Ready_SongFriendRankings friends = State<Results_Ready_SongFriendRankings>.Instance;
				Assert.True(p.RunUntil(() => Rows(friends.LstRanks, 1)[0] != "1 Loading score... "));
				Assert.Equal(new[] { "1 bob_2 9000", "2 ann_1 " + mine, "end" }, Rows(friends.LstRanks, 3));

				p.Do("press BtnBack");
				p.Until("Results_Ready_Base");
				Assert.False(dialog.IsVisible);

				p.Do("wait 0.3", "press BtnReplay");
				Answer(p, "SongDetails", "press BtnRankings");
				p.Until("SongDetails_SongGlobalRankings");
				SongDetails_SongGlobalRankings details = State<SongDetails_SongGlobalRankings>.Instance;
				Assert.True(p.RunUntil(() => Rows(details.LstRanks, 1)[0] != "1 Loading score... "));
				Assert.Equal(new[] { "1 bob_2 9000", "2 carol_3 7000", "3 ann_1 " + mine, "end" }, Rows(details.LstRanks, 4));

				p.Do("press SongDetails_SongGlobalRankings.BtnBack");
				Answer(p, "SongDetails_Base", "press SongDetails.BtnBack");
				Answer(p, "SongSelect", "press BtnBack");
				Answer(p, "MainMenu", "press BtnScores");
				Answer(p, "ScoreOverview", "press BtnRankings");
				p.Until("ScoreOverview_OverallRankings");
				ScoreOverview_OverallRankings overall = State<ScoreOverview_OverallRankings>.Instance;
				Assert.True(p.RunUntil(() => Rows(overall.LstRanks, 1)[0] != "1 Loading score... "));
				Assert.Equal(new[] { "1 bob_2 9000", "2 carol_3 7000", "3 ann_1 " + mine, "end" }, Rows(overall.LstRanks, 4));
			}
		}

		[Fact]
		public void AnAwardThePlayMetIsUnlockedOnceAndNotified()
		{
			using (Program p = Registered("ann_1"))
			{
				List<string> notified = Entered(State<AwardNotification_Notify>.Instance);
				Assert.Single(SubSystem<AwardsMgr>.Instance.AwardCollections);
				ToSongDetails(p);
				// Played to its end: ending from the pause menu also starts the force-end award check, which
				// overlaps the results' check and grants a first award twice (a fault of AwardsMgr, not mended).
				Play(p);
				p.Until("AwardNotification_Notify", 5);
				AwardNotification_Notify notify = State<AwardNotification_Notify>.Instance;
				Assert.Equal("First Steps", notify.LblTitle.text);
				Assert.Equal("+10 XP", notify.LblXpBonus.text);
				p.Do("press BtnViewDetails");
				p.Until("AwardNotification_Details");
				Assert.Equal("First Steps", State<AwardNotification_Details>.Instance.LblTitle.text);
				Assert.Equal("Play a chart.", State<AwardNotification_Details>.Instance.LblDesc.text);
				p.Do("press AwardNotification_Details.BtnBack");
				p.Until("AwardNotification_Ready");
				List<Award> awards = SubSystem<AwardsMgr>.Instance.AwardCollections[0].Awards;
				Assert.Equal(new[] { true, false }, awards.Select(a => a.IsUnlocked));

				p.Do("press BtnReplay");
				p.Until("SongDetails", 5);
				Play(p, 2f);
				p.Do("wait 3");
				Assert.Single(notified);
				Assert.Equal(0, SubSystem<AwardsMgr>.Instance.NotificationCount);
			}
		}

		[Fact]
		public void AnAwardForComingBackCountsTheWholeHoursAwayDaysIncluded()
		{
			string serverData = OlderFlowsTests.ServerDataWith(catalog => catalog.Element("Awards").Element("AwardCollection").Add(
				new XElement("Award", new XAttribute("Id", 3), new XAttribute("Name", "Back"), new XAttribute("Secret", 0),
					new XAttribute("XpPercent", 0), new XAttribute("CoinMultiplier", 1),
					new XElement("Predicate", new XAttribute("Id", 3), new XAttribute("Tracker", (int)AwardPredicate.ClientSideTracker.HoursSinceLastPlay),
						new XAttribute("ServerTracker", 0), new XAttribute("ComparisonMethod", (int)AwardPredicate.ComparisonMethod.GreaterThanEqual), new XAttribute("Threshold", 24)))));
			using (Program p = Registered("ann_1", serverData))
			{
				UserAccountMgr.TrackedStats stats = SubSystem<UserAccountMgr>.Instance.Stats;
				stats.CurrentSessionStart = System.DateTime.UtcNow;
				stats.LastSessionEnd = stats.CurrentSessionStart.AddHours(-26);
				ToSongDetails(p);
				Play(p);
				Award back = SubSystem<AwardsMgr>.Instance.AwardCollections[0].Awards[2];
				Assert.True(p.RunUntil(() => back.IsUnlocked, 5));
			}
		}

		[Fact]
		public void TheBestsTheServerKeepsComeBackAtLoginTheScoresScreenListsThemAndViewShowsOneInTheResults()
		{
			using (Program p = Registered("ann_1"))
			{
				Chart pulse = SubSystem<LibraryMgr>.Instance.VisibleSongs.Single(s => s.FileName == "Pulse").EasyChart;
				Chart metronome = SubSystem<LibraryMgr>.Instance.VisibleSongs.Single(s => s.FileName == "Metronome").EasyChart;
				Assert.Equal(0u, metronome.BestPoints);
				SyncScore(p, Session(), pulse, 600, ChartGrade.B);
				SyncScore(p, Session(), metronome, 800, ChartGrade.A);
				UserAccountMgr.LoginWebRequest login = SubSystem<UserAccountMgr>.Instance.LoginRequest;
				bool done = false;
				login.OnRequestSucceeded += fromCache => done = true;
				login.Execute();
				Assert.True(p.RunUntil(() => done));
				Assert.Equal(800u, metronome.BestPoints);
				Assert.Equal(ChartGrade.A, metronome.BestGrade);
				p.Until("MainMenu", 20);

				p.Do("wait 0.3", "press BtnScores");
				p.Until("ScoreOverview");
				ItemList<Chart, LstChartScoresItm> scores = State<ScoreOverview>.Instance.LstChartScores;
				Assert.True(p.RunUntil(() => scores.Count == 2));
				string[] rows = Enumerable.Range(0, 2).Select(i => ItemList.CastItem<LstChartScoresItm>(scores.GetItem(i)))
					.Select(r => r.LblTitle.text + " " + r.LblPoints.text + " " + r.LblLevel.text + " " + r.BtnView.Label.text).ToArray();
				Assert.Equal(new[] { "Metronome 800 40 View", "Pulse 600 50 View" }, rows.OrderBy(r => r));

				int index = System.Array.FindIndex(rows, r => r.StartsWith("Pulse"));
				p.Do("wait 0.3", "press LstChartScores[" + index + "].BtnView");
				p.Until("Results_Ready", 20);
				Assert.Equal("Pulse", State<Results_Ready>.Instance.LblSongTitle.text);
				Assert.Equal("600", State<Results_Ready>.Instance.LblTotalScoreValue.text);
				p.Do("wait 0.3", "press BtnReplay");
				p.Until("ScoreOverview", 20);
			}
		}
	}
}
