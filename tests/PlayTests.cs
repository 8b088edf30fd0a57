// Playing a song: from the start as a guest through song selection into PlaySong and
// Gameplay against the server stand-in, by autoplay and by typed touches; pause, restart and end;
// the load and access failures; then the scoring rules the plays rest on.
using System.Globalization;
using System.IO;
using System.Linq;
using Run;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PlayTests
	{
		/// <summary>The premium song of the server stand-in (the songs sorted by BPM: Nightfall, Metronome, Offbeat, Pulse, Solstice).</summary>
		const int Offbeat = 2;
		/// <summary>The short free song of the server stand-in: 150 BPM, taps at beats 4, 5, 6 and a hold from 7 to 9.</summary>
		const int Pulse = 3;
		/// <summary>The subscription song of the server stand-in.</summary>
		const int Solstice = 4;

		/// <summary>Steps frames until the state is current, then runs the typed commands (a button takes presses 0.25 s after it is shown).</summary>
		static void At(Program program, string state, params string[] commands)
		{
			program.Until(state, 20f);
			program.Do("wait 0.3");
			program.Do(commands);
		}

		/// <summary>A fresh start to the main menu as a guest.</summary>
		static void AsGuest(Program program)
		{
			At(program, "SelectLanguage", "press BtnOK");
			At(program, "SetupAccount_Options", "press BtnPlayAsGuest");
			At(program, "AccountSettings_Guest", "press BtnYes");
			At(program, "AccountSettings_GuestAccountVerifyAge", "press BtnOldEnough");
			At(program, "AccountSettings_ShowGuestTermsOfService", "press TglVerify", "press BtnAccept");
			At(program, "AccountSettings_ShowGuestEndUserLicenceAgreement", "press TglVerify", "press BtnAccept");
			program.Until("MainMenu", 30f);
		}

		/// <summary>From the main menu to the song's details.</summary>
		static void ChooseSong(Program program, int index)
		{
			At(program, "MainMenu", "press BtnStart");
			At(program, "SongSelect", "select LstCovers " + index, "press BtnSelectSong");
			program.Until("SongDetails");
		}

		/// <summary>From the song's details into Gameplay.</summary>
		static void Play(Program program)
		{
			At(program, "SongDetails", "press BtnPlay");
			program.Until("Gameplay", 20f);
		}

		static GameplayMgr Gameplay
		{
			get { return SubSystem<GameplayMgr>.Instance; }
		}

		/// <summary>The screen pixel of a chart position, as the playspace places a note and the gameplay camera shows it; it lies on the screen.</summary>
		static string ScreenPoint(NoteData note)
		{
			Playspace playspace = Gameplay.GamePlayspace;
			Vector3 world = playspace.transform.TransformPoint(new Vector3(playspace.CalcXPos(note.X), playspace.CalcYPos(note.Y), 0f));
			Vector3 screen = GameplayCamera.ActiveCamera.WorldToScreenPoint(world);
			Assert.InRange(screen.x, 0f, Screen.width);
			Assert.InRange(screen.y, 0f, Screen.height);
			return screen.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + screen.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Steps frames until a touch given now is judged the given seconds after the beat: the music's
		/// visual time (which carries the visual offset) at the beat, plus the input response time the
		/// judgement takes off a real touch.
		/// </summary>
		static void UntilBeat(Program program, float beat, float secondsLate = 0f)
		{
			float bpm = Gameplay.CurrentSong.Bpm;
			float at = beat * 60f / bpm + Gameplay.CalcBPMScaledInputResponeTime(bpm) + secondsLate;
			Assert.True(program.RunUntil(() => SubSystem<AudioMgr>.Instance.PlaybackElapsed >= at, 10f));
		}

		#region Jobs

		[Fact]
		public void WithAutoplayOnEveryTapAndHoldTickIsHitAndTheScaleGivesTheTopGrade()
		{
			using (Program program = new Program(offline: false))
			{
				AsGuest(program);
				ChooseSong(program, Pulse);
				Play(program);
				program.Do("press TglDebugAutoPlay");
				program.Until("Results", 15f);

				ScoreInfo score = Gameplay.CurrentScore;
				Assert.Equal(4u, score.tapsHitPerfect);
				Assert.Equal(0u, score.tapMissed);
				Assert.Equal(7u, score.holdTicksHit);
				Assert.Equal(4 * 200u + 7 * 10u, score.points);
				Assert.Equal(1f, score.pct);
				Assert.Equal(ChartGrade.HexStar, score.grade);
				Assert.False(Gameplay.GamePlayspace.AutoPlay);
			}
		}

		[Fact]
		public void TypedTouchesAreJudgedByWhenTheyComeAndAHeldTouchScoresTheHoldTicks()
		{
			// The device's locale writes decimals with a comma; the chart's X and Y are read with a dot all the same.
			CultureInfo before = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (Program program = new Program(offline: false))
				{
					AsGuest(program);
					ChooseSong(program, Pulse);
					Play(program);
					NoteData[] notes = Gameplay.CurrentChart.ChartDataContent.Notes.ToArray();

					UntilBeat(program, notes[0].Beat);
					program.Do("touch " + ScreenPoint(notes[0]), "wait 0.05", "release");
					Assert.Equal(1u, Gameplay.CurrentScore.tapsHitPerfect);
					Assert.Equal(200u, Gameplay.CurrentScore.points);

					UntilBeat(program, notes[1].Beat, 0.11f);
					program.Do("touch " + ScreenPoint(notes[1]), "wait 0.05", "release");
					Assert.Equal(1u, Gameplay.CurrentScore.tapMissed);
					Assert.Equal(200u + 10u + 100u, Gameplay.CurrentScore.points);

					UntilBeat(program, notes[3].Beat);
					Assert.Equal(2u, Gameplay.CurrentScore.tapMissed);
					program.Do("touch " + ScreenPoint(notes[3]));
					UntilBeat(program, notes[3].Beat + 2.1f);
					program.Do("release");
					program.Until("Results", 10f);

					ScoreInfo score = Gameplay.CurrentScore;
					Assert.Equal(2u, score.tapsHitPerfect);
					Assert.Equal(2u, score.tapMissed);
					Assert.Equal(7u, score.holdTicksHit);
					Assert.Equal(0u, score.holdTicksMissed);
					Assert.Equal(200u + 110u + 200u + 70u, score.points);
					Assert.Equal(0.5f, score.tapHitPercentage);
					Assert.Equal(ChartGrade.B, score.grade);
				}
			}
			finally
			{
				CultureInfo.CurrentCulture = before;
			}
		}

		[Fact]
		public void PauseHoldsTheSongUnpauseGoesOnRestartPlaysItAgainAndEndGivesResultsAsFailed()
		{
			using (Program program = new Program(offline: false))
			{
				AsGuest(program);
				ChooseSong(program, Pulse);
				Play(program);
				AudioMgr audio = SubSystem<AudioMgr>.Instance;
				Assert.True(program.RunUntil(() => audio.PlaybackElapsed > 0.5f));

				program.Do("press BtnPause");
				float held = audio.PlaybackElapsed;
				program.Do("wait 0.5");
				Assert.False(audio.IsMusicPlaying);
				Assert.Equal(0f, Time.timeScale);
				Assert.Equal(held, audio.PlaybackElapsed);

				program.Do("press BtnUnpause", "wait 0.5");
				Assert.True(audio.IsMusicPlaying);
				Assert.True(audio.PlaybackElapsed > held + 0.3f);

				program.Do("press BtnPause", "wait 0.3", "press BtnRestart");
				program.Until("PlaySong_Validate");
				Assert.Equal(1f, Time.timeScale);
				program.Until("Gameplay", 20f);
				Assert.True(program.RunUntil(() => audio.PlaybackElapsed > 0.5f && audio.PlaybackElapsed < 1f));

				program.Do("press BtnPause", "wait 0.3", "press BtnEnd");
				program.Until("Results");
				Assert.Equal(ChartGrade.Failed, Gameplay.CurrentScore.grade);
				Assert.False(audio.IsMusicPlaying);
			}
		}

		[Fact]
		public void AnUnreadableChartFailsToLoadWithItsMessageAndAMissingOneIsFetchedAgainUnlessTheFetchIsAborted()
		{
			using (Program program = new Program(offline: false))
			{
				AsGuest(program);
				string chartFile = Directory.GetFiles(program.DataPath, "C41.*.chart").Single();
				File.WriteAllText(chartFile, "<NoteChart><Notes></Notes></NoteChart>");
				ChooseSong(program, Pulse);
				At(program, "SongDetails", "press BtnPlay");
				program.Until("PlaySong_LoadFailed");
				Assert.Equal("The chart could not be loaded.", Display.Text(State<PlaySong_LoadFailed>.Instance.LblMessage));
				At(program, "PlaySong_LoadFailed", "press BtnOK");
				program.Until("SongDetails");
				Assert.True(State<PlaySong_Inactive>.Instance.IsActive);

				File.Delete(chartFile);
				Song pulse = Gameplay.CurrentSong;
				File.Delete(pulse.GetSongSourceFile(pulse.SourceVersion));
				At(program, "SongDetails", "press BtnPlay");
				program.Until("PlaySong_Cache");
				program.Do("press BtnAbort");
				program.Until("PlaySong_CacheAborted");
				Assert.False(File.Exists(chartFile));
				At(program, "PlaySong_CacheAborted", "press BtnOK");
				At(program, "SongDetails", "press BtnPlay");
				program.Until("PlaySong_Cache");
				program.Until("Gameplay", 20f);
				Assert.True(File.Exists(chartFile));
				Assert.Equal(4, Gameplay.CurrentChart.ChartDataContent.Notes.Count);
			}
		}

		[Fact]
		public void ASubscriptionSongAsksAPlayerWithoutOneToSubscribeAndAPremiumSongNotBoughtAsksToBuyIt()
		{
			using (Program program = new Program(offline: false))
			{
				At(program, "SelectLanguage", "press BtnOK");
				At(program, "SetupAccount_Options", "press BtnNewAccount");
				At(program, "AccountSettings_NewAccount", "type InptUsername ann_1", "type InptEmailAddress ann@example.com",
					"type InptChoosePassword secret12", "type InptConfirmPassword secret12", "press BtnRegister");
				At(program, "AccountSettings_CreateAccountVerifyAge", "press BtnOldEnough");
				At(program, "AccountSettings_ShowTermsOfService", "press TglVerify", "press BtnAccept");
				At(program, "AccountSettings_ShowEndUserLicenceAgreement", "press TglVerify", "press BtnAccept");
				At(program, "AccountSettings_CreateAccountSucceeded", "press BtnOK");
				program.Until("MainMenu", 30f);
				ChooseSong(program, Solstice);
				At(program, "SongDetails", "press BtnPlay");
				program.Until("PlaySong_RequireSubscription");
				Assert.Equal("This song needs a subscription.", Display.Text(State<PlaySong_RequireSubscription>.Instance.LblMessage));

				At(program, "PlaySong_RequireSubscription", "press BtnCancel");
				At(program, "SongDetails", "press BtnBack");
				At(program, "SongSelect", "select LstCovers " + Offbeat, "press BtnSelectSong");
				At(program, "SongDetails", "press BtnPlay");
				program.Until("PlaySong_RequirePremium");
				Assert.Equal("This song costs 50 coins. You have 100 coins.", Display.Text(State<PlaySong_RequirePremium>.Instance.LblMessage));
			}
		}

		#endregion

		#region Validation

		[Fact]
		public void AGuestIsAskedToLogInForASubscriptionSongAndBackLeavesForTheSongsDetails()
		{
			using (Program program = new Program(offline: false))
			{
				AsGuest(program);
				ChooseSong(program, Solstice);
				At(program, "SongDetails", "press BtnPlay");
				program.Until("PlaySong_RequireLogin");
				At(program, "PlaySong_RequireLogin", "press BtnBack");
				program.Until("SongDetails");
				Assert.True(State<PlaySong_Inactive>.Instance.IsActive);
				Assert.True(SubSystem<UserAccountMgr>.Instance.IsGuest);
			}
		}

		#endregion

		#region Scoring

		/// <summary>The playspace of the HUD scene with a fresh score.</summary>
		static Playspace Started(Program program)
		{
			Assert.True(program.RunUntil(() => SubSystem<GameplayMgr>.Instance != null && Gameplay.GamePlayspace != null));
			Gameplay.ResetScore();
			return Gameplay.GamePlayspace;
		}

		[Fact]
		public void ATapScoresTimingAndPlacementPointsAndOnlyPerfectAndGoodHitsKeepTheCombo()
		{
			using (Program program = new Program())
			{
				Playspace playspace = Started(program);
				playspace.ScoreTapPerfectHit(0.03f, 0.2f);
				playspace.ScoreTapGoodHit(-0.08f, 0.7f);
				playspace.ScoreTapPerfectHit(-0.01f, 0f);
				Assert.Equal(3u, Gameplay.RunningCombo);
				Assert.Equal(200u + 100u + 200u, Gameplay.CurrentScore.points);

				playspace.ScoreTapTooSoonHit(0.3f, 0f);
				Assert.Equal(3u, Gameplay.RunningCombo);
				playspace.ScoreTapLateHit(-0.15f, 0.3f);
				Assert.Equal(0u, Gameplay.RunningCombo);
				playspace.ScoreTapEarlyHit(0.25f, 0.3f);
				playspace.ScoreTapMissed();

				ScoreInfo score = Gameplay.CurrentScore;
				Assert.Equal(500u + 110u + 110u, score.points);
				Assert.Equal(2u, score.tapsHitPerfect);
				Assert.Equal(1u, score.tapsHitGood);
				Assert.Equal(3u, score.tapMissed);
				Assert.Equal(3u, score.maxCombo);
				Assert.Equal(1u, score.tapHitEarly);
				Assert.Equal(2u, score.tapHitLate);
				Assert.Equal(6 * 100u, score.pointsPossibleFromTapTiming);
				Assert.Equal(100u + 50u + 100u + 10u + 10u, score.pointsFromTapTiming);
			}
		}

		[Fact]
		public void HoldTicksScoreByDistanceAddComboWhileHeldAndAMissedTickBreaksIt()
		{
			using (Program program = new Program())
			{
				Playspace playspace = Started(program);
				playspace.ScoreHoldTickHit(0.3f, 1u);
				playspace.ScoreHoldTickHit(0.8f, 1u);
				playspace.ScoreHoldTickCombo(1u);
				playspace.ScoreHoldTickCombo(1u);
				playspace.ScoreHoldTickCombo(1u);
				Assert.Equal(3u, Gameplay.RunningCombo);

				playspace.ScoreHoldTickMiss(1u);
				ScoreInfo score = Gameplay.CurrentScore;
				Assert.Equal(0u, Gameplay.RunningCombo);
				Assert.Equal(3u, score.maxCombo);
				Assert.Equal(2u, score.holdTicksHit);
				Assert.Equal(1u, score.holdTicksMissed);
				Assert.Equal(10u + 5u, score.points);
				Assert.Equal(2 * 10u, score.pointsPossibleFromHoldTickPosition);
			}
		}

		[Fact]
		public void TheVisualOffsetMovesTheBeatsAgainstTheMusicAndTheInputResponseTimeIsTakenOffATouch()
		{
			using (Program program = new Program(offline: false))
			{
				AsGuest(program);
				Gameplay.VisualOffset = 0.3f;
				Gameplay.InputResponseTime = 0.2f;
				ChooseSong(program, Pulse);
				Play(program);
				NoteData note = Gameplay.CurrentChart.ChartDataContent.Notes[0];

				float at = note.Beat / 2.5f - 0.3f + 0.2f;
				Assert.True(program.RunUntil(() => SubSystem<AudioMgr>.Instance.PlaybackAccumulated >= at, 10f));
				program.Do("touch " + ScreenPoint(note), "wait 0.05", "release");
				Assert.Equal(1u, Gameplay.CurrentScore.tapsHitPerfect);
			}
		}

		[Fact]
		public void AfterATempoChangeATouchIsJudgedInSecondsOfTheNewTempo()
		{
			using (Program program = new Program(offline: false))
			{
				AsGuest(program);
				File.WriteAllText(Directory.GetFiles(program.DataPath, "C41.*.chart").Single(),
					"<NoteChart><Notes><TapNote><Beat>8</Beat><X>0</X><Y>0</Y></TapNote></Notes><Events>" +
					"<BeatMarker><Beat>0</Beat><BPM>150</BPM></BeatMarker><BeatMarker><Beat>2</Beat><BPM>450</BPM></BeatMarker></Events></NoteChart>");
				ChooseSong(program, Pulse);
				Play(program);
				NoteData note = Gameplay.CurrentChart.ChartDataContent.Notes.Single();

				float at = 2f / 2.5f + 6f / 7.5f + Gameplay.CalcBPMScaledInputResponeTime(450f) + 0.01f;
				Assert.True(program.RunUntil(() => SubSystem<AudioMgr>.Instance.PlaybackElapsed >= at, 10f));
				program.Do("touch " + ScreenPoint(note), "wait 0.05", "release");
				Assert.Equal(1u, Gameplay.CurrentScore.tapsHitPerfect);
			}
		}

		#endregion
	}
}
