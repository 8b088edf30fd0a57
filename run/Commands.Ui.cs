// Two more ways to reach the screen: `click NAME` taps a shown UI object by its name (as a finger on
// it would, through NGUI), e.g. a flag of the flag picker; and a widget of a list item named
// LIST[INDEX].NAME (as `show` prints it), e.g. `press LstAvaliableSongs[0].TglEnabled`.
using System.Linq;
using UnityEngine;

namespace Run
{
	public partial class Commands
	{
		static void Click(string name)
		{
			if (!UICamera.Click(GameObject.Find(name)))
			{
				Fail("no shown object named " + name + " takes a tap");
			}
		}

		/// <summary>A widget of an item of a current state's list, named LIST[INDEX].NAME.</summary>
		static T ItemWidget<T>(string name) where T : class
		{
			int open = name.IndexOf('['), close = name.IndexOf("].");
			int index;
			if (open <= 0 || close < open || !int.TryParse(name.Substring(open + 1, close - open - 1), out index))
			{
				Fail("bad item widget name: " + name);
				return null;
			}
			ItemList list = Find<ItemList>(name.Substring(0, open), l => null);
			ItemList.ItmBase item = list?.GetItem(index);
			if (list != null && item == null)
			{
				Fail(name.Substring(0, open) + " has no item " + index);
			}
			T widget = item == null ? null : Display.Widgets(item).Where(w => w.Key == name.Substring(close + 2)).Select(w => w.Value).OfType<T>().FirstOrDefault();
			if (item != null && widget == null)
			{
				Fail("no " + typeof(T).Name + " named " + name);
			}
			return widget;
		}
	}
}
