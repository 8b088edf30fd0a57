using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public abstract class DbTableBase : DbMonoBehavior
{
	#region constructor/destructor
    protected DbTableBase()
    {
    }
	#endregion
	
	#region event handlers
	#endregion
	
	#region instance methods
	public virtual void InitInstance()
    {
    }

    public abstract string TableName();
    #endregion
}
