using System;
using System.Collections.Generic;

/// <summary>
/// A list of links to child records. The list element holds one item element per child, each read
/// as a DbRecordLink: its Id and, when the server sends it, the nested record that fills the child table.
/// </summary>
[System.Serializable]
public class DbChildRecordLinks<T> : DbValue where T : DbRecord<T>, new()
{
	#region field declaration
	public List<DbRecordLink<T>> childItems = new List<DbRecordLink<T>>();
	protected string itemValueName;
	protected string foreignKeySqlColumn;
	#endregion

	#region constructor/destructor
	/// <summary>
	/// The list has no SQL column of its own. Each child refers back through foreignKeySqlColumn.
	/// </summary>
	public DbChildRecordLinks(string listValueName, string itemValueName, string foreignKeySqlColumn) : base(listValueName, string.Empty, false, false, false, false, false)
	{
		this.itemValueName = itemValueName;
		this.foreignKeySqlColumn = foreignKeySqlColumn;
	}
	#endregion

	#region instance methods
	public void Clone(DbChildRecordLinks<T> src)
	{
		// Clone builds a new list of Id-only links. Nested records in src are not carried, and
		// earlier references keep the old list.
		childItems = new List<DbRecordLink<T>>();
		foreach (DbRecordLink<T> item in src.childItems)
		{
			childItems.Add(NewItem(item.Id));
		}
	}
	#endregion

	#region public and private methods
	public override bool ReadTag(DbXmlReader reader, TimeStamp ts, bool masterRecord)
	{
		if (reader.tagName == valueName && reader.isOpeningTag)
		{
			// The list is cleared first, so an empty list element leaves it empty.
			childItems.Clear();
			while (reader.Read(valueName))
			{
				// Within the list, only opening item tags are read. Any other tag is skipped until
				// the list closes.
				if (reader.tagName == itemValueName && reader.isOpeningTag)
				{
					// The Id stays -1 unless the item's own tag supplies one.
					DbRecordLink<T> item = NewItem(-1);
					item.ReadTag(reader, ts, masterRecord);
					childItems.Add(item);
				}
			}
			return true;
		}
		// Returning false lets the caller offer the tag to its other values.
		return false;
	}

	public override bool ParseValue(string content)
	{
		childItems.Clear();
		// Ids are comma-separated, and empty entries are dropped. "3,,7" gives 3 and 7, and ""
		// gives an empty list. A non-number throws after the list was cleared.
		foreach (string id in content.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			childItems.Add(NewItem(Convert.ToInt32(id)));
		}
		return true;
	}

	public override string Value()
	{
		// This joins the items with commas, the form that ParseValue splits.
		return string.Join(",", childItems.ConvertAll(item => item.Value()).ToArray());
	}

	public override string Write()
	{
		string s = "<" + valueName + ">";
		foreach (DbRecordLink<T> item in childItems)
		{
			s += item.Write();
		}
		return s + "</" + valueName + ">";
	}

	private DbRecordLink<T> NewItem(int id)
	{
		DbRecordLink<T> item = new DbRecordLink<T>(itemValueName, foreignKeySqlColumn);
		item.Id = id;
		return item;
	}
	#endregion
}
