using UnityEngine;

/// <summary>
/// A toggle with a label, bound to a Toggle (its binding source). Sync runs on binding, on each
/// refresh and each frame while shown.
/// </summary>
public class UIXLabeledToggle : UIXBehavior
{
	public UIXToggle Toggle;
	public UIXLabel Label;

	protected Toggle LevelBS;

	public void Bind(Toggle tgl)
	{
		LevelBS = tgl;
		if (Toggle != null)
		{
			Toggle.Bind(tgl);
		}
		if (Label != null)
		{
			Label.Bind(tgl != null ? tgl.Label : null);
		}
		Sync();
	}

	public void Refresh()
	{
		Sync();
	}

	protected virtual void Sync()
	{
		if (Toggle != null)
		{
			Toggle.Refresh();
		}
		if (Label != null)
		{
			Label.Refresh();
		}
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();
		Sync();
	}
}
