using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class DbRecordInfo
{
	public int id;
	public TimeStamp lastModified;
	
	public DbRecordInfo()
	{
		id = -1;
		lastModified = new TimeStamp();
	}
}

[System.Serializable]
public class DbRecordBase
{
	private string _tableName;
	
	public DbRecordBase(string tableName, string sqlTableName)
	{
		_tableName = tableName;
	}
	
	public string TableName {get{return _tableName;}}
}


[System.Serializable]
public class DbRecord<T> : DbRecordBase where T : DbRecord<T>
{
	[Flags] public enum SyncFlag
	{
		None = 0,
		TableDropExisting = 0x0001,
		TableCreate = 0x0002,
		DeleteMissingRows = 0x0004,
		AddNewRows = 0x0008,
		SyncExistingRows = 0x0010,
		DeleteMissingColumns = 0x0020,
		AddNewColumns = 0x0040,
		SyncExistingColumns = 0x0080,
	}

    #region field declaration
    public bool deleted = false;
    public bool outOfDate = false;
    public bool dirty = false;
	private DbInt _id = new DbInt(-1, "Id", "id", false, true, true, true);
	private DbTimestamp _lastModified = new DbTimestamp(new TimeStamp(), "LastModified", "last_modified");
	public TimeStamp modified = new TimeStamp();
	private List<DbValue> _values = new List<DbValue>();
	public static DbTableRecords<T> Table = null;
    #endregion
    
    #region constructor/destructor
	public DbRecord(string tableName, string sqlTableName) : base(tableName, sqlTableName)
	{
		AddValue(_id);
		AddValue(_lastModified);
	}
	#endregion
	
	#region event handlers
	#endregion
	
	#region instance methods
	public virtual void Update(T src)
    {
        Id = src.Id;
    }
    #endregion
    		
    #region properties
    public int Id
	{
		get{return _id.value;}
		set{_id.value = value;}
	}
	public TimeStamp LastModified
	{
		get{return _lastModified.value;}
		set{_lastModified.value = value;}
	}
	#endregion
    
    public string WriteValues()
    {
        string s = string.Empty;
        
        foreach(DbValue value in _values)
        {
            s += value.Write() + '\n';
        }
        
        return s;
    }
    
    public bool ReadTag(DbXmlReader reader, TimeStamp ts, bool masterRecord)
    {
        foreach(DbValue value in _values)
        {
            if(value.ReadTag(reader, ts, masterRecord))
                return true;
        }
        return false;
    }

	#region private/protected methods
	protected void AddValue(DbValue a)
	{
		_values.Add(a);
	}
	#endregion
}
