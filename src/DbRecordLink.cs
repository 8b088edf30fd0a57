using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class DbRecordLink<T> : DbValue where T : DbRecord<T>, new()
{
    #region field declaration
    protected T _record = null;
    protected int _id = -1;
    #endregion
    
    #region constructor/destructor
	public DbRecordLink() : base(string.Empty, string.Empty, false, false, false, false, false)
	{
	}
	public DbRecordLink(string valueName, string sqlColumnName, bool linksToAncestor = false) : base(valueName, sqlColumnName, true, true, false, false, false)
	{
	}
	#endregion
	
	#region event handlers
	#endregion
	
	#region instance methods
	#endregion

	#region properties
	public int Id
	{
		get{return _id;}
		set{_id = value;}
	}

	public T record
    {
        get
        {
            if(DbRecord<T>.Table != null)
                return DbRecord<T>.Table.FindRecord(Id);
            return null;
        }
    }
	#endregion
	
	#region public and private methods
	public override bool ReadTag(DbXmlReader reader, TimeStamp ts, bool masterRecord)
    {
        if(reader.tagName == valueName && reader.isOpeningTag)
        {
            while(reader.Read(valueName))
            {
                if(reader.tagName == "Id" && reader.isOpeningTag)
                {
                    ParseValue(reader.content);
                }
                else if(reader.tagName == "Record" && reader.isOpeningTag)
                {
                    T record = DbRecord<T>.Table.UpdateRecord(reader, ts, masterRecord);
                }
            }
            return true;
        }
        return false;
    }
    
    public override string Value()
    {
    	return _id.ToString();
    }
    
    public override string Write()
    {
        return "<" + valueName + "><Id>" + Value() + "</Id></" + valueName + ">" ;
    }    

    public override bool ParseValue(string content)
    {
        _id = Convert.ToInt32(content);
        return true;
    }
	#endregion
}
