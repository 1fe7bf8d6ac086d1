// Stand-in for Unity's Time: advances only by the host's fixed step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			deltaTime = Engine.Step * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			realtimeSinceStartup += Engine.Step;
			frameCount++;
		}
		internal static void Reset()
		{
			time = deltaTime = timeSinceLevelLoad = realtimeSinceStartup = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
