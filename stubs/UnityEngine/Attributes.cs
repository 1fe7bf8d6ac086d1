// Stand-in for Unity's attributes and small enums used by scripts.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }
}
