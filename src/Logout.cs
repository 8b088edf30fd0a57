using UnityEngine;

/// <summary>
/// Both Unity callbacks have empty bodies, so this component performs no work.
/// </summary>
public class Logout : MonoBehaviour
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
