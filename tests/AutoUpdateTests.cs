using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AutoUpdateTests
	{
		/// <summary>The names of the states entered from the program's start on, in order.</summary>
		sealed class Visits
		{
			public readonly List<string> Names = new List<string>();

			public Visits(Program p)
			{
				Assert.True(p.RunUntil(() => State<AutoUpdate_Inactive>.Instance != null));
				foreach (StateBase state in UnityEngine.Object.FindObjectsOfType<StateBase>())
				{
					state.OnEnterState += (s, prior) => Names.Add(s.GetStateName());
				}
			}

			public List<string> AutoUpdate
			{
				get { return Names.Where(n => n.StartsWith("AutoUpdate_") && n != "AutoUpdate_Inactive").ToList(); }
			}
		}

		/// <summary>Runs until the state is current and its buttons are past their cooldown.</summary>
		static void At(Program p, string state, float seconds = 10f)
		{
			p.Until(state, seconds);
			p.Do("wait 0.3");
		}

		static void PlayAsGuest(Program p)
		{
			At(p, "SelectLanguage");
			p.Do("press OK");
			At(p, "SetupAccount_Options");
			p.Do("press BtnPlayAsGuest");
			At(p, "AccountSettings_Guest");
			p.Do("press BtnYes");
			At(p, "AccountSettings_GuestAccountVerifyAge", 20);
			p.Do("press BtnOldEnough");
			At(p, "AccountSettings_ShowGuestTermsOfService");
			p.Do("press TglVerify", "press BtnAccept");
			At(p, "AccountSettings_ShowGuestEndUserLicenceAgreement");
			p.Do("press TglVerify", "press BtnAccept");
		}

		static void Register(Program p, string username)
		{
			At(p, "SelectLanguage");
			p.Do("press OK");
			At(p, "SetupAccount_Options");
			p.Do("press BtnNewAccount", "type InptUsername " + username, "type InptEmailAddress " + username + "@example.com",
				"type InptChoosePassword secret12", "type InptConfirmPassword secret12", "press BtnRegister");
			At(p, "AccountSettings_CreateAccountVerifyAge");
			p.Do("press BtnOldEnough");
			At(p, "AccountSettings_ShowTermsOfService");
			p.Do("press TglVerify", "press BtnAccept");
			At(p, "AccountSettings_ShowEndUserLicenceAgreement");
			p.Do("press TglVerify", "press BtnAccept");
			At(p, "AccountSettings_CreateAccountSucceeded");
			p.Do("press BtnOK");
		}

		static Song Song(string fileName)
		{
			return LibraryMgr.Instance.VisibleSongs.Single(s => s.FileName == fileName);
		}

		/// <summary>Every song of the server is in the library with its header on disk; a free song also has its source and
		/// available charts, the unpaid premium song none of them.</summary>
		static void AssertContentCached()
		{
			Assert.Contains(LibraryMgr.Instance.VisibleSongs, s => s.FileName == "Metronome" && s.ContentType2 == global::Song.ContentType.Free);
			Assert.Contains(LibraryMgr.Instance.VisibleSongs, s => s.FileName == "Offbeat" && s.ContentType2 == global::Song.ContentType.Premium);
			foreach (Song song in LibraryMgr.Instance.VisibleSongs)
			{
				bool free = song.ContentType2 == global::Song.ContentType.Free || song.ContentType2 == global::Song.ContentType.Tutorial;
				Assert.True(File.Exists(song.GetSongHeaderFile(song.HeaderVersion)), song.FileName);
				Assert.Equal(free, File.Exists(song.GetSongSourceFile(song.SourceVersion)));
				Chart[] charts = Difficulties.Select(d => song.GetChartForDiffifulty(d, true)).Where(c => c != null).ToArray();
				Assert.NotEmpty(charts);
				Assert.All(charts, c => Assert.Equal(free, c.IsSourceDownloaded));
			}
		}

		static readonly global::Song.Difficulty[] Difficulties = { global::Song.Difficulty.Easy, global::Song.Difficulty.Hard, global::Song.Difficulty.Master, global::Song.Difficulty.Wild };

		#region Jobs

		[Fact]
		public void AfterRegisteringTheUpdateReachesTheMainMenuWithTheSongsAndTheirFilesCached()
		{
			using (Program p = new Program(offline: false))
			{
				Visits visits = new Visits(p);
				Register(p, "ann_1");
				p.Until("MainMenu", 30);
				Assert.Equal(new[] { "AutoUpdate_ValidateSession", "AutoUpdate_CheckAgreements", "AutoUpdate_SyncProfile", "AutoUpdate_SyncInfo",
					"AutoUpdate_SyncAwards", "AutoUpdate_SyncSongs", "AutoUpdate_CacheSongs", "AutoUpdate_Finished" }, visits.AutoUpdate);
				AssertContentCached();
			}
		}

		[Fact]
		public void AGuestsUpdateSkipsTheProfileAndCachesOnlyWhatTheServerLetsAGuestHave()
		{
			using (Program p = new Program(offline: false))
			{
				Visits visits = new Visits(p);
				PlayAsGuest(p);
				p.Until("MainMenu", 30);
				Assert.Equal(new[] { "AutoUpdate_ValidateSession", "AutoUpdate_SyncInfo", "AutoUpdate_SyncAwards", "AutoUpdate_SyncSongs",
					"AutoUpdate_CacheSongs", "AutoUpdate_Finished" }, visits.AutoUpdate);
				AssertContentCached();
			}
		}

		[Fact]
		public void WithNoServerTheUpdateSwitchesToOfflineModeAndBuildsTheLibraryFromTheCachedSongList()
		{
			string dataPath;
			using (Program online = new Program(offline: false))
			{
				dataPath = online.DataPath;
				PlayAsGuest(online);
				online.Until("MainMenu", 30);
			}

			using (Program p = new Program(dataPath, offline: true))
			{
				Visits visits = new Visits(p);
				At(p, "AutoUpdate_SyncInfoFailed", 20);
				Assert.True(ConnectionMgr.Instance.SimulateOfflineMode);
				Assert.Equal(Localize.GetText("NO_SERVER"), State<AutoUpdate_SyncInfoFailed>.Instance.LblMessage.text);
				p.Do("press BtnOK");
				At(p, "AutoUpdate_Aborted");
				p.Do("press BtnOK");
				p.Until("MainMenu");
				Assert.Equal(new[] { "AutoUpdate_ValidateSession", "AutoUpdate_SyncInfo", "AutoUpdate_SyncInfoFailed", "AutoUpdate_SyncInfo",
					"AutoUpdate_SyncAwards", "AutoUpdate_SyncSongs", "AutoUpdate_CacheSongs", "AutoUpdate_Aborted", "AutoUpdate_Finished" }, visits.AutoUpdate);
				AssertContentCached();
			}
		}

		[Fact]
		public void AnExpiredSessionGoesFromTheUpdateToTheLoginForm()
		{
			string dataPath;
			using (Program first = new Program(offline: false))
			{
				dataPath = first.DataPath;
				Register(first, "ann_2");
				first.Until("MainMenu", 30);
			}
			File.Delete(Path.Combine(dataPath, "GameServer", "records.json"));

			using (Program p = new Program(dataPath, offline: false))
			{
				Visits visits = new Visits(p);
				p.Until("AccountSettings_Login", 20);
				Assert.True(State<SetupAccount>.Instance.IsActive);
				Assert.Equal(new[] { "AutoUpdate_ValidateSession", "AutoUpdate_Login" }, visits.AutoUpdate);
			}
		}

		#endregion

		#region Rules

		[Fact]
		public void AnUnassociatedDeviceContinuesWithoutTheLinkOnNoAndIsAssociatedOnYes()
		{
			using (Program p = new Program(offline: false))
			{
				Visits visits = new Visits(p);
				Register(p, "ann_3");
				At(p, "MainMenu", 30);
				string device = SystemInfo.deviceUniqueIdentifier;
				SystemInfo.deviceUniqueIdentifier = "second-device";
				try
				{
					visits.Names.Clear();
					p.Do("press BtnUpdate");
					At(p, "AutoUpdate_DeviceAssociationRequired", 20);
					p.Do("press BtnBack");
					At(p, "MainMenu", 30);
					Assert.False(UserAccountMgr.Instance.ValidDeviceAssociation);
					Assert.Equal(new[] { "AutoUpdate_ValidateSession", "AutoUpdate_DeviceAssociationRequired", "AutoUpdate_SyncProfile" }, visits.AutoUpdate.Take(3));

					visits.Names.Clear();
					p.Do("press BtnUpdate");
					At(p, "AutoUpdate_DeviceAssociationRequired", 20);
					p.Do("press BtnYes");
					At(p, "MainMenu", 30);
					Assert.True(UserAccountMgr.Instance.ValidDeviceAssociation);
					Assert.Equal(new[] { "AutoUpdate_ValidateSession", "AutoUpdate_DeviceAssociationRequired", "AutoUpdate_RequestDeviceAssociation",
						"AutoUpdate_ValidateSession", "AutoUpdate_CheckAgreements", "AutoUpdate_SyncProfile" }, visits.AutoUpdate.Take(6));
				}
				finally
				{
					SystemInfo.deviceUniqueIdentifier = device;
				}
			}
		}

		[Fact]
		public void WithoutANetworkTheUpdateReadsItsCachesAndStopsAtThePreviewsAndTheNextUpdateOnlineFinishes()
		{
			using (Program p = new Program(offline: false))
			{
				Visits visits = new Visits(p);
				PlayAsGuest(p);
				At(p, "MainMenu", 30);
				int songs = LibraryMgr.Instance.VisibleSongs.Count;
				Application.internetReachability = NetworkReachability.NotReachable;
				try
				{
					visits.Names.Clear();
					p.Do("press BtnUpdate");
					At(p, "AutoUpdate_Aborted", 20);
					Assert.False(ConnectionMgr.Instance.SimulateOfflineMode);
					Assert.DoesNotContain("AutoUpdate_SyncInfoFailed", visits.Names);
					Assert.Equal(songs, LibraryMgr.Instance.VisibleSongs.Count);
					p.Do("press BtnOK");
					At(p, "MainMenu");
				}
				finally
				{
					Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				}

				visits.Names.Clear();
				p.Do("press BtnUpdate");
				p.Until("MainMenu", 30);
				Assert.Equal("AutoUpdate_Finished", visits.AutoUpdate.Last());
				Assert.DoesNotContain("AutoUpdate_Aborted", visits.Names);
			}
		}

		[Fact]
		public void EachChartDownloadIsReportedOnceAsItEndedAndAFileFailingItsChecksumFailsUntilAValidOneIsFetched()
		{
			using (Program p = new Program(offline: false))
			{
				List<string> reports = new List<string>();
				Assert.True(p.RunUntil(() => LibraryMgr.Instance != null));
				LibraryMgr.SyncSucceededEvent watch = null;
				watch = () =>
				{
					LibraryMgr.Instance.OnSyncSucceeded -= watch;
					Song metronome = Song("Metronome");
					metronome.EasyChart.OnCacheChartDataFinished += (chart, succeeded) => reports.Add("Easy " + succeeded);
					metronome.HardChart.OnCacheChartDataFinished += (chart, succeeded) => reports.Add("Hard " + succeeded);
					DbRecord<DbChart>.Table.FindRecord(metronome.HardChart.ChartId).ExpectedChecksum = "00000000";
				};
				LibraryMgr.Instance.OnSyncSucceeded += watch;

				PlayAsGuest(p);
				p.Until("MainMenu", 30);
				Assert.Equal(new[] { "Easy True", "Hard False" }, reports);

				Song metronome = Song("Metronome");
				Assert.False(metronome.HardChart.IsCompatible);
				foreach (Chart chart in new[] { metronome.EasyChart, metronome.HardChart })
				{
					File.Delete(Directory.GetFiles(p.DataPath, "C" + chart.ChartId + ".*.chart").Single());
				}
				reports.Clear();
				At(p, "MainMenu");
				p.Do("press BtnUpdate");
				p.Until("AutoUpdate");
				p.Until("MainMenu", 30);
				Assert.Equal(new[] { "Easy True", "Hard True" }, reports);
				Assert.True(metronome.HardChart.IsCompatible);
			}
		}

		[Fact]
		public void ACachedVersion0IsFoundWhenTheSongIsAtVersion1()
		{
			string dataPath;
			using (Program online = new Program(offline: false))
			{
				dataPath = online.DataPath;
				PlayAsGuest(online);
				online.Until("MainMenu", 30);
				Song metronome = Song("Metronome");
				Assert.Equal(1u, metronome.HeaderVersion);
				File.Move(metronome.GetSongHeaderFile(1), metronome.GetSongHeaderFile(0));
				File.Move(metronome.GetSongSourceFile(1), metronome.GetSongSourceFile(0));
			}

			using (Program p = new Program(dataPath, offline: true))
			{
				At(p, "AutoUpdate_SyncInfoFailed", 20);
				p.Do("press BtnOK");
				At(p, "AutoUpdate_Aborted");
				p.Do("press BtnOK");
				p.Until("MainMenu");
				Song metronome = Song("Metronome");
				Assert.True(metronome.IsHeaderDownloaded);
				Assert.True(metronome.IsSourceDownloaded);
				Assert.Equal(0u, metronome.CachedHeaderVersion);
				Assert.Contains(metronome, LibraryMgr.Instance.EnabledSongs);
			}
		}

		/// <summary>Presses the main menu's Update, runs the action once the songs are being cached, and expects the update to stop and go on to the main menu.</summary>
		static void UpdateStopsWhileCaching(Program p, Visits visits, Action whileCaching)
		{
			visits.Names.Clear();
			p.Do("press BtnUpdate");
			p.Until("AutoUpdate_CacheSongs", 20);
			whileCaching();
			At(p, "AutoUpdate_Aborted");
			p.Do("press BtnOK");
			At(p, "MainMenu");
			Assert.Equal(new[] { "AutoUpdate_CacheSongs", "AutoUpdate_Aborted", "AutoUpdate_Finished" }, visits.AutoUpdate.Skip(visits.AutoUpdate.Count - 3));
		}

		[Fact]
		public void ACachingRunEndedBySkippingALostNetworkOrARefusedDownloadStopsTheUpdateAndGoesOnToTheMainMenu()
		{
			using (Program p = new Program(offline: false))
			{
				Visits visits = new Visits(p);
				PlayAsGuest(p);
				p.Until("AutoUpdate_CacheSongs", 20);
				p.Do("press BtnAbort");
				At(p, "AutoUpdate_Aborted");
				p.Do("press BtnOK");
				At(p, "MainMenu");
				Song metronome = Song("Metronome");
				Assert.False(File.Exists(metronome.GetSongSourceFile(1)));

				try
				{
					UpdateStopsWhileCaching(p, visits, () => Application.internetReachability = NetworkReachability.NotReachable);
				}
				finally
				{
					Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				}
				Assert.False(metronome.HardChart.IsSourceDownloaded);

				Song offbeat = Song("Offbeat");
				offbeat.ReceiptCode = string.Concat(MD5.HashData(Encoding.ASCII.GetBytes("Offbeat" + UserAccountMgr.Instance.UserId)).Select(b => b.ToString("x2")));
				Assert.True(offbeat.IsAccessible);
				UpdateStopsWhileCaching(p, visits, () => { });
				Assert.False(File.Exists(offbeat.GetSongSourceFile(1)));
			}
		}

		[Fact]
		public void AFirstStartWithNoServerAndNothingCachedFinishesTheUpdateWithAnEmptyLibrary()
		{
			using (Program p = new Program(offline: true))
			{
				At(p, "SelectLanguage");
				p.Do("press OK");
				At(p, "SetupAccount_Options");
				p.Do("press BtnPlayAsGuest");
				At(p, "AccountSettings_Guest");
				p.Do("press BtnYes");
				At(p, "AutoUpdate_SyncInfoFailed", 20);
				p.Do("press BtnOK");
				p.Until("MainMenu");
				Assert.Empty(LibraryMgr.Instance.VisibleSongs);
			}
		}

		#endregion
	}
}
