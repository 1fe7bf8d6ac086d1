// Helpers shared by the test files: requests to the game server stand-in as another player's game sends
// them, and the PC build booted for a player.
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
}
