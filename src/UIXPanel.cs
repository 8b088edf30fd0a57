using System.Reflection;
using UnityEngine;

/// <summary>
/// A view that stands for one or more states: it starts hidden, and its subclasses show it and bind
/// its widgets when their states enter, and hide it when they exit.
/// </summary>
public class UIXPanel : UIXBehavior
{
	protected override void Init()
	{
		base.Init();
		SetVisible(false);
	}

	/// <summary>
	/// Binds the view widget to the state's public field of that name: a label to a Label2, a button
	/// or labeled button to a Btn, a toggle to a Toggle, an input field to an InptFld, a list to an
	/// ItemList. A state without the field (or with it unset) leaves the widget bound to nothing.
	/// Returns whether the field was found and set.
	/// </summary>
	protected bool TryToBind(StateBase state, string memberName, UIXBehavior widget)
	{
		if (widget == null)
		{
			return false;
		}
		FieldInfo field = state != null ? state.GetType().GetField(memberName, BindingFlags.Instance | BindingFlags.Public) : null;
		object model = field != null ? field.GetValue(state) : null;
		if (widget is UIXToggle)
		{
			((UIXToggle)widget).Bind(model as Toggle);
		}
		else if (widget is UIXButton)
		{
			((UIXButton)widget).Bind(model as Btn);
		}
		else if (widget is UIXLabeledToggle)
		{
			((UIXLabeledToggle)widget).Bind(model as Toggle);
		}
		else if (widget is UIXLabeledButton)
		{
			((UIXLabeledButton)widget).Bind(model as Btn);
		}
		else if (widget is UIXLabel)
		{
			((UIXLabel)widget).Bind(model as Label2);
		}
		else if (widget is UIXInputField)
		{
			((UIXInputField)widget).Bind(model as InptFld);
		}
		else if (widget is UIXWrappedList)
		{
			((UIXWrappedList)widget).Bind(model as ItemList);
		}
		else if (widget is UIXList)
		{
			((UIXList)widget).Bind(model as ItemList);
		}
		else
		{
			return false;
		}
		return model != null;
	}
}
