// The typed commands of the start, one a line (see README.md): show, press, type, slide, select, click,
// wait, until, touch X Y, release, quit. A widget is named by its field name in a current state (or, for
// press, by its label), as STATE.NAME, or as LIST[i].NAME for a widget of a list item.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Run
{
	public class Commands
	{
		readonly Display m_Display;

		public bool Quit { get; private set; }

		public Commands(Display display)
		{
			m_Display = display;
		}

		/// <summary>Why the last command failed (null when it did not).</summary>
		public static string LastError { get; private set; }

		static void Fail(string message)
		{
			LastError = message;
			Console.WriteLine(message);
		}

		/// <summary>Runs one command line; false when it failed (the reason is printed and kept in LastError).</summary>
		public bool Run(string line)
		{
			LastError = null;
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return true;
			}
			string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			string[] args = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (words[0])
				{
					case "quit":
						Quit = true;
						break;
					case "wait":
						EngineHost.RunFor(Number(args[0]));
						break;
					case "until":
						if (!EngineHost.RunUntil(() => Current().Any(s => s.GetStateName() == args[0]), Number(args[1])))
						{
							Fail("timed out waiting for " + args[0]);
						}
						break;
					case "show":
						m_Display.Show();
						break;
					case "press":
						Press(rest);
						break;
					case "type":
						Type(args[0], args.Length > 1 ? args[1] : "");
						break;
					case "slide":
						Find<SliderWidget>(args[0], s => s.Label)?.Slide(Number(args[1]));
						break;
					case "click":
						Click(rest);
						break;
					case "select":
						Select(args[0], int.Parse(args[1], CultureInfo.InvariantCulture));
						break;
					case "touch":
						TouchScript.TouchManager.Touch(new Vector2(Number(args[0]), Number(args[1])));
						break;
					case "release":
						TouchScript.TouchManager.Release();
						break;
					default:
						Fail("unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
			{
				Fail("bad arguments: " + line);
			}
			return LastError == null;
		}

		static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>The current state of each machine in the scenes.</summary>
		public static StateBase[] Current()
		{
			return UnityEngine.Object.FindObjectsOfType<StateMachine>().Select(m => m.GetCurrentState()).Where(s => s != null).ToArray();
		}

		/// <summary>The widgets of the current states (of the one named, if given), as (field name, widget); with their
		/// lists' items' widgets when a name of the form LIST[i].NAME is looked for.</summary>
		static IEnumerable<KeyValuePair<string, object>> CurrentWidgets(string state, bool items)
		{
			IEnumerable<KeyValuePair<string, object>> widgets = Current().Where(s => state == null || s.GetStateName() == state).SelectMany(Display.Widgets);
			return items ? widgets.SelectMany(WithItems) : widgets;
		}

		/// <summary>A widget, and when it is a list, the widgets of its items as LIST[i].NAME.</summary>
		static IEnumerable<KeyValuePair<string, object>> WithItems(KeyValuePair<string, object> widget)
		{
			yield return widget;
			if (widget.Value is ItemList list)
			{
				for (int i = 0; i < list.Count; i++)
				{
					foreach (KeyValuePair<string, object> item in Display.Widgets(list.GetItem(i)))
					{
						yield return new KeyValuePair<string, object>(widget.Key + "[" + i + "]." + item.Key, item.Value);
					}
				}
			}
		}

		/// <summary>
		/// A widget of a current state by field name, or else by the text of its label; a name given as
		/// STATE.NAME looks only at that state (when two current states have a widget of that name).
		/// </summary>
		static T Find<T>(string name, Func<T, Label2> label) where T : class
		{
			string state = null;
			int dot = name.IndexOf('.');
			if (dot > 0 && Current().Any(s => s.GetStateName() == name.Substring(0, dot)))
			{
				state = name.Substring(0, dot);
				name = name.Substring(dot + 1);
			}
			List<KeyValuePair<string, T>> widgets = CurrentWidgets(state, name.Contains('[')).Where(w => w.Value is T).Select(w => new KeyValuePair<string, T>(w.Key, (T)w.Value)).ToList();
			T found = widgets.FirstOrDefault(w => string.Equals(w.Key, name, StringComparison.OrdinalIgnoreCase)).Value
				?? widgets.FirstOrDefault(w => string.Equals(Display.Text(label(w.Value))?.Trim(), name, StringComparison.OrdinalIgnoreCase)).Value;
			if (found == null)
			{
				Fail("no " + typeof(T).Name + " named " + name + " on screen");
			}
			return found;
		}

		static void Click(string name)
		{
			if (!UICamera.Click(GameObject.Find(name)))
			{
				Fail("no shown object named " + name + " takes a tap");
			}
		}

		static void Press(string name)
		{
			Btn button = Find<Btn>(name, b => b.Label);
			if (button == null)
			{
				return;
			}
			if (!button.Enabled || button.Hidden)
			{
				Fail(name + " is " + (button.Hidden ? "hidden" : "disabled"));
				return;
			}
			button.Press();
		}

		static void Type(string name, string text)
		{
			InptFld field = Find<InptFld>(name, f => f.Button.Label);
			if (field != null)
			{
				field.Button.Press();
				field.Enter(text);
			}
		}

		static void Select(string name, int index)
		{
			ItemList list = Find<ItemList>(name, l => null);
			if (list == null)
			{
				return;
			}
			if (index < 0 || index >= list.Count)
			{
				Fail(name + " has no item " + index);
				return;
			}
			list.Select(index);
		}
	}
}
