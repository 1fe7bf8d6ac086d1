// Stand-in for Unity's Input: axes, buttons and keys as the host sets them for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Period = 46,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, D = 100, S = 115, W = 119, Z = 122,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323
	}

	public static class Input
	{
		// Keys and buttons ("b:" + name) share one state table.
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		static HashSet<string> now = new HashSet<string>(), prev = new HashSet<string>();

		/// <summary>
		/// This returns exactly the value the host set, with no smoothing, whereas Unity eases
		/// keyboard axes toward their target over time.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
		public static bool GetButton(string name) => now.Contains("b:" + name);
		public static bool GetKeyDown(KeyCode k) => Down(k.ToString());
		public static bool GetKeyUp(KeyCode k) => Up(k.ToString());
		static bool Down(string k) => now.Contains(k) && !prev.Contains(k);
		static bool Up(string k) => prev.Contains(k) && !now.Contains(k);

		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetKey(KeyCode k, bool on) => Set(k.ToString(), on);
		public static void PressKey(KeyCode k) => pressed.Add(k.ToString());
		public static void SetButton(string name, bool on) => Set("b:" + name, on);
		public static void PressButton(string name) => pressed.Add("b:" + name);
		public static void ClearAll() { axes.Clear(); held.Clear(); pressed.Clear(); now.Clear(); prev.Clear(); }
		static void Set(string k, bool on) { if (on) held.Add(k); else held.Remove(k); }

		internal static void BeginFrame()
		{
			prev = now;
			now = new HashSet<string>(held);
			now.UnionWith(pressed);
			pressed.Clear();
		}
	}
}
