using System;
using System.Linq;
using Run;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SettingsTests
	{
		#region Starts

		/// <summary>Runs until a machine is in the state, lets its buttons' cooldown pass, then runs the commands.</summary>
		static void At(Program p, string state, params string[] commands)
		{
			p.Until(state, 20f);
			p.Do("wait 0.3");
			p.Do(commands);
		}

		/// <summary>Starts the program and runs the steps; the program is stopped when a step fails.</summary>
		static Program Start(Action<Program> steps, string data = null)
		{
			Program p = new Program(data, offline: false);
			try
			{
				steps(p);
				return p;
			}
			catch
			{
				p.Dispose();
				throw;
			}
		}

		/// <summary>A fresh start through the guest dialogs to the main menu with the account bar up.</summary>
		static Program Guest()
		{
			return Start(p =>
			{
				At(p, "SelectLanguage", "press BtnOK");
				At(p, "SetupAccount_Options", "press BtnPlayAsGuest");
				At(p, "AccountSettings_Guest", "press BtnYes");
				GuestAgreements(p);
			});
		}

		/// <summary>The guest's age and agreement dialogs, then the main menu.</summary>
		static void GuestAgreements(Program p)
		{
			At(p, "AccountSettings_GuestAccountVerifyAge", "press BtnOldEnough");
			At(p, "AccountSettings_ShowGuestTermsOfService", "press TglVerify", "press BtnAccept");
			At(p, "AccountSettings_ShowGuestEndUserLicenceAgreement", "press TglVerify", "press BtnAccept");
			At(p, "MainMenu");
			p.Until("UserAccount_Ready");
		}

		/// <summary>A fresh start that registers ann_1 and reaches the main menu logged in; before that, registers others on the server.</summary>
		static Program Registered(params string[] others)
		{
			return Start(p =>
			{
				p.Until("SelectLanguage");
				foreach (string other in others)
				{
					RegisterWebRequest request = new RegisterWebRequest();
					request.Init(UserAccountMgr.Instance);
					bool done = false;
					request.OnRequestSucceeded += cached => done = true;
					request.Execute(other + "@example.com", other, "secret12", false);
					Assert.True(p.RunUntil(() => done));
				}
				At(p, "SelectLanguage", "press BtnOK");
				At(p, "SetupAccount_Options", "press BtnNewAccount");
				At(p, "AccountSettings_NewAccount", "type InptUsername ann_1", "type InptEmailAddress ann@example.com",
					"type InptChoosePassword secret12", "type InptConfirmPassword secret12", "press BtnRegister");
				At(p, "AccountSettings_CreateAccountVerifyAge", "press BtnOldEnough");
				At(p, "AccountSettings_ShowTermsOfService", "press TglVerify", "press BtnAccept");
				At(p, "AccountSettings_ShowEndUserLicenceAgreement", "press TglVerify", "press BtnAccept");
				At(p, "AccountSettings_CreateAccountSucceeded", "press BtnOK");
				At(p, "MainMenu");
				p.Until("UserAccount_Ready");
				Assert.False(UserAccountMgr.Instance.IsGuest);
			});
		}

		static void OpenSettings(Program p, string tab)
		{
			p.Do("press BtnSettings");
			At(p, "Settings", "press " + tab);
		}

		static bool Current(string state)
		{
			return Commands.Current().Any(s => s.GetStateName() == state);
		}

		static AudioSource Source(SFXBank bank, string cue)
		{
			return bank.transform.Find(cue).GetComponent<AudioSource>();
		}

		#endregion

		#region Settings

		[Fact]
		public void EachVolumeSliderIsSavedAndSetsTheVolumeOfItsSounds()
		{
			string data;
			using (Program p = Guest())
			{
				data = p.DataPath;
				OpenSettings(p, "TglVolume");
				p.Do("slide SldrMusicVolume 0.3", "slide SldrSFXVolume 0.5", "slide SldrAnnouncerVolume 0.2", "press BtnBack");
				p.Until("MainMenu");

				AudioMgr audio = AudioMgr.Instance;
				Assert.Equal(0.3f, DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "music_volume", 0f), 3);
				Assert.Equal(0.5f, DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "sfx_volume", 0f), 3);
				Assert.Equal(0.2f, DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "announcer_volume", 0f), 3);
				AudioSource title = Source(audio.MusicLoops, "Title");
				Assert.True(title.isPlaying);
				Assert.Equal(audio.MusicLoops.Title.Volume * 0.3f * audio.MusicLevelMapping, title.volume, 3);
				Assert.Equal(audio.SFX.PopupClose.Volume * 0.5f * audio.SFXLevelMapping, Source(audio.SFX, "PopupClose").volume, 3);
				AudioSource attract = Source(audio.Announcer, "TitleScreen_Attract");
				float announcer = audio.Announcer.TitleScreen_Attract.Volume * 0.2f * audio.AnnouncerSFXLevelMapping;
				Assert.True(p.RunUntil(() => Math.Abs(attract.volume - announcer) < 0.001f, 3f));
			}
			using (Program p = new Program(data, offline: false))
			{
				p.Until("MainMenu", 20);
				OpenSettings(p, "TglVolume");
				p.Until("Settings_Volume");
				Assert.Equal(0.3f, State<Settings_Volume>.Instance.SldrMusicVolume.Value, 3);
				p.Do("press BtnDefaults");
				Assert.Equal(AudioMgr.Instance.DefaultMusicVolume, AudioMgr.Instance.MusicVolumeSetting, 3);
				Assert.Equal(AudioMgr.Instance.DefaultAnnouncerVolume, AudioMgr.Instance.AnnouncerVolumeSetting, 3);
			}
		}

		[Fact]
		public void TheVisualOffsetAndAnOffBackgroundAreSavedAndATestPlayLoadsNoBackground()
		{
			using (Program p = Guest())
			{
				OpenSettings(p, "TglGame");
				At(p, "Settings_Game", "slide SldrVisualOffset 0.05", "slide SldrInputOffset 0.5", "press TglBackgroundGraphicsDisabled");

				GameplayMgr gameplay = GameplayMgr.Instance;
				Assert.Equal(0.05f, gameplay.VisualOffset, 2);
				Assert.Equal(0.05f, DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "visual_offset", 0f), 2);
				Assert.Equal(gameplay.VisualOffset, AudioMgr.Instance.VisualPlaybackTime, 3);
				Assert.Equal(0.2f, gameplay.InputResponseTime, 3);
				Assert.Equal(BackgroundGraphicsLevel.Disabled, gameplay.BackgroundQuality);
				Assert.Equal((int)BackgroundGraphicsLevel.Disabled, DataStoreMgr.Instance.GetInt(DataStoreType.Prefs, "background_graphics_level", -1));

				p.Do("press BtnTest");
				p.Until("Gameplay", 10);
				Assert.True(gameplay.TestPlay);
				Assert.False(BackgroundEffectMgr.Instance.IsLoaded);
			}
		}

		[Fact]
		public void TheGameDefaultsRestoreTheOffsetsAndTheDevicesBackgroundLevel()
		{
			using (Program p = Guest())
			{
				OpenSettings(p, "TglGame");
				p.Until("Settings_Game");
				Settings_Game game = State<Settings_Game>.Instance;
				BackgroundGraphicsLevel device = GameplayMgr.Instance.BackgroundQuality;
				p.Do("slide SldrVisualOffset -0.3", "press TglBackgroundGraphicsVeryHigh", "press BtnDefaults");
				Assert.Equal(GameplayMgr.Instance.DefaultVisualOffset, GameplayMgr.Instance.VisualOffset, 3);
				Assert.Equal(device, GameplayMgr.Instance.BackgroundQuality);
				Assert.True(game.TglGroupBackgroundGraphics.Selected.val);
				Assert.Same(game.TglGroupBackgroundGraphics.Toggles[(int)device], game.TglGroupBackgroundGraphics.Selected);
			}
		}

		[Fact]
		public void ADisabledSongLeavesSongSelectionAndEnablingItAgainSendsBackThroughAutoUpdate()
		{
			using (Program p = Guest())
			{
				p.Do("press BtnStart");
				At(p, "SongSelect");
				string[] shown = CoverTitles();
				Assert.Contains("Offbeat", shown);
				p.Do("press BtnBack");
				p.Until("MainMenu");

				OpenSettings(p, "TglSongManager");
				p.Until("Settings_SongManager");
				ItemList songs = State<Settings_SongManager>.Instance.LstAvaliableSongs;
				int offbeat = Enumerable.Range(0, songs.Count).Single(i => ((LstSongItm)songs.GetItem(i)).LblTitle.text == "Offbeat");
				string toggle = "press LstAvaliableSongs[" + offbeat + "].TglEnabled";
				p.Do(toggle);
				Assert.False(((LstSongItm)songs.GetItem(offbeat)).TglEnabled.val);
				p.Do("press BtnBack");
				At(p, "MainMenu", "press BtnStart");
				At(p, "SongSelect");
				Assert.Equal(shown.Where(t => t != "Offbeat"), CoverTitles());
				p.Do("press BtnBack");
				p.Until("MainMenu");

				p.Do("press BtnSettings");
				At(p, "Settings_SongManager", toggle, "press BtnBack");
				p.Until("AutoUpdate");
				At(p, "MainMenu", "press BtnStart");
				p.Until("SongSelect");
				Assert.Equal(shown, CoverTitles());
			}
		}

		static string[] CoverTitles()
		{
			ItemList covers = State<SongSelect>.Instance.LstCovers;
			return Enumerable.Range(0, covers.Count).Select(i => ((SongSelect.LstSongCoverItm)covers.GetItem(i)).Data.Title2).ToArray();
		}

		[Fact]
		public void ALanguageChosenInSettingsIsShownAndKeptForTheNextStart()
		{
			string data;
			try
			{
				using (Program p = Guest())
				{
					data = p.DataPath;
					OpenSettings(p, "TglLanguage");
					p.Until("Settings_Language");
					Assert.True(State<Settings_Language>.Instance.TglEnglish.val);
					p.Do("press TglFrench");
					Assert.Equal("Langue", State<Settings_Language>.Instance.LblTitle.text);
					Assert.Equal((int)Languages.French, DataStoreMgr.Instance.GetInt(DataStoreType.Prefs, "language", 0));
					p.Do("press BtnBack");
					p.Until("MainMenu");
				}
				Localize.LoadLanguageFile(Languages.English);
				using (Program p = new Program(data, offline: false))
				{
					p.Until("MainMenu", 20);
					Assert.Equal(Languages.French, Localize.CurrentLanguage);
					OpenSettings(p, "TglLanguage");
					p.Until("Settings_Language");
					Assert.True(State<Settings_Language>.Instance.TglFrench.val);
				}
			}
			finally
			{
				Localize.LoadLanguageFile(Languages.English);
			}
		}

		[Fact]
		public void SettingsReopensOnTheLastTabAndSocialConnectionsFailSignedOut()
		{
			using (Program p = Guest())
			{
				OpenSettings(p, "TglFacebook");
				At(p, "Settings_Facebook", "press BtnConnection");
				Assert.Equal("Connecting...", State<Settings_Facebook>.Instance.LblConnectionStatus.text);
				Assert.True(p.RunUntil(() => State<Settings_Facebook>.Instance.LblConnectionStatus.text == "Not connected", 2f));
				Assert.Equal("Connect", State<Settings_Facebook>.Instance.BtnConnection.Label.text);

				p.Do("press TglTwitter");
				At(p, "Settings_Twitter", "press BtnConnection");
				Assert.True(p.RunUntil(() => State<Settings_Twitter>.Instance.LblConnectionStatus.text == "Not connected", 2f));
				Assert.False(SocialMgr.Instance.IsTwitterLoggedIn);

				p.Do("press BtnBack");
				At(p, "MainMenu", "press BtnSettings");
				p.Until("Settings");
				Assert.True(Current("Settings_Twitter"));
				Assert.True(State<Settings>.Instance.TglTwitter.val);
			}
		}

		#endregion

		#region Account bar

		[Fact]
		public void AFriendIsAddedByNameAsAnOutgoingRequestAndAnUnknownOrEmptyNameIsNot()
		{
			using (Program p = Registered("bob_2"))
			{
				p.Do("press BtnAddFriend");
				At(p, "AccountSettings_AddFriend", "press BtnAdd", "wait 0.3");
				Assert.True(Current("AccountSettings_AddFriend"));
				Assert.False(State<AccountSettings_AddFriend>.Instance.InptUsername.ValidEntry);

				p.Do("type InptUsername nobody_9", "press BtnAdd");
				p.Until("AccountSettings_AddFriendFailed");
				Assert.Equal("No player has this name.", State<AccountSettings_AddFriendFailed>.Instance.LblMessage.text);
				p.Do("press BtnOK");

				p.Do("press BtnAddFriend");
				At(p, "AccountSettings_AddFriend", "type InptUsername bob_2", "press BtnAdd");
				At(p, "AccountSettings_AddFriendSucceeded", "press BtnOK");

				UserAccount_Ready bar = State<UserAccount_Ready>.Instance;
				// The account bar syncs its friends on the wall clock (DateTime), not the device's clock.
				Assert.True(p.RunUntil(() => bar.LblOutgoingGroup.text == "Outgoing (1)", 25f * Program.ClockRate));
				Assert.Equal("Friends (0/0)", bar.LblFriendsGroup.text);
				p.Do("press BtnAccount", "wait 0.1");
				Assert.Equal(1, bar.LstOutgoing.Count);
				LstFriendItm item = (LstFriendItm)bar.LstOutgoing.GetItem(0);
				Assert.Equal("bob_2", item.LblUsername.text);
				Assert.Equal("Pending", item.LblOnlineStatus.text);

				p.Do("press UserAccount_Ready.LstOutgoing[0].BtnOutgoingCancel");
				At(p, "AccountSettings_RemoveFriend");
				Assert.Contains("bob_2", State<AccountSettings_RemoveFriend>.Instance.LblMessage.text);
				p.Do("press AccountSettings_RemoveFriend.BtnOK");
				p.Until("AccountSettings_UnableToProcessRequest");
			}
		}

		[Fact]
		public void AChosenFlagIsSyncedToTheProfileAndTheSameFlagSendsNothing()
		{
			using (Program p = Registered())
			{
				int requests = Host.Server.RequestCount;
				p.Do("press BtnChangeFlag");
				At(p, "AccountSettings_SelectFlag", "press BtnOK");
				p.Until("AccountSettings_Inactive");
				Assert.Equal(requests, Host.Server.RequestCount);

				p.Do("press BtnChangeFlag");
				At(p, "AccountSettings_SelectFlag", "click Flag_FR", "press BtnOK");
				p.Until("AccountSettings_SubmitFlag");
				p.Until("AccountSettings_Inactive");
				Assert.Equal(Country.Code.FR, UserAccountMgr.Instance.CountryCode);
				Assert.True(p.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIXUserAccountBar>().Flag.CountryCode == Country.Code.FR, 1f));
			}
		}

		[Fact]
		public void LoggingOutFromTheBarGoesThroughAutoUpdateAsAGuestWhoseFlagCannotBeSynced()
		{
			using (Program p = Registered())
			{
				Assert.Equal("ann_1", State<UserAccount_Ready>.Instance.LblName.text);
				p.Do("press BtnLogout");
				At(p, "AccountSettings_Logout", "press BtnYes");
				p.Until("AutoUpdate");
				GuestAgreements(p);
				Assert.True(UserAccountMgr.Instance.IsGuest);
				Assert.Equal("Guest", State<UserAccount_Ready>.Instance.LblName.text);

				p.Do("press BtnChangeFlag");
				At(p, "AccountSettings_SelectFlag", "click Flag_DE", "press BtnOK");
				p.Until("AccountSettings_SubmitFlagFailed");
				Assert.Equal("Guests cannot do this. Please create an account.", State<AccountSettings_SubmitFlagFailed>.Instance.LblMessage.text);
				Assert.Equal(Country.Code.WD, UserAccountMgr.Instance.CountryCode);
			}
		}

		[Fact]
		public void ASecondStartOnTheSameDataKeepsTheAccountItsSessionAndItsPassword()
		{
			string data;
			uint level, coins;
			using (Program first = Registered())
			{
				data = first.DataPath;
				level = UserAccountMgr.Instance.Level;
				coins = UserAccountMgr.Instance.Coins;
			}
			using (Program p = Start(p => At(p, "MainMenu"), data))
			{
				p.Until("UserAccount_Ready");
				Assert.Equal("ann_1", State<UserAccount_Ready>.Instance.LblName.text);
				Assert.Equal(level, UserAccountMgr.Instance.Level);
				Assert.Equal(coins, UserAccountMgr.Instance.Coins);

				p.Do("press BtnLogout");
				At(p, "AccountSettings_Logout", "press BtnYes");
				GuestAgreements(p);
				p.Do("press BtnExistingAccount");
				At(p, "AccountSettings_Login", "type InptEmailAddress ann@example.com", "type InptPassword secret12", "press BtnLogin");
				At(p, "MainMenu");
				p.Until("UserAccount_Ready");
				Assert.False(UserAccountMgr.Instance.IsGuest);
				Assert.Equal("ann_1", State<UserAccount_Ready>.Instance.LblName.text);
			}
		}

		#endregion

		#region Facebook

		[Fact]
		public void LinkingFacebookWhenSignedOutFailsAndTheFailureLeadsBackToThePrompt()
		{
			using (Program p = Registered())
			{
				Assert.True(Current("FacebookLink_Ready"));
				FacebookLink link = UnityEngine.Object.FindObjectOfType<FacebookLink>();
				link.GotoState(State<FacebookLink_Linking>.Instance);
				p.Until("FacebookLink_LinkingFailed");
				Assert.Equal("The request was not valid.", State<FacebookLink_LinkingFailed>.Instance.LblMessage.text);
				p.Do("press FacebookLink_LinkingFailed.BtnOK");
				At(p, "FacebookLink_Prompt", "press FacebookLink_Prompt.BtnCancel");
				p.Until("FacebookLink_Ready");
				Assert.Equal(string.Empty, UserAccountMgr.Instance.FacebookId);

				bool failed = false;
				string key = null;
				UserAccountMgr.Instance.AddFacebookFriendRequest.OnRequestFailed += (code, reason, cached) => { failed = true; key = reason; };
				UserAccountMgr.Instance.AddFacebookFriendRequest.Execute(SocialMgr.Instance.originalId);
				Assert.True(p.RunUntil(() => failed));
				Assert.Equal("USER_NOT_FOUND", key);
			}
		}

		#endregion
	}
}
