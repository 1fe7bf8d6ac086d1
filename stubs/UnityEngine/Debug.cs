// Stand-in for Unity's Debug: the log goes to Engine.Log.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Engine.Write(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Engine.Write("Warning: " + message);
		public static void LogError(object message) => Engine.Write("Error: " + message);
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}
}
