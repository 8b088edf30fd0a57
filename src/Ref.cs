/// <summary>
/// A reference to a value that lives elsewhere, read and written through a getter and a setter.
/// </summary>
public class Ref<T>
{
	public delegate T Func();
	public delegate void Action(T value);

	private readonly Func m_Get;
	private readonly Action m_Set;

	public Ref(Func get, Action set)
	{
		m_Get = get;
		m_Set = set;
	}

	public T value
	{
		get { return m_Get(); }
		set { m_Set(value); }
	}
}
