using System.Collections.Generic;
using Run;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class NetworkTests
	{
		/// <summary>What a request reported: success, or its failure code and key, and the flag of the event.</summary>
		sealed class Outcome
		{
			/// <summary>
			/// Done is set by either event; Flag is copied from whichever one fired.
			/// </summary>
			public bool Done, Succeeded, Flag;
			public int Code;
			public string Key;

			public Outcome(WebRequest request)
			{
				request.OnRequestSucceeded += flag => { Done = true; Succeeded = true; Flag = flag; };
				request.OnRequestFailed += (code, key, flag) => { Done = true; Code = code; Key = key; Flag = flag; };
			}
		}

		static Program Started(bool offline)
		{
			Program program = new Program(offline: offline);
			// Requests need UserAccountMgr, which is usable only once the SubSystems scene has
			// loaded.
			Assert.True(program.RunUntil(() => EngineHost.LoadedScenes.Contains(Scenes.SubSystems)));
			return program;
		}

		static Outcome Register(Program program, string email, string username, string password)
		{
			RegisterWebRequest request = new RegisterWebRequest();
			request.Init(UserAccountMgr.Instance);
			Outcome outcome = new Outcome(request);
			request.Execute(email, username, password, false);
			Assert.True(program.RunUntil(() => outcome.Done));
			// Once the outcome is reported, no HTTP request is left in flight.
			Assert.False(request.httpRequest);
			return outcome;
		}

		[Fact]
		public void WithNoServerARequestFailsAsNoServer()
		{
			using (Program program = Started(offline: true))
			{
				Outcome outcome = Register(program, "ann@example.com", "ann_1", "secret1");
				Assert.Equal((int)RequestFailedReason.NoServer, outcome.Code);
				Assert.Equal("NO_SERVER", outcome.Key);
				Assert.False(outcome.Flag);
			}
		}

		[Fact]
		public void SimulatedOfflineModeFailsRequestsUnsentUntilAPingIsAnswered()
		{
			using (Program program = Started(offline: false))
			{
				ConnectionMgr connection = ConnectionMgr.Instance;
				// In simulated offline mode a request fails as NoConnection with the flag set, and
				// it never reaches the server.
				connection.SimulateOfflineMode = true;
				Assert.False(connection.IsServerReachable);

				Outcome outcome = Register(program, "ann@example.com", "ann_1", "secret1");
				Assert.Equal((int)RequestFailedReason.NoConnection, outcome.Code);
				Assert.Equal("NO_CONNECTION", outcome.Key);
				Assert.True(outcome.Flag);
				Assert.Equal(0, Host.Server.RequestCount);

				// Within five seconds an answered ping ends the simulated offline mode. That ping
				// is the one request the server counts.
				Assert.True(program.RunUntil(() => connection.IsServerReachable, 5f));
				Assert.False(connection.SimulateOfflineMode);
				Assert.True(connection.IsNetworkAvailable);
				Assert.Equal(1, Host.Server.RequestCount);
			}
		}

		[Fact]
		public void ACachedAnswerIsReadWithoutADownload()
		{
			using (Program program = Started(offline: true))
			{
				SyncInfoWebRequest request = new SyncInfoWebRequest();
				request.Init(UserAccountMgr.Instance);
				// Each row is a cached answer, its expected code and its key. A null key means
				// success.
				var answers = new[]
				{
					("<Result><Succeeded><Info><UpdateAvailable>1</UpdateAvailable></Info></Succeeded></Result>", 0, (string)null),
					("<Result><Failed><Error>INVALID_PARAMETERS</Error><Error>CLIENT_UPDATE_REQUIRED</Error></Failed></Result>", (int)RequestFailedReason.ClientUpdateRequired, "CLIENT_UPDATE_REQUIRED"),
					("<Result><Failed><Error>NOT_A_KEY</Error></Failed></Result>", (int)RequestFailedReason.Unknown, "UNKNOWN_ERROR"),
					("pong", (int)RequestFailedReason.ServerFormat, "SERVER_FORMAT_ERROR"),
					("<Result><Succeeded><Info", (int)RequestFailedReason.ServerFormat, "SERVER_FORMAT_ERROR"),
				};
				try
				{
					foreach ((string answer, int code, string key) in answers)
					{
						DataStoreMgr.Instance.SetString(DataStoreType.System, "ServerInfo", answer, true);
						// The handlers are cleared so only this round's Outcome sees the event;
						// each Outcome adds with +=.
						request.OnRequestSucceeded = null;
						request.OnRequestFailed = null;
						Outcome read = new Outcome(request);
						// The program is offline, so this can only be a read of the cached
						// ServerInfo, and the flag reports that.
						request.Execute(true);
						Assert.True(program.RunUntil(() => read.Done));
						Assert.Equal(key == null, read.Succeeded);
						Assert.Equal(code, read.Code);
						Assert.Equal(key, read.Key);
						Assert.True(read.Flag);
					}
					// The first answer set UpdateAvailable. The finally block resets this static
					// value for later tests.
					Assert.True(VersionInfo.UpdateAvailable);
				}
				finally
				{
					VersionInfo.UpdateAvailable = false;
				}
			}
		}
	}
}
