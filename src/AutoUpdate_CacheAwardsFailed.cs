using UnityEngine;

/// <summary>
/// Empty behaviour: both Unity callbacks do nothing, so attaching it has no effect.
/// </summary>
public class AutoUpdate_CacheAwardsFailed : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
