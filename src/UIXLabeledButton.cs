using UnityEngine;

/// <summary>
/// A button with a label: the button presses the Btn and the label shows the Btn's label.
/// </summary>
public class UIXLabeledButton : UIXBehavior
{
	public UIXButton Button;
	public UIXLabel Label;

	public void Bind(Btn btn)
	{
		if (Button != null)
		{
			Button.Bind(btn);
		}
		if (Label != null)
		{
			Label.Bind(btn != null ? btn.Label : null);
		}
	}

	public void Refresh()
	{
		if (Button != null)
		{
			Button.Refresh();
		}
		if (Label != null)
		{
			Label.Refresh();
		}
	}
}
