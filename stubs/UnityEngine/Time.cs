// Stand-in for Unity's Time: advances only by the host's fixed step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			// deltaTime is a fixed step, never measured frame time as in Unity.
			deltaTime = Engine.Step * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			frameCount++;
		}
		internal static void Reset()
		{
			time = deltaTime = timeSinceLevelLoad = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
