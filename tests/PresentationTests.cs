// The gameplay presentation: the gameplay camera, the combo label, the chart's background
// events and the background level, the tutorial with its hand and what it hides, and the note skin
// chosen in the song options, each driven from the program's start against the server stand-in, with
// no error or exception in the log while it plays.
using System;
using System.Collections.Generic;
using System.Linq;
using BackgroundEffect;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PresentationTests
	{
		/// <summary>The short free song of the server stand-in in the song list (taps at beats 4, 5, 6, a hold from 7; backgrounds RedCubes at beat 0, Hexagons at 6).</summary>
		const int Pulse = 3;

		/// <summary>Collects the errors and exceptions the log receives while it is open.</summary>
		sealed class LogErrors : IDisposable
		{
			public readonly List<string> Entries = new List<string>();

			public LogErrors()
			{
				// Registering a callback replaces any callback set before, and Dispose clears it
				// with null.
				Application.RegisterLogCallback((condition, stackTrace, type) =>
				{
					// Failed assertions are logged with their own type and are collected too.
					if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
					{
						Entries.Add(type + ": " + condition + " " + stackTrace);
					}
				});
			}

			public void Dispose()
			{
				Application.RegisterLogCallback(null);
			}
		}

		static void At(Program program, string state, params string[] commands)
		{
			program.Until(state, 20f);
			program.Do("wait 0.3");
			program.Do(commands);
		}

		/// <summary>From the main menu into Gameplay with the song's Easy chart.</summary>
		static void Play(Program program, int song)
		{
			At(program, "MainMenu", "press BtnStart");
			At(program, "SongSelect", "select LstCovers " + song, "press BtnSelectSong");
			At(program, "SongDetails", "press BtnPlay");
			program.Until("Gameplay", 20f);
		}

		static GameplayMgr Gameplay
		{
			get { return SubSystem<GameplayMgr>.Instance; }
		}

		static Camera GameplayCameraObject
		{
			get { return UnityEngine.Object.FindObjectOfType<GameplayCamera>().camera; }
		}

		static ComboIndicator Combo
		{
			get { return Gameplay.GamePlayspace.ComboIndicator; }
		}

		static Note[] Notes()
		{
			return UnityEngine.Object.FindObjectsOfType<Note>();
		}

		static bool HandShown()
		{
			// The hand counts only while active and placed under a Tap note; a hand elsewhere does
			// not count.
			return UnityEngine.Object.FindObjectsOfType<TutorialHandFX>().Any(h => h.gameObject.activeInHierarchy && h.transform.parent != null && h.transform.parent.GetComponent<Tap>() != null);
		}

		#region Jobs

		[Fact]
		public void DuringAPlayTheCameraFollowsGameplayAndTheComboLabelShowsTheRunningComboAboveTwo()
		{
			using (Program program = new Program(offline: false))
			{
				MenuTests.GuestToMainMenu(program);
				using LogErrors log = new LogErrors();
				Camera camera = GameplayCameraObject;
				// Outside gameplay the gameplay camera stays disabled.
				Assert.False(camera.enabled);

				Play(program, Pulse);
				program.Do("wait 0.1");
				Assert.True(camera.enabled);
				Assert.Same(camera, GameplayCamera.ActiveCamera);
				program.Do("press TglDebugAutoPlay");
				Assert.True(program.RunUntil(() => Notes().Any(n => n.NoteType == Tap.EType.Hold), 5f));
				// The type indicator is drawn only on hold notes.
				Assert.All(Notes(), n => Assert.Equal(n.NoteType == Tap.EType.Hold, n.TypeIndicatorObj.Renderer.enabled));
				// The label first shows once the combo reaches three.
				Assert.True(program.RunUntil(() => Combo.label.enabled, 10f));
				Assert.Equal(3u, Gameplay.RunningCombo);
				Assert.Equal("3 COMBO", Combo.label.text);

				program.Until("Results", 15f);
				Assert.False(camera.enabled);
				Assert.Empty(log.Entries);
			}
		}

		[Fact]
		public void AChartsBackgroundEventsSwitchTheEffectAndItEndsWithThePlay()
		{
			using (Program program = new Program(offline: false))
			{
				MenuTests.GuestToMainMenu(program);
				using LogErrors log = new LogErrors();
				Play(program, Pulse);
				BackgroundEffectMgr backgrounds = SubSystem<BackgroundEffectMgr>.Instance;
				Assert.True(backgrounds.IsLoaded);
				program.Do("press TglDebugAutoPlay");
				// The chart switches to RedCubes at beat 0 and to Hexagons at beat 6.
				Assert.True(program.RunUntil(() => Manager.Selection == Manager.Scene.RedCubes, 5f));
				Assert.True(Manager.SelectionScene.gameObject.activeSelf);
				Assert.All(backgrounds.FullScreenFXCameras, c => Assert.True(c.enabled));
				Assert.True(program.RunUntil(() => Manager.Selection == Manager.Scene.Hexagons, 5f));
				// The Hexagons effect runs in the scene object named Particles.
				Assert.Equal("Particles", Manager.SelectionScene.name);

				program.Until("Results", 15f);
				// Once the results are reached, no effect stays selected and every full-screen
				// effect camera is off.
				Assert.Equal(Manager.Scene.None, Manager.Selection);
				Assert.All(backgrounds.FullScreenFXCameras, c => Assert.False(c.enabled));
				Assert.Empty(log.Entries);
			}
		}

		[Fact]
		public void TheOffsetsAndAnOffBackgroundAreSavedAndNeitherATestPlayNorThePlayOfTheNextStartLoadsAnEffect()
		{
			string dataPath;
			using (Program program = new Program(offline: false))
			{
				dataPath = program.DataPath;
				MenuTests.GuestToMainMenu(program);
				At(program, "MainMenu", "press BtnSettings");
				At(program, "Settings", "press TglGame");
				// The input slider at 0.5 yields a response time of 0.2 s, the value asserted
				// below.
				At(program, "Settings_Game", "slide SldrVisualOffset 0.05", "slide SldrInputOffset 0.5", "press TglBackgroundGraphicsDisabled");

				Assert.Equal(0.05f, Gameplay.VisualOffset, 2);
				Assert.Equal(0.05f, DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "visual_offset", 0f), 2);
				// The audio's visual playback time takes the visual offset at once.
				Assert.Equal(Gameplay.VisualOffset, AudioMgr.Instance.VisualPlaybackTime, 3);
				Assert.Equal(0.2f, Gameplay.InputResponseTime, 3);
				Assert.Equal(BackgroundGraphicsLevel.Disabled, Gameplay.BackgroundQuality);
				// The background level is saved as an int under its own key.
				Assert.Equal((int)BackgroundGraphicsLevel.Disabled, DataStoreMgr.Instance.GetInt(DataStoreType.Prefs, "background_graphics_level", -1));

				program.Do("press BtnTest");
				program.Until("Gameplay", 10);
				// A test play from the settings loads no background effect.
				Assert.True(Gameplay.TestPlay);
				Assert.False(BackgroundEffectMgr.Instance.IsLoaded);
			}

			// The second start reuses the first one's data folder, so the saved settings and guest
			// account carry over.
			using (Program program = new Program(dataPath, offline: false))
			{
				program.Until("MainMenu", 30f);
				using LogErrors log = new LogErrors();
				Play(program, Pulse);
				program.Do("press TglDebugAutoPlay");
				// Here RunUntil must time out: within 3 s of autoplay no effect may load or be
				// chosen.
				Assert.False(program.RunUntil(() => Manager.Selection != Manager.Scene.None || SubSystem<BackgroundEffectMgr>.Instance.IsLoaded, 3f));
				Assert.All(SubSystem<BackgroundEffectMgr>.Instance.FullScreenFXCameras, c => Assert.False(c.enabled));
				program.Until("Results", 15f);
				Assert.Empty(log.Entries);
			}
		}

		[Fact]
		public void TheNoteSkinChosenInTheSongsOptionsIsTheOneItsNotesPlayWith()
		{
			using (Program program = new Program(offline: false))
			{
				MenuTests.GuestToMainMenu(program);
				At(program, "MainMenu", "press BtnStart");
				At(program, "SongSelect", "select LstCovers " + Pulse, "press BtnSelectSong");
				At(program, "SongDetails", "press BtnOptions");
				// The skin is chosen, the options left, then opened and left again, so the choice
				// has to survive a reopening.
				At(program, "SongDetails_Options", "press TglCellSkin", "wait 0.3", "press SongDetails_Options.BtnBack");
				At(program, "SongDetails_Base", "press BtnOptions");
				At(program, "SongDetails_Options", "wait 0.3", "press SongDetails_Options.BtnBack");
				using LogErrors log = new LogErrors();
				At(program, "SongDetails_Base", "press BtnPlay");
				program.Until("Gameplay", 20f);
				program.Do("press TglDebugAutoPlay");
				Assert.True(program.RunUntil(() => Notes().Length > 0, 5f));
				Assert.All(Notes(), n => Assert.Equal("CELL_SKIN", n.SkinPreview.GetComponent<NoteSkinPreview>().Title));
				program.Until("Results", 15f);
				Assert.Empty(log.Entries);
			}
		}

		[Fact]
		public void TheFirstLaunchPlaysTheTutorialWithItsHandAndWithoutTheComboThenGoesToTheMainMenu()
		{
			// The tutorial flag makes the first launch go from the start's screens straight into
			// the tutorial's Gameplay.
			using (Program program = new Program(offline: false, tutorial: true))
			{
				At(program, "SelectLanguage", "press BtnOK");
				At(program, "SetupAccount_Options", "press BtnPlayAsGuest");
				At(program, "AccountSettings_Guest", "press BtnYes");
				At(program, "AccountSettings_GuestAccountVerifyAge", "press BtnOldEnough");
				At(program, "AccountSettings_ShowGuestTermsOfService", "press TglVerify", "press BtnAccept");
				At(program, "AccountSettings_ShowGuestEndUserLicenceAgreement", "press TglVerify", "press BtnAccept");
				using LogErrors log = new LogErrors();
				program.Until("Gameplay", 30f);
				Assert.True(Gameplay.TutorialSystem);
				Assert.Equal(Song.ContentType.Tutorial, Gameplay.CurrentSong.ContentType2);
				AudioSource intro = SubSystem<AudioMgr>.Instance.Announcer.transform.Find("Tutorial_Intro").GetComponent<AudioSource>();
				Assert.True(program.RunUntil(() => intro.isPlaying, 2f));
				Assert.True(program.RunUntil(HandShown, 5f));
				// The combo indicator stays hidden throughout the tutorial.
				Assert.False(Combo.gameObject.activeSelf);

				program.Until("MainMenu", 20f);
				// Reaching the main menu marks the first tutorial as played.
				Assert.True(SubSystem<UserAccountMgr>.Instance.FirstTimeTutorialPlayed);
				Assert.Empty(log.Entries);
			}
		}

		[Fact]
		public void HowToPlayPlaysTheTutorialToTheMainMenuAndTheNextPlayShowsTheComboAgain()
		{
			using (Program program = new Program(offline: false))
			{
				MenuTests.GuestToMainMenu(program);
				using LogErrors log = new LogErrors();
				At(program, "MainMenu", "press BtnHowToPlay");
				program.Until("Gameplay", 20f);
				Assert.True(Gameplay.TutorialSystem);
				Assert.Equal(Song.ContentType.Tutorial, Gameplay.CurrentSong.ContentType2);
				// Started from the main menu, the tutorial hides the combo within a second too.
				Assert.True(program.RunUntil(() => !Combo.gameObject.activeSelf, 1f));
				// The tutorial still picks a background effect within 2 s.
				Assert.True(program.RunUntil(() => Manager.Selection != Manager.Scene.None, 2f));
				program.Until("MainMenu", 20f);

				Play(program, Pulse);
				// The combo the tutorial hid is shown again in the next normal play.
				Assert.True(Combo.gameObject.activeSelf);
				program.Do("press TglDebugAutoPlay");
				Assert.True(program.RunUntil(() => Combo.label.enabled, 10f));
				Assert.Equal("3 COMBO", Combo.label.text);
				Assert.Empty(log.Entries);
			}
		}

		#endregion
	}
}
