// My clan, the clan rating and the admin page, through the PC menu and the game server stand-in.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

public class ClanTests
{
	// A known player (no training) of that level and coins.
	static void Player(GameServer s, int id, int level, int coins = 0)
	{
		// Creates the player with the first call, then sets the level and puts the coins in field
		// f14; the first test shows those coins as specMoney, where 20 become 19 after one coin is
		// put in.
		Call(s, id, 1);
		Call(s, id, 9, "level=" + level);
		Call(s, id, 2, "f14=" + coins);
	}

	static void Open(Game g, string page) => ClickAll(g, 1.5f, "Кланы", page);

	/// <summary>
	/// All drawn texts joined with newlines, so a multi-line block such as the clan stats can be
	/// matched with one Contains.
	/// </summary>
	static string Screen => string.Join("\n", GUI.Records.Select(r => r.Text));
	/// <summary>
	/// The grid that ClickItem uses to switch clan pages: item 1 holds the upgrades, 2 the stats
	/// and 3 the head's requests page.
	/// </summary>
	static int Grid => Find("SelectionGrid");

	[Fact]
	public void MyClanIsCreatedAtLevel15ThenChatsAndTakesCoinsForUpgrades()
	{
		var s = new GameServer();
		try
		{
			// Level 14 with 20 coins is one level short of founding a clan, so the page shows only
			// the level notice.
			Player(s, 720001, 14, 20);
			using (var g = PcMenu(720001, s))
			{
				Open(g, "Мой клан");
				Assert.Contains("Вы сможете создать свой клан, когда достигнете 15 уровня.", Screen);
				Assert.DoesNotContain("Создать свой клан", GUI.Records.Select(r => r.Text));
			}
			// The new level takes effect in the next menu session; the clan founded there is
			// number 1, the first on this server.
			Call(s, 720001, 9, "level=15");
			using (var g = PcMenu(720001, s))
			{
				Open(g, "Мой клан");
				Assert.True(g.Click("Создать свой клан"));
				g.Wait(2);
				Assert.Equal(1, g.OH.clanId);
				Assert.Contains("Клан Player", Screen);

				// The characters ^, :, / and ; are dropped from chat text, so "hi^ there: /all;"
				// is shown as "hi there all".
				g.Type(Find("TextField"), "hi^ there: /all;");
				Assert.True(g.Click("Чат - Enter"));
				g.Wait(0.5f);
				Assert.Contains("Player 720001: hi there all\n", Screen);
				// A line posted straight to the server is not on screen after 1 second but is
				// after 10 more, so other players' lines arrive on a later refresh, not at once.
				Call(s, 720001, 17, "idclan=1", "msg=" + Code("from afar"));
				g.Wait(1);
				Assert.DoesNotContain("from afar", Screen);
				g.Wait(10);
				Assert.Contains("from afar", Screen);

				// On page 1 the button in the third column (0.22 + 2 × 0.1 of the width) stays
				// locked until clan level 1, while the first column's button can be paid into.
				g.ClickItem(Grid, 1);
				g.Click(Find("Button", r => r.x == 0.22f * 1024 + 2 * 0.1f * 1024 && r.y == 0.27f * 768));
				Assert.Contains("Улучшение доступно на 1 уровне", Screen);
				Assert.DoesNotContain("Вложить 1 монету", GUI.Records.Select(r => r.Text));
				g.Click(Find("Button", r => r.x == 0.22f * 1024 && r.y == 0.27f * 768));
				// One of the 10 coins this upgrade needs leaves 19 coins and 9 to go; the 10-coin
				// button then takes the balance to 9 and turns the upgrade on, shown as a
				// clanHealthBonus of 10.
				Assert.True(g.Click("Вложить 1 монету"));
				g.Wait(0.5f);
				Assert.Equal(19, g.OH.specMoney);
				Assert.Contains("нужно вложить ещё 9 монет", Screen);
				Assert.True(g.Click("Вложить 10 монет"));
				g.Wait(0.5f);
				Assert.Equal(9, g.OH.specMoney);
				Assert.Contains("Улучшение действует!", Screen);
				Assert.Equal(10, g.OH.clanHealthBonus);

				// Page 2: one member of at most 5, no kills or experience, level 0, and 5000
				// experience to the next level.
				g.ClickItem(Grid, 2);
				Assert.Contains("Игроков: 1\nМаксимум: 5\n\nУбитых: 0\nОпыт: 0\nУровень: 0\n\nДо след. уровня: 5000 опыта\n\nId клана: 1", Screen);
			}
			// A fresh session reads the balance back from the server, so the spent coins stay
			// spent.
			using (var g = PcMenu(720001, s))
				Assert.Equal(9, g.OH.specMoney);
		}
		finally { s.Stop(); }
	}

	[Fact]
	public void TheHeadRenamesAcceptsAndDeclinesAMemberPaysTheWeeklyFee()
	{
		var s = new GameServer();
		try
		{
			// 720011 founds clan 1 and both level-5 players apply to it; 720012 also holds 3 coins
			// for the weekly fee later.
			Player(s, 720011, 15);
			Call(s, 720011, 12, "idclan=-1");
			Player(s, 720012, 5, 3);
			Player(s, 720013, 5);
			Call(s, 720012, 24, "idclan=1");
			Call(s, 720013, 24, "idclan=1");
			using (var g = PcMenu(720011, s))
			{
				Open(g, "Мой клан");
				g.ClickItem(Grid, 3);
				Assert.Contains("Player 720012 Уровень:5", Screen);
				// The name loses ':' and '^' like chat text; the server keeps it encoded as
				// Code("NewClan") in the third '^' field of the clan record.
				g.Type(Find("TextField"), "New:Clan^");
				Assert.True(g.Click("Применить"));
				g.Wait(0.5f);
				Assert.Equal(Code("NewClan"), Call(s, 720011, 13, "idclan=1").Split('^')[2]);
				// Accept takes the first request (720012) and Decline the next, leaving 2 players,
				// no level-5 request line and no "0:" entry in field 8, the prefix each request
				// starts with as the rating test shows.
				Assert.True(g.Click("Принять"));
				g.Wait(0.5f);
				Assert.True(g.Click("Отказать"));
				g.Wait(0.5f);
				Assert.Contains("Игроков: 2", Screen);
				Assert.DoesNotContain("Уровень:5", Screen);
				Assert.DoesNotContain("0:", Call(s, 720011, 13, "idclan=1").Split('^')[8]);
			}
			using (var g = PcMenu(720012, s))
			{
				Open(g, "Мой клан");
				// The member sees the new name but is kept out of the requests page.
				Assert.Equal("NewClan", g.OH.clanName);
				g.ClickItem(Grid, 3);
				Assert.Contains("Этот раздел доступен только главе клана", Screen);
			}
			// 604801 seconds is one second past a week (604800) and also past 4 hours, so the next
			// session opens on the bonus page and owes the weekly fee.
			s.ClockShift = 604801;
			using (var g = PcMenu(720012, s))
			{
				// A week on, the bonus page comes first.
				g.Wait(1);
				// Opening a bonus card and taking it gets past that page; coins are read only
				// afterwards, since the prize may add a coin.
				ClickNum(g, Find("Button", r => r.x == 0.1f * 1024 + 10));
				Assert.True(g.Click("Забрать!"));
				g.Wait(1.5f);
				int coins = g.OH.specMoney;
				Open(g, "Мой клан");
				Assert.Contains("Пришло время еженедельного взноса (1 монета). Выберите клановое улучшение для взноса.", Screen);
				// The fee goes into the upgrade in the second column of the fee screen: it costs
				// one coin, brings the chat back and puts 1 in the second of the nine
				// ';'-separated slots of field 7.
				g.Click(Find("Button", r => r.x == 0.12f * 1024 + 0.1f * 1024 && r.y == 0.4f * 768));
				Assert.True(g.Click("Вложить 1 монету"));
				g.Wait(0.5f);
				Assert.Equal(coins - 1, g.OH.specMoney);
				Assert.Contains("Чат - Enter", Screen);
				Assert.Equal("0;1;0;0;0;0;0;0;0", Call(s, 720012, 13, "idclan=1").Split('^')[7]);
			}
			// The fee is owed once per week, so a new session in the same week no longer asks for
			// it.
			using (var g = PcMenu(720012, s))
			{
				Open(g, "Мой клан");
				Assert.DoesNotContain("еженедельного взноса", Screen);
			}
		}
		finally { s.Stop(); }
	}

	// The member strip under my clan scrolls with the friends bar (15 friends): a small clan's strip stays
	// drawn and a slot opens the member it shows.
	[Fact]
	public void AScrolledMemberStripShowsAndOpensTheMemberInItsSlot()
	{
		var s = new GameServer();
		try
		{
			// Sixteen players so the friends bar can scroll; 740000 is level 20 and heads clan 1,
			// and 740001 applies and the head takes the application.
			for (int k = 0; k < 16; k++) Player(s, 740000 + k, k == 0 ? 20 : k);
			Call(s, 740000, 12, "idclan=-1");
			Call(s, 740001, 24, "idclan=1");
			Call(s, 740000, 22, "idclan=1", "player=740001");
			using var g = PcMenu(740000, s);
			Open(g, "Мой клан");
			// After one scroll step the level row holds a single label "1", the one member, and
			// the menu button is still drawn.
			g.Click(Find("Button", r => r.x > 980 && r.y == 768 - 92));
			Assert.Equal(new[] { "1" }, GUI.Records.Where(r => r.Kind == "Label" && r.Rect.y == 768 - 92 + 66).Select(r => r.Text));
			Assert.Contains("В МЕНЮ", GUI.Records.Select(r => r.Text));
			// The last button drawn at that x is the member's slot; clicking it loads 740001's
			// card from the server.
			g.Click(GUI.Records.FindLastIndex(r => r.Kind == "Button" && r.Rect.x == 39.5f + 63 + 5));
			g.Wait(0.5f);
			Assert.Contains("id: 740001\n\nУровень: 1", Screen);
		}
		finally { s.Stop(); }
	}

	// Clan k+1 of head 730000+k, named "C<k>", with 100*(k+1) experience and k kills.
	static void Clans(GameServer s, int n)
	{
		for (int k = 0; k < n; k++)
		{
			Player(s, 730000 + k, 15);
			Call(s, 730000 + k, 12, "idclan=-1");
			Call(s, 730000 + k, 21, "idclan=" + (k + 1), "name=" + Code("C" + k));
			Call(s, 730000 + k, 26, "idclan=" + (k + 1), "exp=" + 100 * (k + 1), "kills=" + k);
		}
	}

	/// <summary>
	/// The rating's clan rows are buttons at 0.345 of the width; each text starts with the clan
	/// name, then members/maximum and kills.
	/// </summary>
	static string[] Rows => GUI.Records.Where(r => r.Kind == "Button" && r.Rect.x == 0.345f * 1024).Select(r => r.Text).ToArray();

	[Fact]
	public void TheRatingListsTopClansByExperiencePagesShowsACardAndTakesARequest()
	{
		var s = new GameServer();
		try
		{
			// Experience 100 to 1000 puts C9 first; clan 4 (C3) also gets the upgrade call, which
			// later shows as a maximum of 10 and 10 coins put in.
			Clans(s, 10);
			Call(s, 730003, 18, "idclan=4", "upgrade=610");
			Player(s, 730100, 5);
			using var g = PcMenu(730100, s);
			Open(g, "Рейтинг");
			Assert.True(g.Click("Показать топ кланов"));
			g.Wait(0.5f);
			// Eight rows per page: C9 down to C2, with C3 at index 6; the next page holds the two
			// that are left.
			Assert.Equal("C9 C8 C7 C6 C5 C4 C3 C2", string.Join(" ", Rows.Select(r => r.Split(' ')[0])));
			Assert.Equal("C3  1/10   Убийств:3", Rows[6]);
			Assert.True(g.Click("След."));
			g.Wait(0.5f);
			Assert.Equal(new[] { "C1  1/5   Убийств:1", "C0  1/5   Убийств:0" }, Rows);
			Assert.Contains(GUI.Records, r => r.Kind == "Box" && r.Text == "10");
			Assert.True(g.Click("Пред."));
			g.Wait(0.5f);
			Assert.Equal(8, Rows.Length);
			Assert.True(g.Click("C3  1/10   Убийств:3"));
			g.Frames(1);
			// C3's card: 400 experience is 100 × (3 + 1), with 3 kills, as Clans set them.
			Assert.Contains("Участников/максимум: 1/10\nОпыта: 400\nУбито: 3\nВложено монет: 10", Screen);
			Assert.True(g.Click("Подать заявку"));
			g.Wait(0.5f);
			// The application lands in field 8 of clan 4 as 0:id:encoded name:level.
			Assert.Contains("0:730100:" + Code("Player 730100") + ":5", Call(s, 730003, 13, "idclan=4").Split('^')[8]);
		}
		finally { s.Stop(); }
	}

	[Fact]
	public void JoiningNeedsLevel5NoClanAndRoomWhichOnlyTheMembersUpgradesGrow()
	{
		var s = new GameServer();
		try
		{
			// Four level-5 members bring C0 (clan 1, head 730000) to 5 players, while C1 keeps
			// room.
			Clans(s, 2);
			for (int k = 1; k <= 4; k++)
			{
				Player(s, 731000 + k, 5);
				Call(s, 731000 + k, 24, "idclan=1");
				Call(s, 730000, 22, "idclan=1", "player=" + (731000 + k));
			}
			// Short of 30 and 60 coins: no more room than 5.
			Call(s, 730000, 18, "idclan=1", "upgrade=710");
			Call(s, 730000, 18, "idclan=1", "upgrade=830");
			Player(s, 731100, 4);
			// Opens the rating as the given player, picks the clan's row and returns the last text
			// drawn at 0.47 of the width: the apply button or the reason it is withheld.
			string Card(int id, string clan)
			{
				using var g = PcMenu(id, s);
				Open(g, "Рейтинг");
				g.Click("Показать топ кланов");
				g.Wait(0.5f);
				Assert.True(g.Click(Rows.First(r => r.StartsWith(clan + " "))));
				g.Frames(1);
				return GUI.Records.Last(r => r.Rect.x == 0.47f * 1024).Text;
			}
			// Level 4 is refused, level 5 may apply to C1 but not to the full C0, and a member of
			// C0 is refused for already being in a clan.
			Assert.Equal("Нужен 5 уровень, чтобы вступить в клан.", Card(731100, "C1"));
			Call(s, 731100, 9, "level=5");
			Assert.Equal("Подать заявку", Card(731100, "C1"));
			Assert.Equal("Этот клан заполнен.", Card(731100, "C0"));
			Assert.Equal("Вы уже состоите в клане.", Card(731001, "C1"));
		}
		finally { s.Stop(); }
	}

	[Fact]
	public void OnlyAnAdminOpensTheAdminPageArchivesMapsReadsStatsGrantsWeaponVipAndOffersCoins()
	{
		var s = new GameServer();
		// The archive is written under the current directory, so the test moves into a fresh temp
		// directory and restores the old one in finally, because the working directory is shared
		// by the whole process.
		string cwd = Directory.GetCurrentDirectory(), tmp = Path.Combine(Path.GetTempPath(), "admin-" + Guid.NewGuid().ToString("N"));
		try
		{
			// An ordinary player sees no admin button; only 562189 gets one below.
			Player(s, 732000, 1);
			using (var u = PcMenu(732000, s))
				Assert.DoesNotContain("Админка", GUI.Records.Select(r => r.Text));
			Player(s, 562189, 1);
			// One stat call from another player, so exactly one admin stat line later reads ": 1".
			Call(s, 732000, 20, "stat=vip1");
			Directory.CreateDirectory(tmp);
			Directory.SetCurrentDirectory(tmp);
			using var g = PcMenu(562189, s);
			Assert.True(g.Click("Админка"));
			g.Wait(1.5f);
			Assert.True(g.Click("Архивировать кампанию"));
			g.Wait(2);
			// Archiving makes one new folder of 34 files; map ids above -10000 are saved as -1000
			// - id (-1000 to 0.txt, -1023 to 23.txt), lower ones under their own id (-10000.txt),
			// each equal to field 5 of the server's map record.
			string dir = Directory.GetDirectories(tmp).Single();
			Assert.Equal(34, Directory.GetFiles(dir).Length);
			foreach (int id in new[] { -1000, -1023, -10000, -10009 })
				Assert.Equal(Call(s, 562189, 3, "idmap=" + id).Split('^')[5], File.ReadAllText(Path.Combine(dir, (id > -10000 ? -1000 - id : id) + ".txt")));

			Assert.True(g.Click("Обновить статистику"));
			g.Wait(0.5f);
			var lines = GUI.Records.Where(r => r.Kind == "Box" && r.Rect.y == 0.3f * 768).SelectMany(r => r.Text.Split('\n', StringSplitOptions.RemoveEmptyEntries)).ToList();
			Assert.Equal(35, lines.Count);
			Assert.EndsWith(": 1", lines[19]);
			Assert.Single(lines, l => !l.EndsWith(": 0"));

			// The first weapon VIP applies at once as type 0 with a week (604800 s) to run; the
			// second goes through the server and is stored in profile field 32 starting "1*".
			Assert.True(g.Click("Вип оружий 1"));
			Assert.Equal(0, g.OH.weaponVIPtype);
			Assert.InRange(g.OH.weaponVIPEndTime - Time.time, 604790, 604800);
			g.Frames(1);
			Assert.True(g.Click("Вип оружий 2"));
			g.Wait(0.5f);
			Assert.Equal(1, g.OH.weaponVIPtype);
			Assert.InRange(g.OH.weaponVIPEndTime - Time.time, 604790, 604800);
			Assert.StartsWith("1*", Call(s, 562189, 1).Split('^')[32]);
			// The free-coins button opens the page's order box with the offers type.
			Assert.True(g.Click("Монеты бесплатно"));
			Assert.Contains(g.PageCalls, c => c.Contains("{type: \"offers\"}") && c.Contains("showOrderBox"));
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
			s.Stop();
		}
	}
}
