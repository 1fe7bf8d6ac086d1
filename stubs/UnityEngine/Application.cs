// Stand-in for Unity's Application: level loading, quit, platform flags, page calls.
namespace UnityEngine
{
	public static class Application
	{
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		public static void Quit() => Engine.QuitRequested = true;
		/// <summary>
		/// Always false in this stub, whereas Unity returns true when the game runs inside the
		/// editor.
		/// </summary>
		public static bool isEditor => false;
		public static bool isWebPlayer => Engine.IsWebPlayer;
		public static bool runInBackground { get; set; }

		public static void ExternalCall(string functionName, params object[] args)
		{
			if (Engine.ExternalCall != null) Engine.ExternalCall(functionName, args);
			else Debug.Log("ExternalCall " + functionName + " (no page)");
		}
		public static void ExternalEval(string script)
		{
			if (Engine.ExternalEval != null) Engine.ExternalEval(script);
			else Debug.Log("ExternalEval " + script + " (no page)");
		}
	}
}
