using UnityEngine;

/// <summary>
/// Holds offsets and press and release clips; no per-frame logic runs here.
/// </summary>
public class TutorialHandFX : MonoBehaviour
{
    public Vector3 StartOffset;
    public Vector3 EndOffset;

    protected Note hostNote;

    public AnimationClip PressAnim;
    public AnimationClip ReleaseAnim;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	  
	}
}
