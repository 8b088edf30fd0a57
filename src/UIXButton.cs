using UnityEngine;

/// <summary>
/// Binds an NGUI button to a Btn: a click on it presses the Btn, and the NGUI button is enabled
/// while the Btn is enabled and not hidden. Its own object takes the clicks when it has no NGUI
/// button.
/// </summary>
public class UIXButton : UIXBehavior
{
	public UIButton Button;

	private Btn m_Btn;
	private bool m_Listening;

	public bool IsEnabled
	{
		get { return m_Btn != null && m_Btn.Enabled; }
	}

	public bool IsRendered
	{
		get { return m_Btn != null && !m_Btn.Hidden; }
	}

	public void Bind(Btn btn)
	{
		m_Btn = btn;
		if (!m_Listening)
		{
			m_Listening = true;
			UIEventListener.Get(Button != null ? Button.gameObject : gameObject).onClick += OnClick;
		}
		Refresh();
	}

	public void Refresh()
	{
		if (Button != null)
		{
			Button.isEnabled = IsEnabled && IsRendered;
		}
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();
		Refresh();
	}

	private void OnClick(GameObject go)
	{
		if (m_Btn != null)
		{
			m_Btn.Press();
		}
	}
}
