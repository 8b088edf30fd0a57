// Scene "GameState": the GameState machine with each state on a child object (Launch first, so it is
// the initial state), the sub-machines wired into their parents' fields, and the stand-alone machines
// (AccountSettings, Marketplace, FacebookLink, the award notification and the account bar), each on its
// own object. Each machine's part is in its own file: GameStateScene.<Machine>.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildGameState()
		{
			global::GameState gameState = Add<global::GameState>(Obj("GameState"));
			Transform states = gameState.transform;
			AddState<Launch>(states);
			AddState<SelectLanguage>(states);
			BuildSetupAccount(AddState<SetupAccount>(states));
			BuildAutoUpdate(AddState<AutoUpdate>(states));
			BuildMainMenu(AddState<MainMenu>(states));
			AddState<SongSelect>(states);
			BuildSongDetails(AddState<SongDetails>(states));
			BuildPlaySong(AddState<PlaySong>(states));
			AddState<Gameplay>(states);
			BuildResults(AddState<Results>(states));
			AddStates(states,
				typeof(ScoreOverview), typeof(ScoreOverview_OverallRankings), typeof(ScoreCard));
			BuildSettings(AddState<Settings>(states));
			AddState<Credits>(states, c => c.credits = new ProductionCredit[0]);
			// HowToPlay's slides (plain components) on objects under it.
			AddStates(AddState<HowToPlay>(states).transform,
				typeof(HowToPlay_Welcome), typeof(HowToPlay_Overview), typeof(HowToPlay_Taps), typeof(HowToPlay_Holds),
				typeof(HowToPlay_Follows), typeof(HowToPlay_OmniTaps), typeof(HowToPlay_TryIt), typeof(HowToPlay_Finished));
			AddStates(states,
				typeof(Profile), typeof(AwardOverview), typeof(Startup_Arcade_Ready), typeof(HowToPlay_Arcade));

			BuildAccountSettings(Add<AccountSettings>(Obj("AccountSettings")));
			BuildMarketplace(Add<Marketplace>(Obj("Marketplace")));
			BuildFacebookLink(Add<FacebookLink>(Obj("FacebookLink")));
			BuildAwardNotification(Add<StateMachine>(Obj("AwardNotification")));
			BuildUserAccount(Add<StateMachine>(Obj("UserAccount")));

			// The website state, the one state class that no machine above names, sits on GameState too
			// (MainMenu enters it and it goes back to MainMenu).
			foreach (Type type in StateTypes().Except(PlacedStates()))
			{
				Obj(type.Name, states).AddComponent(type);
			}
		}

		/// <summary>The concrete state classes of the game.</summary>
		public static IEnumerable<Type> StateTypes()
		{
			return typeof(StateBase).Assembly.GetTypes()
				.Where(t => typeof(StateBase).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
		}

		/// <summary>The state classes on the objects built so far.</summary>
		static IEnumerable<Type> PlacedStates()
		{
			return UnityEngine.Object.FindObjectsOfType<StateBase>().Select(s => s.GetType());
		}
	}
}
