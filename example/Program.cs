// The host's command line: `android [prefsDir]` or `pc VIEWER_ID [dataDir]`, then one command a line on
// standard input; prints the new log lines and page calls after each. A last argument `trailer` puts the menu in trailer mode.
using System;
using System.Globalization;
using UnityEngine;
using Host;

// IndexOf > 0 ignores "trailer" in the mode slot. Anywhere later, it is stripped out before the
// argument checks.
bool trailer = Array.IndexOf(args, "trailer") > 0;
if (trailer) args = Array.FindAll(args, a => a != "trailer");
if (args.Length == 0 || (args[0] != "android" && args[0] != "pc") || (args[0] == "pc" && args.Length < 2))
{
	Console.WriteLine("usage: android [prefsDir] | pc VIEWER_ID [dataDir], then optionally trailer");
	return 1;
}
var inv = CultureInfo.InvariantCulture;
// The game is disposed when the top-level program returns. A non-numeric VIEWER_ID throws here,
// outside the command loop's catch.
using var game = args[0] == "pc" ? Game.PC(int.Parse(args[1]), null, args.Length > 2 ? args[2] : null) : Game.Android(args.Length > 1 ? args[1] : null);
game.Trailer = trailer;
// These are cursors into Engine.Log and game.PageCalls, so each Flush prints only the entries
// added since the last one.
int logSeen = 0, pageSeen = 0;
string scene = null;
void Flush()
{
	for (; logSeen < Engine.Log.Count; logSeen++) Console.WriteLine("log: " + Engine.Log[logSeen]);
	for (; pageSeen < game.PageCalls.Count; pageSeen++) Console.WriteLine("page: " + game.PageCalls[pageSeen]);
	if (scene != Engine.LoadedLevel) Console.WriteLine("scene: " + (scene = Engine.LoadedLevel));
}
// One second of play lets the first scene load before the first prompt.
game.Wait(1);
Flush();
Console.WriteLine("commands: screen, click TEXT|N, item N I, type N TEXT, key NAME, hold NAME on|off, axis NAME VALUE, touch X Y [X2 Y2 [SECONDS]], room NAME PLAYERS MAX, wait SECONDS, quit");
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
	// The split gives at most three parts, so the third keeps its spaces for "type N TEXT". Click,
	// touch and room re-read the whole line because they need the full text or more than three
	// values.
	var p = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
	if (p.Length == 0) continue;
	try
	{
		switch (p[0])
		{
			case "screen": foreach (var s in game.Screen()) if (!s.EndsWith("DrawTexture ''")) Console.WriteLine(s); break;
			case "click":
				string what = line.Trim().Substring(5).Trim();
				if (int.TryParse(what, out int n)) game.Click(n);
				else if (!game.Click(what)) Console.WriteLine("no control '" + what + "'");
				break;
			case "item": game.ClickItem(int.Parse(p[1]), int.Parse(p[2])); break;
			case "type": game.Type(int.Parse(p[1]), p.Length > 2 ? p[2] : ""); break;
			case "key": game.Key(Enum.Parse<KeyCode>(p[1], true)); break;
			case "hold":
				// hold defaults to on. A name that does not parse as a KeyCode is sent as a named
				// button.
				bool on = p.Length < 3 || p[2] == "on";
				if (Enum.TryParse<KeyCode>(p[1], true, out var k)) game.Hold(k, on); else game.Button(p[1], on);
				break;
			case "axis": game.Axis(p[1], float.Parse(p[2], inv)); break;
			case "touch":
				var t = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				float x = float.Parse(t[1], inv), y = float.Parse(t[2], inv);
				// With only X and Y given, the touch ends where it starts and lasts 0.1 s, so
				// "touch 10 20" is a 0.1 s tap at (10,20).
				game.Touch(x, y, t.Length > 4 ? float.Parse(t[3], inv) : x, t.Length > 4 ? float.Parse(t[4], inv) : y, t.Length > 5 ? float.Parse(t[5], inv) : 0.1f);
				break;
			case "room":
				var r = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				PhotonNetwork.AddRemoteRoom(r[1], int.Parse(r[2]), int.Parse(r[3]));
				break;
			case "wait": game.Wait(float.Parse(p[1], inv)); break;
			case "quit": Flush(); return 0;
			default: Console.WriteLine("unknown command " + p[0]); break;
		}
		// Two frames let each command take effect before Flush. The screen command only reads
		// state and advances nothing.
		if (p[0] != "screen") game.Frames(2);
	}
	catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
	{
		Console.WriteLine("bad command: " + e.Message);
	}
	Flush();
}
Flush();
if (Engine.QuitRequested) Console.WriteLine("Application.Quit");
return 0;
