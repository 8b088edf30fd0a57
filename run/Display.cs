// Stands in for the screen: prints each scene load and each state a machine enters, as it happens.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Run
{
	public class Display
	{
		readonly TextWriter m_Out;
		readonly HashSet<StateBase> m_Watched = new HashSet<StateBase>();
		int m_Scenes;

		public Display(TextWriter output)
		{
			m_Out = output;
			EngineHost.FrameEnded += Refresh;
		}

		public void Detach()
		{
			EngineHost.FrameEnded -= Refresh;
		}

		void Refresh()
		{
			while (m_Scenes < EngineHost.LoadedScenes.Count)
			{
				m_Out.WriteLine("scene " + EngineHost.LoadedScenes[m_Scenes++]);
			}
			foreach (StateBase state in Object.FindObjectsOfType<StateBase>())
			{
				if (m_Watched.Add(state))
				{
					state.OnEnterState += (s, prior) => m_Out.WriteLine("[" + MachineName(s) + "] " + s.GetStateName());
				}
			}
		}

		static string MachineName(StateBase state)
		{
			return state.StateMachine != null ? state.StateMachine.name : "?";
		}
	}
}
