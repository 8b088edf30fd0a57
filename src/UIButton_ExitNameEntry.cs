/*
 * Exposes a public exit method whose body takes no action.
 */
using UnityEngine;

public class UIButton_ExitNameEntry : MonoBehaviour
{
	public void CallExit(){
	}
}
