using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Has no fields and does no work; Start and Update are empty.
/// </summary>
public class ArcadeSyncMachineWebRequest : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
