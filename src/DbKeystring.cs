/// <summary>
/// Holds one keystring row: a key kept in a DbChar128 column and a default text kept in a
/// DbLocalizeableString column, both starting empty. The constructor registers the two columns with
/// the base record, the properties read and write them, and Update copies both after the base copy.
/// </summary>
public class DbKeystring : DbRecord<DbKeystring>
{
	protected DbChar128 KeyValueColumn = new DbChar128(string.Empty, "KeyValue", "key_value", true, true, false, false);

	protected DbLocalizeableString DefaultValueColumn = new DbLocalizeableString(string.Empty, "DefaultValue", "default_value", true, true, false);

	public DbKeystring() : base("Keystring", "keystring")
	{
		AddValue(KeyValueColumn);
		AddValue(DefaultValueColumn);
	}

	public string KeyValue
	{
		get
		{
			return KeyValueColumn.value;
		}
		set
		{
			KeyValueColumn.value = value;
		}
	}

	public string DefaultValue
	{
		get
		{
			return DefaultValueColumn.value;
		}
		set
		{
			DefaultValueColumn.value = value;
		}
	}

	public override void Update(DbKeystring src)
	{
		base.Update(src);
		KeyValue = src.KeyValue;
		DefaultValue = src.DefaultValue;
	}
}
