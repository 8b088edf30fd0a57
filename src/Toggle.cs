/// <summary>
/// Model of a toggle: a button whose press flips its value. The value is read from the get delegate
/// and written through the set delegate, which answers the value that results; without a get
/// delegate the toggle keeps the value itself. A toggle in a TglGroup is on while the group has it
/// selected (the group asks the toggles' get delegates first), and pressing it selects it.
/// </summary>
public class Toggle : Btn
{
	public delegate bool TglGetSelected();
	public delegate bool TglSetSelected(bool selected);

	private readonly TglGetSelected m_Get;
	private readonly TglSetSelected m_Set;
	private bool m_Value;

	public Toggle(Label2 label, TglGetSelected get, TglSetSelected set) : base(label, null)
	{
		m_Get = get;
		m_Set = set;
	}

	internal TglGroup Group { get; set; }

	/// <summary>True when the toggle has a get delegate and it answers true.</summary>
	internal bool IsOnByItsGetter
	{
		get { return m_Get != null && m_Get(); }
	}

	public bool val
	{
		get
		{
			if (Group != null)
			{
				return Group.Selected == this;
			}
			return m_Get != null ? m_Get() : m_Value;
		}
		set
		{
			if (Group == null)
			{
				Apply(value);
			}
			else if (value)
			{
				Group.SetSelected(this);
			}
		}
	}

	internal void Apply(bool value)
	{
		m_Value = m_Set != null ? m_Set(value) : value;
	}

	protected override void OnPressed()
	{
		val = !val;
	}
}
