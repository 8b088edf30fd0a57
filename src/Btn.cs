using UnityEngine;

/// <summary>
/// Model of a button: its label and its press handler. A press is taken only while the button is
/// enabled, shown and not cooling down; each press taken starts a short cooldown, so a double tap
/// presses once.
/// </summary>
public class Btn
{
	public delegate void BtnPressEvent(Btn pressed);

	public const float CooldownSeconds = 0.25f;

	private readonly BtnPressEvent m_OnPress;
	private float m_CooldownEnd = float.MinValue;

	public Btn(Label2 label, BtnPressEvent onPress)
	{
		Label = label;
		m_OnPress = onPress;
		Enabled = true;
	}

	public Label2 Label { get; private set; }

	public bool Enabled { get; set; }

	public bool Hidden { get; set; }

	private bool IsCoolingDown
	{
		get { return Time.realtimeSinceStartup < m_CooldownEnd; }
	}

	public void Press()
	{
		if (!Enabled || Hidden || IsCoolingDown)
		{
			return;
		}
		ForceCooldown();
		OnPressed();
	}

	public void ForceCooldown()
	{
		m_CooldownEnd = Time.realtimeSinceStartup + CooldownSeconds;
	}

	protected virtual void OnPressed()
	{
		if (m_OnPress != null)
		{
			m_OnPress(this);
		}
	}
}
