using UnityEngine;

/// <summary>
/// An editor asset holding a MySQL script for the server's tables; DbSystem lists them for its schema
/// tools and nothing reads them at run time.
/// </summary>
public class DbMySQLScriptAsset : ScriptableObject
{
}
