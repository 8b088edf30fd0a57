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
				// All five scenes must load within 5 seconds; their order is checked on the next
				// line.
				Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count == 5, 5f));
				Assert.Equal(new[] { Scenes.SubSystems, Scenes.Database, Scenes.UI, Scenes.HUD, Scenes.GameState }, EngineHost.LoadedScenes.ToArray());
				Assert.NotNull(GameState.Instance);
			}
		}
	}
}
