using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class UIXTests
	{
		/// <summary>
		/// A panel of SelectLanguage written as the game's panels are (no panel of a state in the build is
		/// in the tree yet): it subscribes in DelayedInit, binds by name and shows on enter, hides on exit.
		/// BtnCancel names a field the state lacks.
		/// </summary>
		public class SelectLanguagePanel : UIXPanel
		{
			public float DelayShow;
			public UIXLabel LblTitle;
			public UIXToggle TglFrench;
			public UIXLabeledButton BtnOK;
			public UIXLabeledButton BtnCancel;

			protected override void DelayedInit()
			{
				base.DelayedInit();
				State<SelectLanguage>.Instance.OnEnterState += OnEnterState;
				State<SelectLanguage>.Instance.OnExitState += (state, nextState) => Hide(0f, false);
			}

			private void OnEnterState(StateBase callingState, StateBase priorState)
			{
				TryToBind(callingState, "LblTitle", LblTitle);
				TryToBind(callingState, "TglFrench", TglFrench);
				TryToBind(callingState, "BtnOK", BtnOK);
				TryToBind(callingState, "BtnCancel", BtnCancel);
				Show(DelayShow);
			}
		}

		/// <summary>Starts the program and puts the panel in the UI scene before SelectLanguage enters.</summary>
		static SelectLanguagePanel Started(Program program, float delayShow = 0f)
		{
			Assert.True(program.RunUntil(() => GameState.Instance != null));
			SelectLanguagePanel panel = null;
			EngineHost.Load(() => panel = Run.Scenes.Panel<SelectLanguagePanel>(GameObject.Find("UI Root").transform, p => p.DelayShow = delayShow));
			Assert.False(panel.IsVisible);
			Assert.True(program.RunUntil(() => State<SelectLanguage>.Instance.IsActive));
			return panel;
		}

		[Fact]
		public void EnteringAStateBindsItsPanelAClickPressesTheStatesButtonAndExitHidesIt()
		{
			try
			{
				using (Program program = new Program())
				{
					SelectLanguagePanel panel = Started(program);
					SelectLanguage select = State<SelectLanguage>.Instance;
					Assert.True(panel.IsVisible);
					Assert.Equal("Select Language", panel.LblTitle.Label.text);
					Assert.Equal("OK", panel.BtnOK.Label.Label.text);
					Assert.Equal("", panel.BtnCancel.Label.Label.text);
					Assert.False(UICamera.Click(panel.BtnCancel.Button.Button.gameObject));

					Assert.True(UICamera.Click(panel.TglFrench.Button.gameObject));
					Assert.True(select.TglFrench.val);
					EngineHost.Step();
					Assert.True(panel.TglFrench.Toggle.value);
					Assert.Equal("Choisir la langue", panel.LblTitle.Label.text);

					Assert.True(UICamera.Click(panel.BtnOK.Button.Button.gameObject));
					Assert.False(select.IsActive);
					Assert.False(panel.IsVisible);
					Assert.False(UICamera.Click(panel.BtnOK.Button.Button.gameObject));
				}
			}
			finally
			{
				Localize.LoadLanguageFile(Languages.English);
			}
		}

		[Fact]
		public void TheSongSelectionBindsAfterItsDelayedShowFillsItsCoversTapsPressTheStatesButtonsAndLeavingHidesIt()
		{
			using (Program program = new Program(offline: false))
			{
				MenuTests.GuestToMainMenu(program);
				UIXSongSelect panel = Object.FindObjectOfType<UIXSongSelect>();
				panel.DelayShow = 0.3f;
				program.Do("press BtnStart");
				SongSelect select = State<SongSelect>.Instance;
				Assert.True(select.IsActive);
				Assert.False(panel.IsVisible);
				Assert.Equal("", panel.WindowTitleLbl.Label.text);

				Assert.True(program.RunUntil(() => panel.IsVisible, 1));
				Assert.Equal("Select a Song", panel.WindowTitleLbl.Label.text);
				Assert.Equal(select.LblSongTitle.text, panel.SongTitleLbl.Label.text);
				Assert.Equal("Start", panel.SelectBtn.Label.Label.text);

				UIXSongSelectListItem[] covers = panel.LstCovers.Container.GetComponentsInChildren<UIXSongSelectListItem>();
				Assert.True(program.RunUntil(() => covers.All(c => c.GetSong() != null), 1));
				Assert.Equal(new[] { "Metronome", "Nightfall", "Offbeat" }, covers.Select(c => c.GetSong().Title2).Distinct().OrderBy(t => t));

				int first = select.LstCovers.SelectedIndex;
				Assert.True(UICamera.Click(panel.RightBtn.Button.gameObject));
				Assert.Equal(first + 1, select.LstCovers.SelectedIndex);
				program.Do("wait 0.1");
				Assert.Equal(select.LblSongTitle.text, panel.SongTitleLbl.Label.text);
				program.Do("wait 0.2");
				Assert.True(UICamera.Click(panel.LeftBtn.Button.gameObject));
				Assert.Equal(first, select.LstCovers.SelectedIndex);

				Assert.True(UICamera.Click(panel.SelectBtn.Button.Button.gameObject));
				Assert.True(State<SongDetails>.Instance.IsActive);
				Assert.False(panel.IsVisible);
			}
		}

		[Fact]
		public void APanelShownWithADelayStaysHiddenWhenItsStateExitsFirst()
		{
			using (Program program = new Program())
			{
				SelectLanguagePanel panel = Started(program, 0.3f);
				Assert.False(panel.IsVisible);
				State<SelectLanguage>.Instance.BtnOK.Press();
				EngineHost.RunFor(0.4f);
				Assert.False(panel.IsVisible);
			}
		}

		static T View<T>() where T : Component
		{
			return GameObject.Find(typeof(T).Name).GetComponent<T>();
		}

		/// <summary>A fresh start with the server, to the account options.</summary>
		static Program AtAccountOptions()
		{
			Program program = new Program(offline: false);
			program.Until("SelectLanguage");
			program.Do("press BtnOK");
			program.Until("SetupAccount_Options");
			return program;
		}

		[Fact]
		public void TheAccountFormsBindTheirPanelsOnEntryAClickPressesTheStatesButtonAndExitHidesThem()
		{
			using (Program program = AtAccountOptions())
			{
				UIXRegisterDialog register = View<UIXRegisterDialog>();
				Assert.False(register.IsVisible);
				program.Do("press BtnNewAccount", "type InptUsername ann_1");
				AccountSettings_NewAccount form = State<AccountSettings_NewAccount>.Instance;
				EngineHost.Step();
				Assert.True(register.IsVisible);
				Assert.Equal(form.LblTitle.text, register.LblTitle.Label.text);
				Assert.Equal(form.BtnRegister.Label.text, register.BtnRegister.Label.Label.text);
				Assert.Equal("ann_1", register.InptUsername.LblText.text);
				Assert.True(UICamera.Click(register.BtnBack.Button.gameObject));
				Assert.True(State<SetupAccount_Options>.Instance.IsActive);
				Assert.False(register.IsVisible);

				UIXRecoverDialog recover = View<UIXRecoverDialog>();
				program.Do("wait 0.3", "press BtnExistingAccount", "press BtnRecoverPassword");
				EngineHost.Step();
				Assert.True(recover.IsVisible);
				Assert.Equal(State<AccountSettings_RecoverPassword>.Instance.LblTitle.text, recover.TitleLbl.Label.text);
				Assert.Equal(State<AccountSettings_RecoverPassword>.Instance.BtnRecover.Label.text, recover.BtnRecover.Label.Label.text);
				Assert.True(UICamera.Click(recover.BackBtn.Button.gameObject));
				Assert.True(State<AccountSettings_Login>.Instance.IsActive);
				Assert.False(recover.IsVisible);
			}
		}

		[Fact]
		public void AFailedLoginShowsTheErrorDialogWhoseOkReturnsToTheFormAndHidesIt()
		{
			using (Program program = AtAccountOptions())
			{
				UIXErrorDialog dialog = View<UIXErrorDialog>();
				program.Do("press BtnExistingAccount", "type InptEmailAddress nobody@example.com", "type InptPassword secret12", "press BtnLogin");
				program.Until("AccountSettings_LoginFailed");
				EngineHost.Step();
				Assert.True(dialog.IsVisible);
				Assert.Equal(Localize.GetText("ACCOUNT_LOGIN_FAILED_TITLE"), dialog.LblTitle.Label.text);
				Assert.Equal(Localize.GetText("LOGIN_FAILED_INVALID_LOGIN_OR_PASSWORD"), dialog.LblMessage.Label.text);
				Assert.True(UICamera.Click(dialog.BtnOK.Button.Button.gameObject));
				Assert.True(State<AccountSettings_Login>.Instance.IsActive);
				Assert.False(dialog.IsVisible);
			}
		}
	}
}
