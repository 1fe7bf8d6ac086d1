// Stand-in for Unity's PlayerPrefs: a text file "playerprefs.txt" in Engine.PlayerPrefsFolder, one escaped key=value a line.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string FilePath => Engine.PlayerPrefsFolder == null ? null : Path.Combine(Engine.PlayerPrefsFolder, "playerprefs.txt");

		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
		/// <summary>
		/// Every SetString and SetInt rewrites the whole file at once, while Unity writes
		/// preferences to disk only on Save or when the application quits.
		/// </summary>
		public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
		public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

		public static void Save()
		{
			var path = FilePath;
			if (path == null) return;
			Directory.CreateDirectory(Engine.PlayerPrefsFolder);
			var sb = new StringBuilder();
			foreach (var kv in values) sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(path, sb.ToString());
		}

		internal static void Load()
		{
			values.Clear();
			var path = FilePath;
			if (path == null || !File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
			}
			return sb.ToString();
		}
	}
}
