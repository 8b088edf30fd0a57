// The award notification machine (a plain StateMachine on its own object): AwardNotification_Ready first
// (it polls the queue of unlocked awards), the pop-up and its details.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildAwardNotification(StateMachine awardNotification)
		{
			AddState<AwardNotification_Ready>(awardNotification.transform, s => s.RenotifyCooldownTime = 2f);
			AddState<AwardNotification_Notify>(awardNotification.transform, s => s.MaxDisplayTime = 4f);
			AddState<AwardNotification_Details>(awardNotification.transform);
		}
	}
}
