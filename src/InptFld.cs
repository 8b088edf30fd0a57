/// <summary>
/// Model of a text field: a button (the field's title, pressed when the field is selected) and the
/// delegates that read and write its value. Entered text is cut to the maximum length.
/// </summary>
public class InptFld
{
	public delegate string FieldValue();
	public delegate void FieldChanged(string value);
	public delegate uint FieldMaxLength();

	private readonly FieldValue m_Value;
	private readonly FieldChanged m_Changed;
	private readonly FieldMaxLength m_MaxLength;

	public InptFld(Btn button, FieldValue value, FieldChanged changed, FieldMaxLength maxLength, bool isPassword)
	{
		Button = button;
		m_Value = value;
		m_Changed = changed;
		m_MaxLength = maxLength;
		IsPassword = isPassword;
		ValidEntry = true;
	}

	public Btn Button { get; private set; }

	public bool IsPassword { get; private set; }

	public bool ValidEntry { get; set; }

	public string Value
	{
		get { return m_Value != null ? m_Value() ?? string.Empty : string.Empty; }
	}

	public uint MaxLength
	{
		get { return m_MaxLength != null ? m_MaxLength() : uint.MaxValue; }
	}

	public void Enter(string text)
	{
		text = text ?? string.Empty;
		if (text.Length > MaxLength)
		{
			text = text.Substring(0, (int)MaxLength);
		}
		if (m_Changed != null)
		{
			m_Changed(text);
		}
	}

	public void Reset()
	{
		ValidEntry = true;
	}
}
