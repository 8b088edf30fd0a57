/// <summary>
/// Model of a text label. The text is asked of the getter each time it is read, so a label follows the
/// current language and values.
/// </summary>
public class Label2
{
	public delegate string GetText();

	private readonly GetText m_GetText;

	public Label2(GetText getText)
	{
		m_GetText = getText;
	}

	public string text
	{
		get { return m_GetText != null ? m_GetText() : null; }
	}
}
