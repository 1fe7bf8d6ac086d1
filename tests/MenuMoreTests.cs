// The bank, promotions, the 4-hour bonus, help and prize codes, the menu's own
// buttons, the Android campaign and the trailer mode, through the host's own scenes.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

public class MenuMoreTests
{
	/// <summary>
	/// A fresh prefs path on each call, so Android runs never share a saved profile.
	/// </summary>
	static string Prefs() => Path.Combine(Path.GetTempPath(), "menumore-" + Guid.NewGuid().ToString("N"));

	// Android: the first run trains, the next opens the menu; before that the profile can be set.
	static Game AndroidMenu(string prefs, Action<ObjectsHolderScript> setup = null)
	{
		// The first Android run trains; setup changes are saved in it so that the second run,
		// which opens the menu, loads them.
		using (var g = Game.Android(prefs))
		{
			g.Wait(0.5f);
			if (setup != null) { setup(g.OH); g.OH.SaveCharParams(); }
		}
		var m = Game.Android(prefs);
		m.Wait(1.5f);
		Assert.Equal("MainMenu", Engine.LoadedLevel);
		return m;
	}

	// PC: a known player (the first run trains) opens the menu.
	static Game PcMenu(int id, GameServer server)
	{
		var g = Boot(id, server);
		// A first PC boot lands in training, so one more boot is needed to reach the menu.
		if (Engine.LoadedLevel == "InitCharacter") { g.Dispose(); g = Boot(id, server); }
		Assert.Equal("MainMenu", Engine.LoadedLevel);
		return g;
	}

	// The control of that kind drawn at (x*width, y*height), as the menu places it.
	static int At(string kind, float x, float y) => IndexAt(kind, x, y, 1);

	/// <summary>
	/// Draws one frame first so the records hold the current layout before the button is looked up.
	/// </summary>
	static void ClickAt(Game g, float x, float y) { g.Frames(1); int i = At("Button", x, y); Assert.True(i >= 0); g.Click(i); }

	static void Open(Game g, params string[] buttons) => ClickEach(g, 1.2f, buttons);

	static void WithServer(Action<GameServer> body)
	{
		var server = new GameServer();
		try { body(server); } finally { server.Stop(); }
	}

	[Fact]
	public void PcBankExchangesBothWaysAndVotePacksWaitUnpaid()
	{
		WithServer(server =>
		{
			using (var g = PcMenu(710001, server))
			{
				Open(g, "Банк");
				Assert.False(Shows("Ждём ответа от сервера..."));
				// Five exchanges from 3300 money and 111 coins give 3300 + 10 + 100 + 1000 - 300 -
				// 3000 = 1110 money and 111 - 1 - 10 - 100 + 5 + 50 = 55 coins; clicking the last
				// one again changes neither.
				g.OH.money = 3300; g.OH.specMoney = 111;
				string[] ex = GUI.Records.Where(r => r.Text.StartsWith("Поменять")).Select(r => r.Text).ToArray();
				Assert.Equal(5, ex.Length);
				foreach (var t in ex) Assert.True(g.Click(t));
				Assert.Equal(3300 + 10 + 100 + 1000 - 300 - 3000, g.OH.money);
				Assert.Equal(111 - 1 - 10 - 100 + 5 + 50, g.OH.specMoney);
				Assert.True(g.Click(ex[4]), "too little money: refused");
				Assert.Equal(1110, g.OH.money);
				Assert.Equal(55, g.OH.specMoney);

				// A vote pack only opens the page's order box; unpaid, the offers are hidden, the
				// waiting notice shows and coins stay 55, also after a restart.
				Assert.True(g.Click("Получить 6          за 4 голоса"));
				g.Wait(2);
				Assert.Contains(g.PageCalls, c => c.Contains("showOrderBox") && c.Contains("votes: 4"));
				Assert.DoesNotContain(GUI.Records, r => r.Text.StartsWith("Получить"));
				Assert.True(Shows("Ждём ответа от сервера..."));
				Assert.Equal(55, g.OH.specMoney);
			}
			using (var g = PcMenu(710001, server))
			{
				Assert.Equal(1110, g.OH.money);
				Assert.Equal(55, g.OH.specMoney);
			}
		});
	}

	[Fact]
	public void AndroidBankExchangesAndCoinPacksStayUnpaid()
	{
		using var g = AndroidMenu(Prefs(), oh => { oh.money = 300; oh.specMoney = 1; });
		Open(g, "Bank");
		AndroidPurchases.Requests.Clear();
		// From 300 money and 1 coin, the first button turns the coin into 10 money (310, 0) and
		// the second turns 300 money into 5 coins (10, 5).
		ClickAt(g, 0.32f, 0.25f);
		Assert.Equal((310, 0), (g.OH.money, g.OH.specMoney));
		ClickAt(g, 0.64f, 0.25f);
		Assert.Equal((10, 5), (g.OH.money, g.OH.specMoney));
		// Each of the four pack buttons sends one purchase request; none is answered, so coins
		// stay 5.
		foreach (float y in new[] { 0.48f, 0.57f, 0.66f, 0.75f }) ClickAt(g, 0.42f, y);
		g.Wait(1);
		Assert.Equal(new[] { "coins10", "coins35", "coins65", "coins135" }, AndroidPurchases.Requests);
		Assert.Equal(5, g.OH.specMoney);
	}

	[Fact]
	public void PcPromotionArrowsCycleAndTakeOpensAnUnpaidOrderBox()
	{
		WithServer(server =>
		{
			using var g = PcMenu(710002, server);
			var votes = new System.Collections.Generic.List<int>();
			// Each round takes the offer, reads its vote price from the order box call and steps
			// right.
			for (int i = 0; i < 4; i++)
			{
				int before = g.PageCalls.Count;
				Assert.True(g.Click("Беру!"));
				string call = g.PageCalls.Skip(before).Single(c => c.Contains("showOrderBox"));
				votes.Add(int.Parse(call.Split("votes: ")[1].Split('}')[0]));
				ClickAt(g, 0.825f, 0.15f);
			}
			// Prices cycle 1, 2, 4 from wherever the first offer starts: if it is 2 (k = 1), the
			// four seen are 2, 4, 1, 2, and one step left brings back votes[3].
			int[] order = { 1, 2, 4 };
			int k = Array.IndexOf(order, votes[0]);
			Assert.Equal(Enumerable.Range(k, 4).Select(j => order[j % 3]), votes);
			ClickAt(g, 0.125f, 0.15f);
			Assert.True(g.Click("Беру!"));
			Assert.Contains("votes: " + votes[3], g.PageCalls.Last());
			g.Wait(2);
			// Unpaid, so there is no VIP and no running weapon VIP.
			Assert.False(g.OH.isVIP);
			Assert.True(g.OH.weaponVIPEndTime <= Time.time);
		});
	}

	[Fact]
	public void PcBonusAfterFourHoursOneCardPrizeAddedAndSent()
	{
		WithServer(server =>
		{
			PcMenu(710003, server).Dispose();
			// 14390 seconds is just under 4 hours (14400) and 14410 just over, so only the second
			// session shows the bonus.
			server.ClockShift = 14390;
			using (var g = PcMenu(710003, server)) Assert.True(Shows("Игра"));
			server.ClockShift = 14410;
			int money, coins, prize;
			using (var g = PcMenu(710003, server))
			{
				g.Wait(0.5f);
				Assert.True(Shows("Бонус каждые 4 часа!"));
				money = g.OH.money; coins = g.OH.specMoney;
				// Clicking two cards opens only the first: its button goes away while the second
				// stays.
				ClickAt(g, 0.1f + 10 / 1024f, 0.2f + 10 / 768f);
				ClickAt(g, 0.1f + 0.265f + 10 / 1024f, 0.2f + 10 / 768f);
				g.Frames(1);
				Assert.Equal(-1, At("Button", 0.1f + 10 / 1024f, 0.2f + 10 / 768f));
				Assert.True(At("Button", 0.1f + 0.265f + 10 / 1024f, 0.2f + 10 / 768f) >= 0, "a second card can't be opened");
				// The prize is the text after "Ваш бонус: " (11 characters); 1 pays a coin, and
				// any other value pays that much money.
				prize = int.Parse(GUI.Records.Single(r => r.Text.StartsWith("Ваш бонус: ")).Text.Substring(11));
				Assert.True(g.Click("Забрать!"));
				g.Wait(1.5f);
				Assert.True(Shows("Игра"));
				if (prize == 1) Assert.Equal((money, coins + 1), (g.OH.money, g.OH.specMoney));
				else Assert.Equal((money + prize, coins), (g.OH.money, g.OH.specMoney));
			}
			// The next session shows the menu, not the bonus, and keeps the paid money.
			using (var g = PcMenu(710003, server))
			{
				g.Wait(0.5f);
				Assert.True(Shows("Игра"));
				Assert.True(g.OH.lastBonusTime < 100);
				Assert.Equal(prize == 1 ? money : money + prize, g.OH.money);
			}
		});
	}

	static string AndroidCode(Game g, string id)
	{
		g.Type(Find("TextField"), id);
		Assert.True(g.Click("OK"));
		g.Frames(1);
		// Null when no code label is drawn, otherwise the text after "Your code: " (11
		// characters).
		var label = GUI.Records.FirstOrDefault(r => r.Text.StartsWith("Your code: "));
		return label == null ? null : label.Text.Substring(11);
	}

	[Fact]
	public void AndroidHelpGivesTwoPrizeCodesAtMostAndRetrains()
	{
		string prefs = Prefs();
		using (var g = AndroidMenu(prefs))
		{
			ClickAt(g, 0.95f, 0.34f);
			g.Wait(1.2f);
			// Two ids give two distinct 10-character codes and a third gives back the second; a
			// new run on the same prefs gives none, so the cap survives a restart.
			string a = AndroidCode(g, "123");
			string b = AndroidCode(g, "456");
			Assert.Equal(10, a.Length);
			Assert.NotEqual(a, b);
			Assert.Equal(b, AndroidCode(g, "789"));
		}
		using (var g = Game.Android(prefs))
		{
			g.Wait(1.5f);
			ClickAt(g, 0.95f, 0.34f);
			g.Wait(1.2f);
			Assert.Null(AndroidCode(g, "789"));
			// Re-training leads back to the training scene.
			Assert.True(g.Click("Re-training"));
			g.Wait(1);
			Assert.Equal("InitCharacter", Engine.LoadedLevel);
		}
	}

	[Fact]
	public void PcCodeFromTheAndroidBuildAddsTenCoinsOnce()
	{
		const int id = 710004;
		string code;
		int coins = 0;
		using (var a = AndroidMenu(Prefs()))
		{
			ClickAt(a, 0.95f, 0.34f);
			a.Wait(1.2f);
			code = AndroidCode(a, id.ToString());
		}
		WithServer(server =>
		{
			using (var g = PcMenu(id, server))
			{
				ClickAt(g, 0.945f, 0.47f);
				g.Wait(1.2f);
				coins = g.OH.specMoney;
				int field = Find("TextField");
				// A wrong code changes nothing; the Android code for this id adds 10 coins, sets
				// hasAndroidBonus and removes the field, which stays gone in the next session.
				g.Type(field, "0123456789");
				Assert.True(g.Click("OK"));
				Assert.Equal(coins, g.OH.specMoney);
				Assert.DoesNotContain("Message: Код принят!", Engine.Log);
				g.Type(field, code);
				Assert.True(g.Click("OK"));
				g.Wait(1);
				Assert.Contains("Message: Код принят!", Engine.Log);
				Assert.Equal(coins += 10, g.OH.specMoney);
				Assert.Equal(1, g.OH.hasAndroidBonus);
				Assert.DoesNotContain(GUI.Records, r => r.Kind == "TextField");
			}
			using (var g = PcMenu(id, server))
			{
				ClickAt(g, 0.945f, 0.47f);
				g.Wait(1.2f);
				Assert.Equal(1, g.OH.hasAndroidBonus);
				Assert.Equal(coins, g.OH.specMoney);
				Assert.DoesNotContain(GUI.Records, r => r.Kind == "TextField");
			}
		});
	}

	[Fact]
	public void PcMenuPlaysTheFilmTogglesSoundAndFullScreenAndEscapeQuits()
	{
		WithServer(server =>
		{
			using var g = PcMenu(710005, server);
			// The menu plays the film's MenuScene; the button at (0.95, 0.27) toggles volume and
			// its cross, and the one at (0.95, 0.41) toggles full screen.
			var film = GameObject.FindGameObjectWithTag("FilmManager").GetComponent<FilmsManager>();
			Assert.True(film.isPlaying);
			Assert.Equal("MenuScene", film.playingScene);
			ClickAt(g, 0.95f, 0.27f);
			Assert.Equal(0f, AudioListener.volume);
			Assert.True(At("DrawTexture", 0.95f, 0.27f) >= 0, "the mute cross");
			ClickAt(g, 0.95f, 0.27f);
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal(-1, At("DrawTexture", 0.95f, 0.27f));
			ClickAt(g, 0.95f, 0.41f);
			Assert.True(Screen.fullScreen);
			ClickAt(g, 0.95f, 0.41f);
			Assert.False(Screen.fullScreen);
			g.Key(KeyCode.Escape);
			Assert.True(Engine.QuitRequested);
		});
	}

	[Fact]
	public void AndroidCampaignListsOpenLevelsAndTheFirstBonusLevelThenPlaysALevel()
	{
		// With four levels done, five campaign levels are buttons and the other fifteen locked
		// boxes; the first bonus level at (0.76, 0.25) is open, the next one is not.
		using var g = AndroidMenu(Prefs(), oh => oh.singleLevelsDone = 4);
		Open(g, "Start Game");
		var names = g.OH.MH.campainMapsNames;
		Assert.Equal(5, names.Count(n => GUI.Records.Any(r => r.Kind == "Button" && r.Text == n)));
		Assert.Equal(15, names.Count(n => GUI.Records.Any(r => r.Kind == "Box" && r.Text == n)));
		Assert.True(At("Button", 0.76f, 0.25f) >= 0);
		Assert.Equal(-1, At("Button", 0.76f, 0.37f));

		// Level index 4 loads Battle in SC mode at that map.
		Assert.True(g.Click(names[4]));
		g.Wait(1);
		Assert.Equal("Battle", Engine.LoadedLevel);
		Assert.Equal(("SC", 4), (g.OH.gameType, g.OH.campainNumMap));
		Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
	}

	[Fact]
	public void TrailerModeRunsAtHalfSpeedPlaysTheFilmOnAAndMovesTheCameraForward()
	{
		string prefs = Prefs();
		// This run gets past training so the trailer run starts from the menu.
		AndroidMenu(prefs).Dispose();
		using var g = Game.Android(prefs);
		g.Trailer = true;
		// After 45 seconds trailer mode has halved timeScale, and the film waits for the A key.
		g.Wait(45);
		Assert.Equal(0.5f, Time.timeScale);
		var film = GameObject.FindGameObjectWithTag("FilmManager").GetComponent<FilmsManager>();
		Assert.False(film.isPlaying);
		g.Key(KeyCode.A);
		Assert.True(film.isPlaying);
		var cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Vector3 p = cam.position, fwd = cam.TransformDirection(Vector3.forward);
		// Holding Up for one second moves the camera level along its forward direction, with no
		// change in height and a horizontal shift 5 times the horizontal length of forward.
		g.Hold(KeyCode.UpArrow, true);
		g.Wait(1);
		g.Hold(KeyCode.UpArrow, false);
		Vector3 d = cam.position - p;
		Assert.Equal(0f, d.y, 3);
		Assert.Equal(5f, new Vector2(d.x, d.z).magnitude / new Vector2(fwd.x, fwd.z).magnitude, 1);
		Assert.True(d.x * fwd.x + d.z * fwd.z > 0);
	}
}
