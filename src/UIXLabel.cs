using UnityEngine;

/// <summary>
/// Shows a Label2's text in an NGUI label, read again on each refresh and each frame while shown.
/// </summary>
public class UIXLabel : UIXBehavior
{
	public UILabel Label;

	private Label2 m_Label;

	public void Bind(Label2 label)
	{
		m_Label = label;
		if (m_Label == null && Label != null)
		{
			Label.text = string.Empty;
		}
		Refresh();
	}

	public void Refresh()
	{
		if (m_Label != null && Label != null)
		{
			Label.text = m_Label.text ?? string.Empty;
		}
	}

	public void SetColor(Color color)
	{
		if (Label != null)
		{
			Label.color = color;
		}
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();
		Refresh();
	}
}
