using UnityEngine;
using System;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public abstract class DbTable<T, R> : DbTableRecords<R> where T : Component  where R : DbRecord<R>, new()
{
	public static List<R> CachedRecords = new List<R>();
	private static DbTable<T, R> _instance = null;
	
	#region constructor/destructor
    protected DbTable()
    {
    }
	#endregion
	
	#region event handlers
	public override void InitInstance()
    {
        _instance = this;
        DbRecord<R>.Table = _instance;
    }
	#endregion
	
	#region instance methods
	public override R FindRecord(int id)
    {
        if(id < 1)
            return null;
        R cache = CachedRecords.Find(r =>
		                             {
		                             	return r.Id == id;
		                             }
		);

        return cache;
    }

    public override bool AddRecord(R record)
    {
        if(record.Id < 1)
        {
            return false;
        }
        
        R item = CachedRecords.Find(r =>
                                     {
                                         return r.Id == record.Id;
                                     }
        );

        if(item != null)
        {
            return false;
        }

        CachedRecords.Add(record);
        return true;
    }

    public override bool RemoveRecord(R record)
    {
        if(CachedRecords.Remove(record))
        {
            record.deleted = true;
            return true;
        }

        return false;
    }

    public override bool RemoveRecord(int id)
    {
        return RemoveRecord(FindRecord(id));
    }
	#endregion

    public override string TableName()
    {
        R assetRecord = new R();
        return assetRecord.TableName;
    }

    public override string WriteRecord(R record)
    {
        string s = "<" + TableName() + ">\n";
        s += record.WriteValues();
        s += "</" + TableName() + ">";
        return s;
    }
    
    public override R UpdateRecord(DbXmlReader reader, TimeStamp ts, bool masterRecord)
    {
        do
        {
            if(reader.tagName == TableName())
            {
                if(reader.isOpeningTag)
                {
                    R record = new R();
                    while(reader.Read())
                    {
                        if(reader.tagName == TableName() && !reader.isOpeningTag)
                        {
                            if(masterRecord)
                                return null;
                            
                            R cache = FindRecord(record.Id);
                            if(cache == null)
                            {
                                if(record.Id < 1)
                                    return null;
                                
                                cache = new R();
                                cache.Id = record.Id;

                                bool success = AddRecord(cache);
                                if(!success)
                                    return null;
                            }

                            cache.Update(record);
                            return cache;
                        }
                        record.ReadTag(reader, ts, masterRecord);
                    }
                }
            }
        } while(reader.Read());
        return null;
    }

    public static DbTable<T, R> Instance
    {
        get
        {
            if(_instance == null)
            {
                T[] objects = FindObjectsOfType<T>();
                if(objects != null && objects.Length > 0)
                    _instance = objects[0] as DbTable<T, R>;
            }
            return _instance;
        }
    }
}
