// Stand-in for the Unity 4 engine (UnityEngine.Time): game time advanced by the frame loop on the real
// clock.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return EngineHost.RealTime; } }

		internal static void Advance(float realDelta)
		{
			unscaledDeltaTime = realDelta;
			deltaTime = realDelta * timeScale;
			time += deltaTime;
			frameCount++;
		}
	}
}
