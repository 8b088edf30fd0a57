using UnityEngine;
using System;
using System.Globalization;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class DbValueInfo
{
	public string name;
	public string type;
	
	public DbValueInfo()
	{
		name = string.Empty;
		type = string.Empty;
	}
}

#if UNITY_EDITOR
public interface DbValueEditor
{
    void Draw(int controlId);
    
    DbValueInfo CreateData();
    
    void Clear();
}
#endif


public abstract class DbValue
{
    #region fields
	[Flags] public enum SyncFlag
	{
		None = 0,
		Remove = 0x0001,
		NoAdd = 0x0002,
		SyncValueType = 0x0004,
		SyncFromDatabase = 0x0008,
		SyncToDatabase = 0x0010,
		NoSyncComment = 0x0020,
		AlwaysConfirm = 0x0040
	}
	protected string valueName;
    #endregion
    
    #region constructor/destructor
	public DbValue(string valueName, string sqlColumnName, bool defaultValue, bool notNull,
					bool primaryKey, bool autoIncrement, bool serverOnly)
    {
        this.valueName = valueName;
    }
    
    public abstract bool ParseValue(string content);
    
    public abstract string Value();
	#endregion
	
	#region event handlers
	#endregion
	
	#region instance methods
	public virtual bool ReadTag(DbXmlReader reader, TimeStamp ts, bool masterRecord)
    {
        if(reader.tagName == valueName)
        {
            if(reader.isOpeningTag && !string.IsNullOrEmpty(reader.content))
            {
                return ParseValue(reader.content);
            }
        }
        return false;
    }
    
    public virtual string Write()
    {
        return "<" + valueName + ">" + System.Security.SecurityElement.Escape(Value()) + "</" + valueName + ">" ;
    }
	#endregion

	#region properties
	public string ValueName { get { return valueName; } }
	#endregion
}

public class DbInt : DbValue
{
    #region field declaration
    public int value;
    #endregion
    
    #region constructor/destructor
	public DbInt(int initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool primaryKey = false, bool autoIncrement = false, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, primaryKey, autoIncrement, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = Convert.ToInt32(content);
        return true;
    }
    
    public override string Value()
    {
    	return value.ToString();
    }    
	#endregion
}

public class DbUint : DbValue
{
    #region field declaration
    public uint value;
    #endregion
    
    #region constructor/destructor
	public DbUint(uint initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool primaryKey = false, bool autoIncrement = false, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, primaryKey, autoIncrement, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = Convert.ToUInt32(content);
        return true;
    }
    
    public override string Value()
    {
    	return value.ToString();
    }    
	#endregion
}

public class DbFloat : DbValue
{
    #region field declaration
    public float value;
    #endregion
    
    #region constructor/destructor
	public DbFloat(float initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool primaryKey = false, bool autoIncrement = false, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, primaryKey, autoIncrement, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = Convert.ToSingle(content, CultureInfo.InvariantCulture);
        return true;
    }
    
    public override string Value()
    {
    	return value.ToString(CultureInfo.InvariantCulture);
    }    
	#endregion
}

public class DbChar32 : DbValue
{
    #region field declaration
    public string value;
    #endregion
    
    #region constructor/destructor
	public DbChar32(string initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool unique = false, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, false, false, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = content;
        return true;
    }
    
    public override string Value()
    {
    	return value.ToString();
    }    
	#endregion
}

public class DbChar64 : DbValue
{
    #region field declaration
    public string value;
    #endregion
    
    #region constructor/destructor
	public DbChar64(string initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool unique = false, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, false, false, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = content;
        return true;
    }
    
    public override string Value()
    {
    	return value.ToString();
    }    
	#endregion
}

public class DbChar128 : DbValue
{
    #region field declaration
    public string value;
    #endregion
    
    #region constructor/destructor
	public DbChar128(string initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool unique = false, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, false, false, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = content;
        return true;
    }
    
    public override string Value()
    {
    	return value.ToString();
    }    
	#endregion
}

public class DbString : DbValue
{
    #region field declaration
    public string value;
    #endregion
    
    #region constructor/destructor
	public DbString(string initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, false, false, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = content;
        return true;
    }
    
    public override string Value()
    {
    	return value.ToString();
    }    
	#endregion
}

public class DbBool : DbValue
{
    #region field declaration
    public bool value;
    #endregion
    
    #region constructor/destructor
	public DbBool(bool initalValue, string valueName, string sqlColumnName,
				bool defaultValue = true, bool notNull = true, bool serverOnly = false) : base(valueName, sqlColumnName, defaultValue, notNull, false, false, serverOnly)
	{
		this.value = initalValue;
	}
	#endregion

    #region public and private methods
    public override bool ParseValue(string content)
    {
        value = Convert.ToInt32(content) > 0 ? true : false;
        return true;
    }
    
    public override string Value()
    {
    	int i = value == true ? 1 : 0;
    	return i.ToString();
    }    
	#endregion
}

[System.Serializable]
public class TimeStamp
{
    public DateTime Date;

    public TimeStamp(bool zero = false)
    {
        if(zero)
            Date = DateTime.MinValue;
        else
            Date = DateTime.UtcNow;
    }

    public string DbFormat { get { return Date.ToString("yyyy-MM-dd HH:mm:ss"); } }
}
