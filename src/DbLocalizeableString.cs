/// <summary>
/// A text column that holds localisable text; read and written as plain text.
/// </summary>
public class DbLocalizeableString : DbString
{
	#region constructor/destructor
	public DbLocalizeableString(string initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool serverOnly = false) : base(initalValue, valueName, sqlColumnName, defaultValue, notNull, serverOnly)
	{
	}
	#endregion
}
