using UnityEngine;

/// <summary>
/// Empty placeholder component; Start and Update currently do nothing.
/// </summary>
public class HowToPlay_Welcome : MonoBehaviour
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
