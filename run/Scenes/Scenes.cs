// The host's part of the scene files: each scene that Main loads is registered with the engine
// stand-in as a short list of GameObjects with their components and inspector values.
using System;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		public const string SubSystems = "SubSystems";
		public const string Database = "Database";
		public const string UI = "UI";
		public const string HUD = "HUD";
		public const string GameState = "GameState";

		public static void Register()
		{
			EngineHost.RegisterScene(SubSystems, BuildSubSystems);
			EngineHost.RegisterScene(Database, BuildDatabase);
			EngineHost.RegisterScene(UI, BuildUI);
			EngineHost.RegisterScene(HUD, BuildHUD);
			EngineHost.RegisterScene(GameState, BuildGameState);
		}

		/// <summary>The boot object of the first scene: Main with the names of the scenes it loads.</summary>
		public static Main Boot()
		{
			Main main = null;
			EngineHost.Load(() =>
			{
				main = Add<Main>(Obj("Main"), m =>
				{
					m.Platform = ConfigPlatform.Mobile;
					m.SubSystems = SubSystems;
					m.Database = Database;
					m.UI = UI;
					m.HUD = HUD;
					m.GameState = GameState;
				});
			});
			return main;
		}

		#region Helpers

		internal static GameObject Obj(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.parent = parent;
			}
			return go;
		}

		internal static T Add<T>(GameObject go, Action<T> set = null) where T : Component
		{
			T component = go.AddComponent<T>();
			set?.Invoke(component);
			return component;
		}

		/// <summary>A state on a child object of its machine (or of the state that holds a sub-machine).</summary>
		internal static T AddState<T>(Transform parent, Action<T> set = null) where T : StateBase
		{
			return Add(Obj(typeof(T).Name, parent), set);
		}

		/// <summary>States of one machine, each on its own child object, in the given order (the first is the initial one).</summary>
		internal static void AddStates(Transform parent, params Type[] states)
		{
			foreach (Type type in states)
			{
				Obj(type.Name, parent).AddComponent(type);
			}
		}

		/// <summary>A sub-machine on a child object of the state that polls it.</summary>
		internal static StateMachine SubMachine(Component owner, string name)
		{
			return Add<StateMachine>(Obj(name, owner.transform));
		}

		#endregion
	}
}
