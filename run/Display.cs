// Stands in for the screen: prints each scene load and each state a machine enters, as it happens, and
// on `show` each machine's current state with that state's public widgets (labels, buttons, toggles,
// fields, sliders, lists).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
			// The static event holds this instance and keeps writing to m_Out after the caller is
			// done with it. Call Detach to stop that.
			EngineHost.FrameEnded += Refresh;
		}

		public void Detach()
		{
			EngineHost.FrameEnded -= Refresh;
		}

		void Refresh()
		{
			// m_Scenes counts the scenes already printed. Each frame prints only the ones appended
			// since the last frame, in load order.
			while (m_Scenes < EngineHost.LoadedScenes.Count)
			{
				m_Out.WriteLine("scene " + EngineHost.LoadedScenes[m_Scenes++]);
			}
			// States are searched every frame because a scene load can add new ones. HashSet.Add
			// returns false for a state that is already hooked, so each state gets its handlers
			// once.
			foreach (StateBase state in Object.FindObjectsOfType<StateBase>())
			{
				if (m_Watched.Add(state))
				{
					state.OnEnterState += (s, prior) => m_Out.WriteLine("[" + MachineName(s) + "] " + s.GetStateName());
					state.OnExitState += (s, next) =>
					{
						// A move to another state is already reported by that state's enter line.
						// Only a move to no state needs its own line.
						if (next == null)
						{
							m_Out.WriteLine("[" + MachineName(s) + "] - (no state)");
						}
					};
				}
			}
		}

		static string MachineName(StateBase state)
		{
			return state.StateMachine != null ? state.StateMachine.name : "?";
		}

		/// <summary>Each machine's current state and that state's widgets.</summary>
		public void Show()
		{
			foreach (StateMachine machine in Object.FindObjectsOfType<StateMachine>())
			{
				StateBase state = machine.GetCurrentState();
				m_Out.WriteLine(machine.name + ": " + (state != null ? state.GetStateName() : "-"));
				if (state != null)
				{
					foreach (KeyValuePair<string, object> widget in Widgets(state))
					{
						m_Out.WriteLine("  " + Describe(widget.Key, widget.Value));
						// After the list's summary line, each item gets one line: its index, "*"
						// if it is selected, then its own widgets.
						if (widget.Value is ItemList list)
						{
							for (int i = 0; i < list.Count; i++)
							{
								ItemList.ItmBase item = list.GetItem(i);
								m_Out.WriteLine("    [" + i + "]" + (item.IsSelected() ? "*" : "") + " " + string.Join("  ", Widgets(item).Select(w => Describe(w.Key, w.Value))));
							}
						}
					}
				}
			}
		}

		/// <summary>The public widget fields of an object (a state or a list item), in declaration order.</summary>
		public static IEnumerable<KeyValuePair<string, object>> Widgets(object owner)
		{
			// GetFields returns fields in no guaranteed order. Sorting by MetadataToken gives
			// declaration order.
			foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(f => f.MetadataToken))
			{
				if (IsWidget(field.FieldType))
				{
					object value = field.GetValue(owner);
					// Widget fields that were never assigned are skipped, not printed.
					if (value != null)
					{
						yield return new KeyValuePair<string, object>(field.Name, value);
					}
				}
			}
		}

		static bool IsWidget(System.Type type)
		{
			return typeof(Label2).IsAssignableFrom(type) || typeof(Btn).IsAssignableFrom(type) || typeof(InptFld).IsAssignableFrom(type)
				|| typeof(SliderWidget).IsAssignableFrom(type) || typeof(ItemList).IsAssignableFrom(type);
		}

		/// <summary>The text of a label, safe against a getter that fails.</summary>
		public static string Text(Label2 label)
		{
			// A getter that throws shows as the exception's type name in angle brackets, so one
			// bad label does not stop the whole dump.
			try
			{
				return label != null ? label.text : null;
			}
			catch (System.Exception e)
			{
				return "<" + e.GetType().Name + ">";
			}
		}

		static string Describe(string name, object widget)
		{
			// The first matching case wins, so a derived widget type must come before its base.
			switch (widget)
			{
				case Label2 label:
					return name + ": " + Quote(Text(label));
				case Toggle toggle:
					return name + " [" + (toggle.val ? "x" : " ") + "] " + Text(toggle.Label) + State(toggle);
				case Btn button:
					return name + " (" + Text(button.Label) + ")" + State(button);
				case InptFld field:
					// A password prints one '*' per character, so its length shows but not its
					// text. For example, "abc" prints as "***".
					return name + " " + Text(field.Button.Label) + ": " + Quote(field.IsPassword ? new string('*', field.Value.Length) : field.Value)
						+ (field.ValidEntry ? "" : " invalid") + State(field.Button);
				case SliderWidget slider:
					// "0.###" keeps up to three decimals, so 1.23456 prints as "1.235" and 0.5 as
					// "0.5". The invariant culture gives a '.' whatever the locale.
					return name + " " + Text(slider.Label) + ": " + slider.Value.ToString("0.###", CultureInfo.InvariantCulture)
						+ " (" + slider.Min.ToString(CultureInfo.InvariantCulture) + ".." + slider.Max.ToString(CultureInfo.InvariantCulture) + ")" + State(slider.Button);
				case ItemList list:
					return name + ": " + list.Count + " item(s)";
			}
			return name;
		}

		static string State(Btn button)
		{
			return (button.Enabled ? "" : " disabled") + (button.Hidden ? " hidden" : "");
		}

		static string Quote(string text)
		{
			// Newlines are escaped so each widget stays on one line. A null prints as a bare null,
			// unlike the empty string "".
			return text == null ? "null" : "\"" + text.Replace("\n", "\\n") + "\"";
		}
	}
}
