// Stand-in for Unity's Resources: prefabs the host registered by name.
namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) => Engine.FindPrefab(path);
	}
}
