/*
 * Holds one translated string: the id of the keystring it belongs to (starting at -1), a language
 * number starting at 0, and the text itself. Only the text has a public property. Update reads the
 * other two columns directly on the source, which C# allows because protected members are visible
 * on other instances of the same class.
 */
using System;


public class DbLocalizedString : DbRecord<DbLocalizedString>
{
	protected DbInt KeystringIdColumn = new DbInt(-1, "KeystringId", "keystring_id", true, true, false, false, false);

	protected DbInt LanguageColumn = new DbInt(0, "Language", "language", true, true, false, false, false);

	protected DbLocalizeableString StringColumn = new DbLocalizeableString(string.Empty, "String", "string", true, true, false);

	public DbLocalizedString() : base("LocalizedString", "localized_string")
	{
		AddValue(KeystringIdColumn);
		AddValue(LanguageColumn);
		AddValue(StringColumn);
	}

	public string LocalizedText
	{
		get
		{
			return StringColumn.value;
		}
		set
		{
			StringColumn.value = value;
		}
	}

	public override void Update(DbLocalizedString src)
	{
		base.Update(src);
		KeystringIdColumn.value = src.KeystringIdColumn.value;
		LanguageColumn.value = src.LanguageColumn.value;
		LocalizedText = src.LocalizedText;
	}
}
