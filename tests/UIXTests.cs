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
	}
}
