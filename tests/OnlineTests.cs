// The PC build's campaign, quick battle, network game and map editor through the Photon and game server stand-ins.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

/// <summary>
/// Runs the PC build's menus against a GameServer and PhotonNetwork, with remote rooms added by
/// name and player count before the menus list them. Room names are '^'-separated fields. Each test
/// checks the room joined or created, the map the server was asked for, the energy spent and what
/// the profile kept.
/// </summary>
public class OnlineTests
{
	const float W = 1024, H = 768;

	// A player the server knows already, so the PC build opens the menu at once.
	static Game Menu(GameServer s, int id)
	{
		// The profile exists on the server before the game boots.
		Profile(s, id);
		return PcMenu(id, s, 2);
	}

	static void Go(Game g, params string[] buttons) => ClickEach(g, 1.1f, buttons);

	// The button drawn over the point (fractions of the screen).
	static int Btn(float fx, float fy)
	{
		float x = fx * W, y = fy * H;
		// Scans from the last record back, so among overlapping buttons the one drawn last, on
		// top, wins. Right and bottom edges are excluded, and -1 means nothing is there.
		for (int i = GUI.Records.Count - 1; i >= 0; i--)
		{
			var r = GUI.Records[i];
			if (r.Kind == "Button" && x >= r.Rect.x && x < r.Rect.xMax && y >= r.Rect.y && y < r.Rect.yMax) return i;
		}
		return -1;
	}

	static bool Connecting => ShowsPart("Идёт соединение");

	// A campaign room or level tile i of the 2 x 3 grid.
	static void Tile(Game g, int i) { g.Click(Btn(0.275f + 0.45f * (i % 2), 0.24f + 0.25f * (i / 2))); g.Wait(0.1f); }

	static void WalkToEnd(Game g)
	{
		g.Hold(KeyCode.RightArrow, true);
		// Holds right for at most 40 half-second waits (20 s), stopping once the level-complete
		// label shows, and always releases the key.
		for (int i = 0; i < 40 && !ShowsPart("Уровень пройден!"); i++) g.Wait(0.5f);
		g.Hold(KeyCode.RightArrow, false);
	}

	[Fact]
	public void CampaignJoinsAFreeRoomTakesTenEnergyLoadsTheServerMapAndAWinOpensTheNextLevel()
	{
		var s = new GameServer();
		try
		{
			using var g = Menu(s, 800001);
			// The clanchat room is never joined; the campaign joins the other room, whose 3
			// players become 4.
			PhotonNetwork.AddRemoteRoom("MCB^clanchat^7", 2, 255);
			PhotonNetwork.AddRemoteRoom("MCB^IC^0^Game^0", 3, 8);
			Go(g, "Игра", "Кампания");
			// Tile i is column i % 2, row i / 2. The first click opens room 0; the second picks
			// level 1, which is locked.
			Tile(g, 0);
			Tile(g, 1);
			Assert.False(Connecting, "level 1 is locked until level 0 is done");
			Tile(g, 0);
			Assert.True(Connecting);
			g.Wait(3);
			Assert.Equal("MCB^IC^0^Game^0", PhotonNetwork.room.name);
			Assert.Equal(4, PhotonNetwork.room.playerCount);
			// The campaign took 10 of the 50 energy, and the server was asked for map -1000.
			Assert.Equal(40, g.OH.energy);
			Assert.Equal("Battle", Engine.LoadedLevel);
			Assert.Contains(Engine.Log, l => l.Contains("requestCode=3&idmap=-1000&"));
			Assert.Equal(5, GameObject.FindGameObjectsWithTag("Panel").Length);
			Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));

			WalkToEnd(g);
			// The win marks room 0 done, which profile field 27 keeps, with energy 40 in field 15.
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
			for (int i = 1; i < 6; i++) Assert.True(ShowsPart("Нужен " + g.OH.roomsLevelToOpen[i] + " "));
			Tile(g, 1);
			Assert.True(ShowsPart("Нужен 2 "), "room 1 needs level 2");
			g.OH.level = 2;
			g.Wait(0.1f);
			Assert.False(ShowsPart("Нужен 2 "));
			Tile(g, 1);
			Assert.False(ShowsPart("Нужен"));
			Go(g, "Назад");
			Tile(g, 0);
			// 5 energy, with the refill clock set to now, is too little, so the tile shows the
			// low-energy dialog instead of connecting; playing anyway sets isLowEnergy and uses up
			// the 5.
			g.OH.energy = 5;
			g.OH.timeOfLastUseEnergy = Time.time;
			Tile(g, 0);
			Assert.False(Connecting);
			Assert.True(ShowsPart("У вас мало энергии"));
			Go(g, "Играть");
			Assert.True(g.OH.isLowEnergy);
			g.Wait(3);
			// The full 8/8 room is passed over and a new room is created.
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
			// With a VIP, zero energy still connects and nothing is taken.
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

	[Fact]
	public void QuickBattleJoinsAnOpenRoomOrCreatesOneOnARandomArena()
	{
		var s = new GameServer();
		try
		{
			using (var g = Menu(s, 800011))
			{
				// The 8/8 room is full, so the quick battle joins the 2/8 room on arena -10003 and
				// takes no energy.
				PhotonNetwork.AddRemoteRoom("MCB^BR^melee^-10007^200001^" + Code("Петя") + "^ ", 8, 8);
				PhotonNetwork.AddRemoteRoom("MCB^BR^melee^-10003^200002^" + Code("Вася") + "^ ", 2, 8);
				Go(g, "Игра", "Сетевая игра", "Быстрый бой!");
				g.Wait(3);
				Assert.StartsWith("MCB^BR^melee^-10003^", PhotonNetwork.room.name);
				Assert.Equal("Battle", Engine.LoadedLevel);
				Assert.Contains(Engine.Log, l => l.Contains("requestCode=3&idmap=-10003&"));
				Assert.Equal(4, GameObject.FindGameObjectsWithTag("dmRespawn").Length);
				Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
				Assert.Equal(50, g.OH.energy);
			}
			using (var g = Menu(s, 800012))
			{
				Go(g, "Игра", "Сетевая игра", "Быстрый бой!");
				g.Wait(3);
				// With no rooms it creates one whose name holds the mode, a random arena from
				// -10009 to -10000, and the player id.
				string[] name = PhotonNetwork.room.name.Split('^');
				Assert.Equal(new[] { "MCB", "BR", "melee" }, name.Take(3));
				Assert.InRange(int.Parse(name[3]), -10009, -10000);
				Assert.Equal("800012", name[4]);
				Assert.Equal("BR", g.OH.gameType);
				Assert.Equal("Battle", Engine.LoadedLevel);
				Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
			}
		}
		finally { s.Stop(); }
	}

	[Fact]
	public void NetworkGameListsArenaRoomsJoinsOneAndCreatesAGameOnABuiltInMap()
	{
		var s = new GameServer();
		try
		{
			using (var g = Menu(s, 800021))
			{
				PhotonNetwork.AddRemoteRoom("MCB^OL^melee^-10002^200001^" + Code("Петя") + "^" + Code("Бой Пети"), 2, 8);
				PhotonNetwork.AddRemoteRoom("MCB^OL^melee^1000005^200001^" + Code("Петя") + "^" + Code("Своя карта"), 1, 8);
				PhotonNetwork.AddRemoteRoom("MCB^BR^melee^-10004^200002^" + Code("Вася") + "^ ", 1, 8);
				Go(g, "Игра", "Сетевая игра");
				// Only the open room on a built-in arena is listed; the room on custom map 1000005
				// and the quick-battle room are not.
				var rooms = GUI.Records.Where(r => r.Text.Contains("Создал:")).Select(r => r.Text).ToList();
				Assert.Equal(new[] { "Бой Пети    Создал:Петя   2/8" }, rooms);
				Go(g, rooms[0]);
				g.Wait(2);
				Assert.Equal("Battle", Engine.LoadedLevel);
				Assert.Equal(3, PhotonNetwork.room.playerCount);
				Assert.Equal("OL", g.OH.gameType);
				Assert.Contains(Engine.Log, l => l.Contains("requestCode=3&idmap=-10002&"));
				Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
				// Joining a network game costs 10 energy.
				Assert.Equal(40, g.OH.energy);
			}
			using (var g = Menu(s, 800022))
			{
				Go(g, "Игра", "Сетевая игра");
				// Toolbar item 1 opens game creation and grid item 0 the built-in arenas; arena 3
				// (index 2) puts map -10002 in the room name.
				g.ClickItem(Find("Toolbar"), 1);
				g.ClickItem(Find("SelectionGrid"), 0);
				g.Wait(1);
				var maps = GUI.Records.FindLastIndex(r => r.Kind == "SelectionGrid");
				Assert.StartsWith("Арена 1  Размер:30|Арена 2", GUI.Records[maps].Text);
				g.ClickItem(maps, 2);
				Assert.True(ShowsPart("Карта: Арена 3  Размер:34"));
				g.Type(Find("TextField"), "Мой бой");
				Go(g, "Начать!");
				g.Wait(2);
				Assert.Equal("MCB^OL^melee^-10002^800022^" + g.OH.CodeRussianName(g.OH.heroName) + "^" + Code("Мой бой"), PhotonNetwork.room.name);
				Assert.Equal("Battle", Engine.LoadedLevel);
				Assert.Contains(Engine.Log, l => l.Contains("requestCode=3&idmap=-10002&"));
				Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
			}
		}
		finally { s.Stop(); }
	}

	[Fact]
	public void MapEditorNeedsLevelFiveSellsTheNextSizeAndOpensNewAndListedMaps()
	{
		var s = new GameServer();
		try
		{
			using (var g = Menu(s, 800031))
			{
				Go(g, "Игра", "Редактор карт");
				Assert.True(ShowsPart("требуется 5 уровень. Ваш уровень: 0"));
				Assert.False(ShowsPart("Создать новую карту"));
				g.OH.level = 5;
				g.Wait(0.1f);
				Assert.True(ShowsPart("Максимальный размер карты: 100"));
				Assert.True(ShowsPart("У вас не хватает"));
				// Raising the size to 200 costs 10 coins: with none nothing changes, and with 12
				// it leaves 2.
				Go(g, "Увеличить до 200 за 10           ");
				Assert.Equal(0, g.OH.maxMapSizeLevel);
				g.OH.specMoney = 12;
				Go(g, "Увеличить до 200 за 10           ");
				Assert.Equal(1, g.OH.maxMapSizeLevel);
				Assert.Equal(2, g.OH.specMoney);
				Assert.True(ShowsPart("Максимальный размер карты: 200"));
				Go(g, "Создать новую карту");
				Assert.Equal("EditorScene", Engine.LoadedLevel);
				// A new map's id is the player id times 5 (800031 * 5), and it is map 0 of the
				// player's list.
				Assert.Equal(800031 * 5, g.OH.mapEditorMapId);
				Assert.Equal(0, g.OH.mapEditorMapNum);
			}
			string[] p = Profile(s, 800031);
			// The profile keeps the coded map name with its size and the map count, and request 5
			// lists the new map id.
			Assert.Equal(Code("Карта 1") + ":200", p[24]);
			Assert.Equal("1", p[25]);
			Assert.Contains("^" + 800031 * 5 + ";", Get(s, "id=1&requestCode=5"));
			using (var g = Menu(s, 800031))
			{
				Go(g, "Игра", "Редактор карт");
				Go(g, "Карта 1  Размер:200");
				Assert.Equal("EditorScene", Engine.LoadedLevel);
				Assert.Equal(800031 * 5, g.OH.mapEditorMapId);
				Assert.Equal(0, g.OH.mapEditorMapNum);
			}
		}
		finally { s.Stop(); }
	}
}
