// Stand-in for the Anti-Cheat Toolkit's injection detector (CodeStage.AntiCheat.Detectors): no foreign
// assembly is ever injected here, so the detection callback never fires.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class InjectionDetector
	{
		public static void StartDetection(Action callback)
		{
		}
	}
}
