/// <summary>
/// A text column that holds localisable text; read and written as plain text.
/// </summary>
public class DbLocalizeableString : DbValue
{
	#region field declaration
	public string value;
	#endregion

	#region constructor/destructor
	public DbLocalizeableString(string initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, false, false, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

	#region public and private methods
	public override bool ParseValue(string content)
	{
		value = content;
		return true;
	}

	public override string Value()
	{
		return value;
	}
	#endregion
}
