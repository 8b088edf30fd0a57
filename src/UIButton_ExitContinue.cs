/*
 * Records in a static flag, shared by every instance, that exit was requested.
 */
using UnityEngine;

public class UIButton_ExitContinue : MonoBehaviour
{

	public static bool exitPressed = false;
	
	public void Exit()
	{
		if(!exitPressed)
			exitPressed=true;
	}
}
