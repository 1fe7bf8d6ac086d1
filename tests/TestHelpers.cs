// Helpers shared by the test files: requests to the game server stand-in as another player's game sends
// them, the PC build booted for a player, and the GUI controls of the last frame.
using System;
using System.Linq;
using System.Net.Http;
using Host;
using UnityEngine;
using Xunit;

public static class TestHelpers
{
	static readonly HttpClient Http = new HttpClient();

	public static string Md5(string s) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	// A text as the game codes it for the server: its UTF-8 bytes in lowercase hex.
	public static string Code(string s) => Convert.ToHexString(System.Text.Encoding.UTF8.GetBytes(s)).ToLowerInvariant();

	// An unsigned request to the game server.
	public static string Get(GameServer s, string query) => Http.GetStringAsync("http://127.0.0.1:" + s.Start() + "/server.php?" + query).Result;
	// A player's profile row (request 1; the server makes the player if it doesn't know him).
	public static string[] Profile(GameServer s, int id) => Get(s, "id=" + id + "&requestCode=1").Split('^');

	// A signed request, as the game sends it: sig = MD5 of the parameters and phpSecret.
	public static string Call(GameServer s, int id, int code, params string[] pars)
	{
		string sig = "id=" + id + "requestCode=" + code + string.Concat(pars) + Md5("PHP_SECRET_PLACEHOLDER");
		return Get(s, "id=" + id + "&requestCode=" + code + string.Concat(pars.Select(p => "&" + p)) + "&sig=" + Md5(sig));
	}

	// The PC build of that player, after its first seconds.
	public static Game Boot(int id, GameServer server, float seconds = 3)
	{
		var g = Game.PC(id, server);
		g.Wait(seconds);
		return g;
	}

	// The PC build of a player the server knows: it opens the menu.
	public static Game PcMenu(int id, GameServer server, float seconds = 3)
	{
		var g = Boot(id, server, seconds);
		Assert.Equal("MainMenu", Engine.LoadedLevel);
		return g;
	}

	// A control with exactly that text; one whose text holds that part.
	public static bool Shows(string text) => GUI.Records.Any(r => r.Text == text);
	public static bool ShowsPart(string part) => GUI.Records.Any(r => r.Text != null && r.Text.Contains(part));

	// The number of the first control that fits (-1 if none): by a test of the record, kind, kind and text, kind and rectangle.
	public static int Find(Func<GUIRecord, bool> f) => GUI.Records.FindIndex(r => f(r));
	public static int Find(string kind) => Find(r => r.Kind == kind);
	public static int Find(string kind, string text) => Find(r => r.Kind == kind && r.Text == text);
	public static int Find(string kind, Func<Rect, bool> where) => Find(r => r.Kind == kind && where(r.Rect));

	// A control placed at (x*width, y*height), as the menus place them, to within tolerance pixels.
	public static bool IsAt(GUIRecord r, float x, float y, float tolerance = 0.5f) =>
		Math.Abs(r.Rect.x - x * Screen.width) < tolerance && Math.Abs(r.Rect.y - y * Screen.height) < tolerance;
	public static int IndexAt(string kind, float x, float y, float tolerance = 0.5f) => Find(r => r.Kind == kind && IsAt(r, x, y, tolerance));

	// Press control number n, and a frame more to draw what it opened.
	public static void ClickNum(Game g, int n)
	{
		g.Click(n);
		g.Frames(1);
	}

	// Press the buttons with these texts one after another (each must be there), then wait.
	public static void ClickAll(Game g, float seconds, params string[] buttons)
	{
		foreach (var b in buttons) Assert.True(g.Click(b), b);
		g.Wait(seconds);
	}
	// The same, waiting after each.
	public static void ClickEach(Game g, float seconds, params string[] buttons)
	{
		foreach (var b in buttons) ClickAll(g, seconds, b);
	}
}
