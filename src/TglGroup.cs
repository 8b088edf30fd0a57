/// <summary>
/// A group of toggles of which one is selected: the toggle whose own get delegate answers true (the
/// saved value), else the one last selected, starting as the default toggle, taken when first asked
/// for. Selecting another turns the prior one off and the new one on, through their set delegates.
/// </summary>
public class TglGroup
{
	public delegate Toggle TglGetDefault();

	private readonly Toggle[] m_Toggles;
	private readonly TglGetDefault m_GetDefault;
	private Toggle m_Selected;
	private bool m_HasSelection;

	public TglGroup(Toggle[] toggles, TglGetDefault getDefault)
	{
		m_Toggles = toggles;
		m_GetDefault = getDefault;
		foreach (Toggle toggle in m_Toggles)
		{
			toggle.Group = this;
		}
	}

	public Toggle[] Toggles
	{
		get { return m_Toggles; }
	}

	public Toggle Selected
	{
		get
		{
			Toggle on = System.Array.Find(m_Toggles, toggle => toggle.IsOnByItsGetter);
			if (on != null)
			{
				return on;
			}
			if (!m_HasSelection)
			{
				m_Selected = m_GetDefault != null ? m_GetDefault() : null;
				m_HasSelection = true;
			}
			return m_Selected;
		}
	}

	public void SetSelected(Toggle toggle)
	{
		Toggle prior = Selected;
		if (prior == toggle)
		{
			return;
		}
		m_Selected = toggle;
		if (prior != null)
		{
			prior.Apply(false);
		}
		if (toggle != null)
		{
			toggle.Apply(true);
		}
	}

	/// <summary>
	/// Forgets the last selection, so that the group shows the saved value again, else its default.
	/// </summary>
	public void Reset()
	{
		m_HasSelection = false;
	}
}
