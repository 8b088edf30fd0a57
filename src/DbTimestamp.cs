using System;
using System.Globalization;

/// <summary>
/// A date column in the server's "yyyy-MM-dd HH:mm:ss" UTC form. The value may start null; reading a
/// date gives it a TimeStamp.
/// </summary>
public class DbTimestamp : DbValue
{
	#region field declaration
	public TimeStamp value;
	#endregion

	#region constructor/destructor
	public DbTimestamp(TimeStamp initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool primaryKey = false, bool autoIncrement = false, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, primaryKey, autoIncrement, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

	#region public and private methods
	public override bool ParseValue(string content)
	{
		TimeStamp parsed = new TimeStamp(true);
		parsed.Date = DateTime.Parse(content, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
		value = parsed;
		return true;
	}

	public override string Value()
	{
		return value != null ? value.DbFormat : string.Empty;
	}
	#endregion
}
