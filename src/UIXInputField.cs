using UnityEngine;

/// <summary>
/// Shows a text field: its title (the label of the field's button) and its value, starred for a
/// password. A click on the field presses the field's button.
/// </summary>
public class UIXInputField : UIXBehavior
{
	public UILabel LblTitle;
	public UILabel LblText;

	private InptFld m_Field;
	private bool m_Listening;

	public void Bind(InptFld field)
	{
		m_Field = field;
		if (!m_Listening)
		{
			m_Listening = true;
			UIEventListener.Get(gameObject).onClick += OnClick;
		}
		Refresh();
	}

	public void Refresh()
	{
		Label2 title = m_Field != null && m_Field.Button != null ? m_Field.Button.Label : null;
		string value = m_Field != null ? m_Field.Value : string.Empty;
		if (LblTitle != null)
		{
			LblTitle.text = title != null ? title.text ?? string.Empty : string.Empty;
		}
		if (LblText != null)
		{
			LblText.text = m_Field != null && m_Field.IsPassword ? new string('*', value.Length) : value;
		}
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();
		Refresh();
	}

	private void OnClick(GameObject go)
	{
		if (m_Field != null && m_Field.Button != null)
		{
			m_Field.Button.Press();
		}
	}
}
