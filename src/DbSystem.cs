using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

#if UNITY_EDITOR
[InitializeOnLoad]
#endif
[ExecuteInEditMode]
public class DbSystem : MonoBehaviour
{
	public enum ConnectionProfile
	{
		Live = 0,
		Test = 1,
		Dev = 2,
		
	}
	
	#region fields
	[NonSerialized]
	private bool initialized;
	public ConnectionProfile profile = ConnectionProfile.Dev;
	public bool traceLog = true;
    public DbTableBase[] tables;
    public DbMySQLScriptAsset[] postCreateTablesScripts;
    public DbMySQLScriptAsset[] onlyScripts;
    
    private static DbSystem _instance;
	#endregion
	
	#region constructor/destructor
	static DbSystem()
    {
    }
	#endregion
	
	#region event handlers
	void Start()
	{
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}
	#endregion
	
	#region instance methods
	public static DbSystem Instance {get{return _instance;}}
	#endregion
	
	#region Unity methods
	void Update()
	{
		if(Instance == null)
		{
			Start();
		}
		if(!initialized)
		{
			if(tables != null)
			{
				foreach(DbTableBase table in tables)
				{
					table.InitInstance();
				}
			}
			initialized = true;
		}
	}
	#endregion
}
