// Issue 8: the PC build's campaign, quick battle, network game and map editor through the Photon and game server stand-ins.
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Host;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	const float W = 1024, H = 768;
	static readonly HttpClient Http = new HttpClient();

	static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	static string Code(string s) => Convert.ToHexString(Encoding.UTF8.GetBytes(s)).ToLowerInvariant();
	static string Get(GameServer s, string query) => Http.GetStringAsync("http://127.0.0.1:" + s.Start() + "/server.php?" + query).Result;
	static string[] Profile(GameServer s, int id) => Get(s, "id=" + id + "&requestCode=1").Split('^');

	// A player the server knows already, so the PC build opens the menu at once.
	static Game Menu(GameServer s, int id)
	{
		Profile(s, id);
		var g = Game.PC(id, s);
		g.Wait(2);
		Assert.Equal("MainMenu", Engine.LoadedLevel);
		return g;
	}

	static void Go(Game g, params string[] buttons)
	{
		foreach (var b in buttons) { Assert.True(g.Click(b), b); g.Wait(1.1f); }
	}

	// The button drawn over the point (fractions of the screen).
	static int Btn(float fx, float fy)
	{
		float x = fx * W, y = fy * H;
		for (int i = GUI.Records.Count - 1; i >= 0; i--)
		{
			var r = GUI.Records[i];
			if (r.Kind == "Button" && x >= r.Rect.x && x < r.Rect.xMax && y >= r.Rect.y && y < r.Rect.yMax) return i;
		}
		return -1;
	}

	static bool Shows(string part) => GUI.Records.Any(r => r.Text != null && r.Text.Contains(part));
	static bool Connecting => Shows("Идёт соединение");

	// A campaign room or level tile i of the 2 x 3 grid.
	static void Tile(Game g, int i) { g.Click(Btn(0.275f + 0.45f * (i % 2), 0.24f + 0.25f * (i / 2))); g.Wait(0.1f); }

	static void WalkToEnd(Game g)
	{
		g.Hold(KeyCode.RightArrow, true);
		for (int i = 0; i < 40 && !Shows("Уровень пройден!"); i++) g.Wait(0.5f);
		g.Hold(KeyCode.RightArrow, false);
	}

	[Fact]
	public void CampaignJoinsAFreeRoomTakesTenEnergyLoadsTheServerMapAndAWinOpensTheNextLevel()
	{
		var s = new GameServer();
		try
		{
			using var g = Menu(s, 800001);
			PhotonNetwork.AddRemoteRoom("MCB^IC^0^Game^0", 3, 8);
			Go(g, "Игра", "Кампания");
			Tile(g, 0);
			Tile(g, 1);
			Assert.False(Connecting, "level 1 is locked until level 0 is done");
			Tile(g, 0);
			Assert.True(Connecting);
			g.Wait(3);
			Assert.Equal("MCB^IC^0^Game^0", PhotonNetwork.room.name);
			Assert.Equal(4, PhotonNetwork.room.playerCount);
			Assert.Equal(40, g.OH.energy);
			Assert.Equal("Battle", Engine.LoadedLevel);
			Assert.Contains(Engine.Log, l => l.Contains("requestCode=3&idmap=-1000&"));
			Assert.Equal(5, GameObject.FindGameObjectsWithTag("Panel").Length);
			Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));

			WalkToEnd(g);
			Assert.Equal(1, g.OH.rooms[0]);
			Go(g, "Дальше!", "Дальше в бой!");
			g.Wait(1);
			Assert.Equal("MainMenu", Engine.LoadedLevel);
			Assert.Null(PhotonNetwork.room);
			Assert.Equal("1:0:0:0:0:0", Profile(s, 800001)[27]);
			Assert.Equal("40", Profile(s, 800001)[15]);
			Tile(g, 0);
			Tile(g, 1);
			Assert.True(Connecting, "a win opens the next level");
		}
		finally { s.Stop(); }
	}

	[Fact]
	public void CampaignLocksLowEnergyDialogVipAndTheNextFreeDimension()
	{
		var s = new GameServer();
		try
		{
			using var g = Menu(s, 800002);
			PhotonNetwork.AddRemoteRoom("MCB^IC^0^Game^0", 8, 8);
			PhotonNetwork.AddRemoteRoom("MCB^IC^3^Game^1", 1, 8);
			Go(g, "Игра", "Кампания");
			for (int i = 1; i < 6; i++) Assert.True(Shows("Нужен " + g.OH.roomsLevelToOpen[i] + " "));
			Tile(g, 1);
			Assert.True(Shows("Нужен 2 "), "room 1 needs level 2");
			g.OH.level = 2;
			g.Wait(0.1f);
			Assert.False(Shows("Нужен 2 "));
			Tile(g, 1);
			Assert.False(Shows("Нужен"));
			Go(g, "Назад");
			Tile(g, 0);
			g.OH.energy = 5;
			g.OH.timeOfLastUseEnergy = Time.time;
			Tile(g, 0);
			Assert.False(Connecting);
			Assert.True(Shows("У вас мало энергии"));
			Go(g, "Играть");
			Assert.True(g.OH.isLowEnergy);
			g.Wait(3);
			Assert.Equal("MCB^IC^0^Game^2", PhotonNetwork.room.name);
			Assert.Equal("Battle", Engine.LoadedLevel);
			Assert.Equal(0, g.OH.energy);
		}
		finally { s.Stop(); }
		var v = new GameServer();
		try
		{
			using var g = Menu(v, 800003);
			g.OH.energy = 0;
			g.OH.StartVIP(1);
			Go(g, "Игра", "Кампания");
			Tile(g, 0);
			Tile(g, 0);
			Assert.True(Connecting, "VIP plays without energy");
			g.Wait(3);
			Assert.Equal("Battle", Engine.LoadedLevel);
			Assert.Equal(0, g.OH.energy);
		}
		finally { v.Stop(); }
	}
}
