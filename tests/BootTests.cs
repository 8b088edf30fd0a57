using System.Linq;
using Run;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void MainLoadsTheFiveScenesInItsOrderAndTheGameStateMachine()
		{
			using (new Program())
			{
				Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count == 5, 5f));
				Assert.Equal(new[] { Scenes.SubSystems, Scenes.Database, Scenes.UI, Scenes.HUD, Scenes.GameState }, EngineHost.LoadedScenes.ToArray());
				Assert.NotNull(GameState.Instance);
			}
		}

		[Fact]
		public void AFreshStartGoesFromLaunchThroughTheLanguageChoiceToTheAccountOptions()
		{
			using (Program program = new Program())
			{
				Assert.True(program.RunUntil(() => State<SelectLanguage>.Instance != null && State<SelectLanguage>.Instance.IsActive));
				State<SelectLanguage>.Instance.BtnOK.Press();
				Assert.True(State<SetupAccount>.Instance.IsActive);
				Assert.True(State<SetupAccount_Options>.Instance.IsActive);
				Assert.True(State<AccountSettings_Inactive>.Instance.IsActive);
			}
		}
	}
}
