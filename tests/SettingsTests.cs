using System;
using System.Linq;
using System.Text.RegularExpressions;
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
				Func<string, int> indexOf = title => Enumerable.Range(0, songs.Count).Single(i => ((LstSongItm)songs.GetItem(i)).LblTitle.text == title);
				int offbeat = indexOf("Offbeat");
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
				// Offbeat enabled again sends Back through AutoUpdate, which takes no file of the disabled Pulse.
				At(p, "Settings_SongManager", toggle, "press LstAvaliableSongs[" + indexOf("Pulse") + "].TglEnabled", "press BtnBack");
				p.Until("AutoUpdate");
				At(p, "MainMenu", "press BtnStart");
				p.Until("SongSelect");
				Assert.Equal(shown.Where(t => t != "Pulse"), CoverTitles());
				Assert.Empty(System.IO.Directory.GetFiles(p.DataPath, "Pulse-*"));
				Assert.Equal(2, System.IO.Directory.GetFiles(p.DataPath, "Metronome-*.pack").Length);
			}
		}

		[Fact]
		public void TheSongManagersContentTogglesShowTheSavedChoiceAfterARestartAndTheDefaultsAfterDefaults()
		{
			string data;
			using (Program first = Guest())
			{
				data = first.DataPath;
				OpenSettings(first, "TglSongManager");
				At(first, "Settings_SongManager", "press TglInternationalContentOn", "press TglMatureContentOff", "press BtnBack");
				first.Until("MainMenu");
			}
			using (Program p = Start(p => At(p, "MainMenu"), data))
			{
				OpenSettings(p, "TglSongManager");
				At(p, "Settings_SongManager");
				Settings_SongManager songs = State<Settings_SongManager>.Instance;
				Assert.Equal(new[] { true, false, false, true }, new[] { songs.TglInternationalContentOn.val, songs.TglInternationalContentOff.val, songs.TglMatureContentOn.val, songs.TglMatureContentOff.val });
				p.Do("press BtnDefaults");
				Assert.Equal(new[] { false, true, true, false }, new[] { songs.TglInternationalContentOn.val, songs.TglInternationalContentOff.val, songs.TglMatureContentOn.val, songs.TglMatureContentOff.val });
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
			}
		}

		/// <summary>Logs the user in on the server itself (as the user's own device would) and sends the action with its session.</summary>
		internal static string As(Program p, string user, string action)
		{
			Match login = Regex.Match(Get(p, "action=login&email=" + user + "&password=secret12"), "<Id>(\\d+)</Id><Username>[^<]*</Username><Auth>([^<]*)</Auth>");
			return Get(p, "action=" + action + "&user_id=" + login.Groups[1].Value + "&auth=" + login.Groups[2].Value);
		}

		internal static string Get(Program p, string query)
		{
			WWW www = new WWW(Host.Server.BaseUrl + "?" + query);
			Assert.True(p.RunUntil(() => www.isDone));
			return www.text;
		}

		static string Groups(UserAccount_Ready bar)
		{
			return bar.LblFriendsGroup.text + ", " + bar.LblIncomingGroup.text + ", " + bar.LblOutgoingGroup.text + ", " + bar.LblBlockedGroup.text;
		}

		/// <summary>
		/// ann_1 and the others registered, then the players' requests sent on the server; a second start on that data,
		/// whose account bar lists ann_1's friends from its first pass.
		/// </summary>
		static Program WithFriends(string[] others, params string[] requests)
		{
			string data;
			using (Program first = Registered(others))
			{
				data = first.DataPath;
				foreach (string request in requests)
				{
					string[] fromTo = request.Split('>');
					Assert.Contains("<Succeeded>", As(first, fromTo[0], "add_friend&friend=" + fromTo[1]));
				}
			}
			return Start(p =>
			{
				At(p, "MainMenu");
				p.Until("UserAccount_Ready");
				p.Do("press BtnAccount", "wait 0.1");
			}, data);
		}

		/// <summary>Presses the button of the friend's row in the list and waits for the dialog it opens.</summary>
		static void Open(Program p, string list, string friend, string button, string dialog)
		{
			UserAccount_Ready bar = State<UserAccount_Ready>.Instance;
			ItemList items = (ItemList)typeof(UserAccount_Ready).GetField(list).GetValue(bar);
			int index = Enumerable.Range(0, items.Count).First(i => ((LstFriendItm)items.GetItem(i)).LblUsername.text == friend);
			p.Do("press UserAccount_Ready." + list + "[" + index + "]." + button);
			At(p, dialog);
		}

		/// <summary>Confirms each change, then waits for the account bar's groups.</summary>
		static void Change(Program p, string groups, params string[][] changes)
		{
			int closings = 0;
			AccountSettings.Instance.OnAccountSettingsClosed += () => closings++;
			foreach (string[] change in changes)
			{
				Open(p, change[0], change[1], change[2], change[3]);
				p.Do("press " + change[3] + ".BtnOK");
				p.Until("AccountSettings_Inactive");
			}
			// One close a dialog: the start's agreements check, which opened nothing, left no close hook behind.
			Assert.Equal(changes.Length, closings);
			UserAccount_Ready bar = State<UserAccount_Ready>.Instance;
			Assert.True(p.RunUntil(() => Groups(bar) == groups), Groups(bar));
		}

		[Fact]
		public void CancelIgnoreAndRemoveEndARelationOnBothSidesAndABlockedFriendShowsUnderBlockedUntilUnblocked()
		{
			string[] others = { "bob_2", "cara_3", "dan_4", "eve_5" };
			using (Program p = WithFriends(others, "ann_1>cara_3", "bob_2>ann_1", "dan_4>ann_1", "ann_1>dan_4", "eve_5>ann_1", "ann_1>eve_5"))
			{
				Assert.Equal("Friends (0/2), Incoming (1), Outgoing (1), Blocked (0)", Groups(State<UserAccount_Ready>.Instance));
				Change(p, "Friends (0/0), Incoming (0), Outgoing (0), Blocked (1)",
					new[] { "LstOutgoing", "cara_3", "BtnOutgoingCancel", "AccountSettings_RemoveFriend" },
					new[] { "LstIncoming", "bob_2", "BtnIncomingIgnore", "AccountSettings_RemoveFriend" },
					new[] { "LstFriends", "dan_4", "BtnFriendRemove", "AccountSettings_RemoveFriend" },
					new[] { "LstFriends", "eve_5", "BtnFriendBlock", "AccountSettings_BlockFriend" });
				foreach (string other in others)
				{
					Assert.DoesNotContain("ann_1", As(p, other, "sync_profile"));
				}
				Assert.Contains("USER_FRIENDSHIP_ALREADY_BLOCKED", As(p, "eve_5", "add_friend&friend=ann_1"));

				// The open panel's lists are rebuilt when it opens again.
				p.Do("press BtnAccount", "wait 1", "press BtnAccount", "wait 1");
				Change(p, "Friends (0/0), Incoming (0), Outgoing (0), Blocked (0)",
					new[] { "LstBlocked", "eve_5", "BtnBlockedUnblock", "AccountSettings_UnblockFriend" });
			}
		}

		[Fact]
		public void ASecondChangeToAFriendIsRefusedWhileTheFirstIsOnItsWay()
		{
			using (Program p = WithFriends(new[] { "bob_2" }, "bob_2>ann_1"))
			{
				Open(p, "LstIncoming", "bob_2", "BtnIncomingBlock", "AccountSettings_BlockFriend");
				Assert.True(UserAccountMgr.Instance.Friends.Single().Remove());
				p.Do("press AccountSettings_BlockFriend.BtnOK");
				p.Until("AccountSettings_UnableToProcessRequest");
				Assert.True(p.RunUntil(() => Groups(State<UserAccount_Ready>.Instance) == "Friends (0/0), Incoming (0), Outgoing (0), Blocked (0)"));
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
