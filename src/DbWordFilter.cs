/// <summary>
/// Maps a word_filter row with one Word string column. Update copies that word from another record
/// after the base update, and DbWordFilterTable pairs with it.
/// </summary>
public class DbWordFilter : DbRecord<DbWordFilter>
{
	protected DbString			WordColumn	    = new DbString(string.Empty, "Word", "word", true, true, false);
	
	public DbWordFilter() : base("WordFilter", "word_filter")
	{
		AddValue(WordColumn);
	}
	
	public string Word
	{
		get				{ return WordColumn.value; }
		set				{ WordColumn.value = value; }
	}
	
	public override void Update(DbWordFilter src)
	{
		base.Update(src);
		
		Word				= src.Word;
	}
}

public class DbWordFilterTable : DbTable<DbWordFilterTable,DbWordFilter>
{
}
