using UnityEngine;

/// <summary>
/// Holds a note skin's title together with its profile and platform unlock requirements.
/// </summary>
public class NoteSkinPreview : MonoBehaviour 
{
    public string Title;
    public uint ProfileUnlockRequirements;
	public uint PlatformUnlockRequirements;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
