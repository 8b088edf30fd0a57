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
			public bool Done, Succeeded, Flag;
			public int Code;
			public string Key;

			public Outcome(WebRequest request)
			{
				request.OnRequestSucceeded += flag => { Done = true; Succeeded = true; Flag = flag; };
				request.OnRequestFailed += (code, key, flag) => { Done = true; Code = code; Key = key; Flag = flag; };
			}
		}

		/// <summary>A request that hands Start the answer it is given as the cached answer.</summary>
		sealed class CachedAnswerRequest : WebRequest
		{
			public readonly List<string> Read = new List<string>();

			public void Execute(string cachedResponse)
			{
				Start(SubSystem<ConnectionMgr>.Instance.UrlRequestAction("sync_info"), cachedResponse);
			}

			protected override void SetupErrors()
			{
				base.SetupErrors();
				RegisterError(13, "GUEST_ACCOUNT");
			}

			protected override int ParseResponse(DbXmlReader reader)
			{
				if (reader.isOpeningTag)
				{
					Read.Add(reader.tagName + "=" + reader.content);
				}
				return Succeeded;
			}
		}

		static Program Started(bool offline)
		{
			Program program = new Program(offline: offline);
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
			Assert.False(request.httpRequest);
			return outcome;
		}

		[Fact]
		public void ARegisteredNameComesBackTakenWithItsRegisteredKey()
		{
			using (Program program = Started(offline: false))
			{
				Outcome first = Register(program, "ann@example.com", "ann_1", "secret1");
				Assert.True(first.Succeeded);
				Assert.False(first.Flag);

				Outcome second = Register(program, "other@example.com", "ANN_1", "secret2");
				Assert.False(second.Succeeded);
				Assert.Equal((int)RegisterWebRequest.RegisterFailedReason.UsernameTaken, second.Code);
				Assert.Equal("REGISTRATION_FAILED_NAME_TAKEN", second.Key);
				Assert.False(second.Flag);
				Assert.Equal(2, Host.Server.RequestCount);
			}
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
				connection.SimulateOfflineMode = true;
				Assert.False(connection.IsServerReachable);

				Outcome outcome = Register(program, "ann@example.com", "ann_1", "secret1");
				Assert.Equal((int)RequestFailedReason.NoConnection, outcome.Code);
				Assert.Equal("NO_CONNECTION", outcome.Key);
				Assert.True(outcome.Flag);
				Assert.Equal(0, Host.Server.RequestCount);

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
				CachedAnswerRequest request = new CachedAnswerRequest();
				request.Init(ConnectionMgr.Instance);

				Outcome read = new Outcome(request);
				request.Execute("<Result><Succeeded><Info><UpdateAvailable>1</UpdateAvailable></Info></Succeeded></Result>");
				Assert.True(program.RunUntil(() => read.Done));
				Assert.True(read.Succeeded);
				Assert.True(read.Flag);
				Assert.Equal(new[] { "Info=", "UpdateAvailable=1" }, request.Read);

				var failures = new[]
				{
					("<Result><Failed><Error>INVALID_PARAMETERS</Error><Error>GUEST_ACCOUNT</Error></Failed></Result>", 13, "GUEST_ACCOUNT"),
					("<Result><Failed><Error>NOT_A_KEY</Error></Failed></Result>", (int)RequestFailedReason.Unknown, "UNKNOWN_ERROR"),
					("pong", (int)RequestFailedReason.ServerFormat, "SERVER_FORMAT_ERROR"),
					("<Result><Succeeded><Info", (int)RequestFailedReason.ServerFormat, "SERVER_FORMAT_ERROR"),
				};
				foreach ((string answer, int code, string key) in failures)
				{
					request.OnRequestSucceeded = null;
					request.OnRequestFailed = null;
					Outcome failed = new Outcome(request);
					request.Execute(answer);
					Assert.True(program.RunUntil(() => failed.Done));
					Assert.False(failed.Succeeded, answer);
					Assert.Equal(code, failed.Code);
					Assert.Equal(key, failed.Key);
					Assert.True(failed.Flag);
				}
			}
		}
	}
}
