// Stand-in for the InMobi plug-in's Utils helper that AdsMgr calls: it writes an event's data to the
// log.
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
	public static void logObject(object obj)
	{
		IDictionary<string, object> data = obj as IDictionary<string, object>;
		if (data == null)
		{
			Debug.Log(obj == null ? "null" : obj.ToString());
			return;
		}
		foreach (KeyValuePair<string, object> pair in data)
		{
			Debug.Log(pair.Key + ": " + pair.Value);
		}
	}
}
