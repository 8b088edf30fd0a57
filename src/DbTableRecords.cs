using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public abstract class DbTableRecords<T> : DbTableBase
{
	public virtual T FindRecord(int id)
    {
        return default(T);
    }

    public virtual bool AddRecord(T record)
    {
        return false;
    }

    public virtual bool RemoveRecord(T record)
    {
        return false;
    }

    public virtual bool RemoveRecord(int id)
    {
        return false;
    }

    public virtual T UpdateRecord(DbXmlReader reader, TimeStamp ts)
    {
        return UpdateRecord(reader, ts, false);
    }
    public virtual T UpdateRecord(DbXmlReader reader, TimeStamp ts, bool masterRecord)
    {
        return default(T);
    }
    
    public virtual string WriteRecord(T record)
    {
        return string.Empty;
    }
}
