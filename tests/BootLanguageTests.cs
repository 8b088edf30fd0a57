using System.Text;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BootLanguageTests
	{
		static StateBase GameStateCurrent()
		{
			return GameState.Instance != null ? GameState.Instance.GetCurrentState() : null;
		}

		/// <summary>Starts the program and runs it until the objects of a scene are awake.</summary>
		static Program Started(string data = null, string scene = Run.Scenes.SubSystems)
		{
			Program program = new Program(data);
			Assert.True(program.RunUntil(() => EngineHost.LoadedScenes.Contains(scene)));
			return program;
		}

		static bool LaunchDone()
		{
			Launch launch = State<Launch>.Instance;
			// Launch is done once it has initialised and handed over to the next state.
			return launch != null && launch.isInited && !launch.IsActive;
		}

		[Fact]
		public void ChoosingALanguageSavesItAndASecondStartSkipsTheChoice()
		{
			string data;
			using (Program program = Started(null, Run.Scenes.GameState))
			{
				data = program.DataPath;
				Assert.True(program.RunUntil(() => State<SelectLanguage>.Instance != null && State<SelectLanguage>.Instance.IsActive));
				SelectLanguage select = State<SelectLanguage>.Instance;
				Assert.True(select.TglEnglish.val);
				Assert.Equal("Select Language", select.LblTitle.text);
				// first_launch is already cleared while the language choice is shown.
				Assert.Equal(0, DataStoreMgr.Instance.GetInt(DataStoreType.System, "first_launch", 1));

				select.TglFrench.Press();
				// The language toggles exclude each other, and the choice is saved and applied on
				// each press, before OK.
				select.TglSpanish.Press();
				Assert.False(select.TglFrench.val);
				Assert.True(select.TglSpanish.val);
				Assert.Equal((int)Languages.Spanish, DataStoreMgr.Instance.GetInt(DataStoreType.Prefs, "language", 0));
				Assert.Equal("Seleccionar idioma", select.LblTitle.text);
				Assert.Equal("Aceptar", select.BtnOK.Label.text);

				select.BtnOK.Press();
				Assert.False(select.IsActive);
				Assert.True(State<SetupAccount_Options>.Instance.IsActive);
				Assert.Equal(1, DataStoreMgr.Instance.GetInt(DataStoreType.System, "select_language_presented", 0));
			}
			// Localize is static and keeps the language across programs. Resetting it to English
			// shows that the second start loads Spanish from the saved prefs.
			Localize.LoadLanguageFile(Languages.English);
			using (Program program = Started(data, Run.Scenes.GameState))
			{
				Assert.True(program.RunUntil(LaunchDone));
				Assert.IsNotType<SelectLanguage>(GameStateCurrent());
				Assert.Equal(Languages.Spanish, Localize.CurrentLanguage);
				Assert.Equal("Aceptar", Localize.GetText("OK_BTN"));
			}
		}

		[Fact]
		public void AKeyALanguageLacksReadsAsEnglishAndAnUnknownKeyAsItself()
		{
			Localize.LoadLanguageFile(Languages.Japanese);
			Assert.Equal("はい", Localize.GetText("YES_BTN"));
			// A key missing in Japanese falls back to its English text, with the placeholder left
			// as it is.
			Assert.Equal("Your subscription expired {66} days ago.", Localize.GetText("REQUIRE_SUBSCRIPTION_EXPIRED_MSG"));
			Assert.Equal("SOME_AWARD_KEY", Localize.GetText("SOME_AWARD_KEY"));
			Localize.LoadLanguageFile(Languages.English);
		}

		[Fact]
		public void UserValuesAreKeptUnderTheLoggedInUsersId()
		{
			using (Started())
			{
				DataStoreMgr.Instance.SetInt(DataStoreType.User, "xp", 5);
				Assert.Equal(5, DataStoreMgr.Instance.GetInt(DataStoreType.User, "xp", 0));
				Assert.Equal(0, DataStoreMgr.Instance.GetInt(DataStoreType.System, "xp", 0));
				// User values are stored under "User[id]_" plus the name, so each account keeps
				// its own values.
				Assert.True(PlayerPrefs.HasKey(Key("User[" + UserAccountMgr.Instance.UserId + "]_xp")));
				Assert.False(PlayerPrefs.HasKey(Key("xp")));
			}
		}

		[Fact]
		public void AnEncryptedValueReadsBackAfterARestartAndIsNotStoredPlain()
		{
			string data;
			using (Program program = Started())
			{
				data = program.DataPath;
				DataStoreMgr.Instance.SetInt(DataStoreType.System, "coins_test", 42);
				DataStoreMgr.Instance.SetFloat(DataStoreType.Prefs, "volume_test", 0.25f);
				DataStoreMgr.Instance.SetString(DataStoreType.System, "name_test", "player one");
				// The value is stored encrypted, so reading the plain prefs entry as an int gives
				// the default.
				Assert.Equal(0, PlayerPrefs.GetInt(Key("coins_test"), 0));
				Assert.DoesNotContain("player one", PlayerPrefs.GetString(Key("name_test")));
			}
			using (Started(data))
			{
				Assert.Equal(42, DataStoreMgr.Instance.GetInt(DataStoreType.System, "coins_test", 0));
				Assert.Equal(0.25f, DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "volume_test", 0f));
				Assert.Equal("player one", DataStoreMgr.Instance.GetString(DataStoreType.System, "name_test", ""));
				// Read with the last argument false, the same key gives the default, 7.
				Assert.Equal(7, DataStoreMgr.Instance.GetInt(DataStoreType.System, "coins_test", 7, false));
			}
		}

		[Fact]
		public void MachineLocalScoreWritesNothing()
		{
			using (Started())
			{
				DataStoreMgr.Instance.SetInt(DataStoreType.MachineLocalScore, "score_test", 9);
				DataStoreMgr.Instance.SetString(DataStoreType.MachineLocalScore, "name_test", "x", false);
				// MachineLocalScore values are neither stored nor reported as present.
				Assert.Equal(3, DataStoreMgr.Instance.GetInt(DataStoreType.MachineLocalScore, "score_test", 3));
				Assert.False(DataStoreMgr.Instance.HasKey(DataStoreType.MachineLocalScore, "score_test"));
				Assert.False(PlayerPrefs.HasKey(Key("score_test")));
				Assert.False(PlayerPrefs.HasKey(Key("name_test")));
			}
		}

		[Fact]
		public void AButtonIgnoresPressesWhileDisabledHiddenOrCoolingDown()
		{
			int presses = 0;
			Btn button = new Btn(new Label2(() => "b"), b => presses++);
			button.Enabled = false;
			button.Press();
			button.Enabled = true;
			button.Hidden = true;
			button.Press();
			button.Hidden = false;
			button.ForceCooldown();
			button.Press();
			Assert.Equal(0, presses);
			// Only the first press after the cooldown counts, because that press starts the
			// cooldown again.
			EngineHost.RunFor(Btn.CooldownSeconds + 0.05f);
			button.Press();
			button.Press();
			Assert.Equal(1, presses);
		}

		static string Key(string name)
		{
			// Prefs entries are looked up under the CRC32 of the UTF-8 name, written in decimal.
			return Crc32.Compute(Encoding.UTF8.GetBytes(name)).ToString();
		}
	}
}
