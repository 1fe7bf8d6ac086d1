// The main menu's top bar, hero outfit, hero stats, energy and VIP, weapons shop.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

/// <summary>
/// Drives whole games through their menus by clicking GUI records by text, index or screen point,
/// then checks ObjectsHolder fields, drawn controls and, after a restart, what was kept. PC runs
/// use a GameServer that is always stopped in finally; Android runs keep PlayerPrefs in a fresh
/// temporary folder.
/// </summary>
public class MenuTests
{
	// A PC player in the menu (a new player's first boot makes the profile and goes to the training).
	static Game PcMenu(int id, GameServer server, bool isNew = true)
	{
		// A first boot of a new id creates the profile and is thrown away; the second game finds
		// that profile on the same server and opens the menu.
		if (isNew) Boot(id, server).Dispose();
		return TestHelpers.PcMenu(id, server);
	}

	// An Android player past the training, in the menu, PlayerPrefs in prefs.
	static Game AndroidMenu(string prefs)
	{
		// Only a missing prefs folder means a first run, which passes the training and leaves the
		// folder behind; the next run over that folder must start in MainMenu.
		if (!Directory.Exists(prefs)) using (var first = Game.Android(prefs)) first.Wait(1);
		var g = Game.Android(prefs);
		g.Wait(1);
		Assert.Equal("MainMenu", Engine.LoadedLevel);
		return g;
	}

	/// <summary>
	/// The Guid in "N" form makes a new folder for each call, so tests never share PlayerPrefs.
	/// </summary>
	static string NewPrefs() => Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));

	const float W = 1024, H = 768;
	// The controls of that kind placed at (x*width, y*height), in drawing order.
	static GUIRecord[] At(string kind, float x, float y) => GUI.Records.Where(r => r.Kind == kind && IsAt(r, x, y)).ToArray();
	static void ClickAt(Game g, float x, float y) => ClickNum(g, IndexAt("Button", x, y));
	/// <summary>
	/// Matches the label's left edge within half a pixel and throws if there is none; callers pass
	/// pixels, e.g. 0.52f * 1024 + 50 = 582.48 for the level number.
	/// </summary>
	static string LabelAt(float x) => GUI.Records.First(r => r.Kind == "Label" && Math.Abs(r.Rect.x - x) < 0.5f).Text;
	// The first button (or box in its place) after record i.
	static GUIRecord After(int i, out int at)
	{
		// The search starts past record i, so the row's own control is skipped. A Box counts
		// because an unaffordable or maxed row draws a Box in the button's place. With no match,
		// at is -1 and the indexing throws.
		at = GUI.Records.FindIndex(i + 1, r => r.Kind == "Button" || r.Kind == "Box");
		return GUI.Records[at];
	}

	static void Open(Game g, params string[] buttons) => ClickAll(g, 1.2f, buttons);

	[Fact]
	public void TopBarShowsRefilledEnergyVipCountdownLevelExperienceMoneyCoinsAndWeaponVip()
	{
		var server = new GameServer();
		try
		{
			using (var g = PcMenu(710101, server))
			{
				Assert.True(Shows("50 из 50"));
				g.OH.energy = 20;
				g.OH.experience = 50;
				g.OH.money = 345;
				g.OH.StartVIPWeapon(0);
				g.OH.UpdateEnergy();
				g.Wait(0.5f);
			}
			// Two hours and a minute pass on the server clock while the game is closed. At 10
			// energy an hour, 20 + 20 = 40, and the spare minute stays counted, so the hour later
			// taken off timeOfLastUseEnergy fills it to 50.
			server.ClockShift += 2 * 3600 + 60;
			using (var g = PcMenu(710101, server, false))
			{
				Assert.True(Shows("40 из 50"), "two hours refill 20 energy");
				// The second texture at that point is the filled bar: 290 * 40 / 50 = 232 px.
				Assert.Equal(290 * 40 / 50f, At("DrawTexture", 0.05f, 0.03f)[1].Rect.width, 1);   // the blue bar over the empty one
				// 50 experience fills half of the 118 px bar (59 px), so level 1 here takes 100.
				Assert.Equal(118 * 0.5f, At("DrawTexture", 0.52f, 0.04f)[1].Rect.width, 1);      // half the way to level 1
				// The numbers sit 50 px right of their icons at 0.52, 0.68 and 0.84 of the width:
				// level, money and coins.
				Assert.Equal("0", LabelAt(0.52f * 1024 + 50));
				Assert.Equal("345", LabelAt(0.68f * 1024 + 50));
				Assert.Equal("2", LabelAt(0.84f * 1024 + 50));
				Assert.Single(At("DrawTexture", 0.43f, 0.01f));
				Assert.True(Shows("6 Д"), "the weapon VIP's week, less the two hours");
				g.OH.timeOfLastUseEnergy -= 3600;
				g.Frames(1);
				Assert.True(Shows("50 из 50"), "an hour more in the menu fills it");
				// A 1-day VIP counts down in game time: 2.1 s after it starts, the box reads
				// 23:59:57, and the energy counter is no longer drawn.
				g.OH.StartVIP(1);
				g.Wait(2.1f);
				Assert.Contains(GUI.Records, r => r.Text.StartsWith("V.I.P   0Д 23:59:57"));
				Assert.False(Shows("50 из 50"));
			}
		}
		finally { server.Stop(); }
	}

	/// <summary>
	/// Bone paths in the menu hero's rig: a hat hangs under HeadNub, armour under Neck and a boot
	/// under each foot.
	/// </summary>
	const string Spine = "Bip001/Bip001 Pelvis/Bip001 Spine/";
	const string Head = Spine + "Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head/Bip001 HeadNub", Neck = Spine + "Bip001 Spine1/Bip001 Spine2/Bip001 Neck";
	const string RFoot = Spine + "Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot", LFoot = Spine + "Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot";
	static GameObject MenuHero => GameObject.Find("MenuHero(Clone)");

	// The item put on a bone of the menu hero ("Helmet1(Clone)"), or null.
	static string Worn(string bone)
	{
		// Only children whose names end in "(Clone)" count, which skips the bones under the same
		// transform; the first one found is returned.
		foreach (Transform c in MenuHero.transform.Find(bone)) if (c.name.EndsWith("(Clone)")) return c.name;
		return null;
	}

	/// <summary>
	/// Unlike After, this skips Boxes, so it clicks the next real button after the browse arrow:
	/// the one that buys or puts on the shown item.
	/// </summary>
	static void ClickAfter(Game g, string button) => ClickNum(g, GUI.Records.FindIndex(Find("Button", button) + 1, r => r.Kind == "Button"));
	static string StateAfter(string button) => After(Find("Button", button), out _).Text;

	[Fact]
	public void OutfitBrowsesOnTheHeroBuysWithEnoughCoinsPutsOnAndIsKeptAfterARestart()
	{
		string prefs = NewPrefs();
		using (var g = AndroidMenu(prefs))
		{
			Open(g, "Shop", "My hero");
			Assert.True(g.Click("Next clothes"));
			Assert.True(g.Click("Next boots"));
			Assert.True(g.Click("Next hat"));
			g.Frames(1);
			Assert.Equal("Armour1(Clone)", Worn(Neck));
			Assert.Equal("Boot1(Clone)", Worn(RFoot));
			Assert.Equal("Boot1(Clone)", Worn(LFoot));
			Assert.Equal("Helmet1(Clone)", Worn(Head));
			// Hat 1 costs 3 coins. With 10 coins, the buy leaves 7 and puts the hat on.
			Assert.Equal("Not enougth", StateAfter("Next hat"));
			Assert.True(Shows("3"));
			g.OH.specMoney = 10;
			g.Frames(1);
			ClickAfter(g, "Next hat");
			Assert.Equal((7, 1), (g.OH.specMoney, g.OH.playerItemNumHead));
			Assert.Equal("On me", StateAfter("Next hat"));

			// Four hats wrap around: three clicks from hat 1 go to 2, 3 and then 0, and hat 0
			// wears nothing.
			for (int k = 0; k < 3; k++) g.Click("Next hat");
			g.Frames(1);
			Assert.Null(Worn(Head));
			ClickAfter(g, "Next hat");          // hat 0, nothing on the head, costs 0
			Assert.Equal(0, g.OH.playerItemNumHead);
			g.Click("Next hat");
			g.Frames(1);
			Assert.Equal("Put on", StateAfter("Next hat"));
			// Hat 1 is already owned, so putting it back on costs nothing and the coins stay at 7.
			ClickAfter(g, "Next hat");
			Assert.Equal((1, 7), (g.OH.playerItemNumHead, g.OH.specMoney));

			g.Click("Next skin");
			g.Frames(1);
			Assert.Same(g.OH.heroSkins[1], MenuHero.transform.Find("Mesh").GetComponent<Renderer>().sharedMaterial);
			ClickAfter(g, "Next skin");
			Assert.Equal((2, 1), (g.OH.specMoney, g.OH.skinNum));
		}
		using (var g = AndroidMenu(prefs))
		{
			// The restart reads PlayerPrefs. The bought hat is worn again, while the armour was
			// only browsed and never bought, so it is not worn.
			Assert.Equal((1, 0, 2), (g.OH.playerItemNumHead, g.OH.playerItemNumBody, g.OH.specMoney));
			Assert.Equal(new[] { true, true, false, false }, g.OH.playerItemsHead);
			Assert.Equal("Helmet1(Clone)", Worn(Head));
			Assert.Null(Worn(Neck));
			Assert.Same(g.OH.heroSkins[1], MenuHero.transform.Find("Mesh").GetComponent<Renderer>().sharedMaterial);
			Open(g, "Shop", "My hero");
			Assert.Equal("On me", StateAfter("Next hat"));
			Assert.Equal("On me", StateAfter("Next skin"));
		}
	}

	static int Row(string labelStart) => Find(r => r.Kind == "Label" && r.Text.StartsWith(labelStart));
	static GUIRecord RowButton(string labelStart) => After(Row(labelStart), out _);
	static void ClickRow(Game g, string labelStart)
	{
		// The row's control must be a Button, so a Box for a maxed or unaffordable stat fails here
		// instead of clicking something else.
		After(Row(labelStart), out int at);
		Assert.Equal("Button", GUI.Records[at].Kind);
		ClickNum(g, at);
	}

	[Fact]
	public void HeroStatsRiseForMoneyFourStepsThenForCoinsAndStopAtSeven()
	{
		string prefs = NewPrefs();
		using (var g = AndroidMenu(prefs))
		{
			Open(g, "Shop", "My hero");
			// Six money steps of 100 and four health steps that take 1500 in all. 45 coins cover
			// the fuel step (10) and the last three health steps (35).
			g.OH.money = 100 * 6 + 1500;
			g.OH.specMoney = 35 + 10;
			g.Frames(1);
			foreach (var row in new[] { "Max. armor", "Speed", "Reduce damage", "Max. air", "Acid armor", "Lava armor", "Max. fuel" }) ClickRow(g, row);
			Assert.Equal((110, 11, 2, 110, 110, 110), (g.OH.maxArmor, g.OH.speed, g.OH.reduceDamage, g.OH.maxAir, g.OH.maxAntiAcid, g.OH.maxAntiLava));
			Assert.Equal(22, g.OH.maxFuel);
			Assert.Equal((1500, 35), (g.OH.money, g.OH.specMoney));   // fuel starts at 20: five stars, so its step costs coins

			for (int k = 0; k < 4; k++) ClickRow(g, "Max. health");
			// Health 100 + 4 * 10 = 140 uses the last money; the next step shows its coin price,
			// 5.
			Assert.Equal((140, 0, 35), (g.OH.maxHealth, g.OH.money, g.OH.specMoney));
			Assert.Equal("+10 ( 5           )", RowButton("Max. health").Text);
			Assert.Equal("Box", RowButton("Max. armor").Kind);
			for (int k = 0; k < 3; k++) ClickRow(g, "Max. health");
			Assert.Equal((170, 0), (g.OH.maxHealth, g.OH.specMoney));
			Assert.Equal("Max. health: 170", GUI.Records[Row("Max. health")].Text);
			// After seven steps (170), the health row ends in a "Maximum" Box.
			Assert.Equal(("Box", "Maximum"), (RowButton("Max. health").Kind, RowButton("Max. health").Text));
		}
		using (var g = AndroidMenu(prefs))
			Assert.Equal((170, 110, 22, 0), (g.OH.maxHealth, g.OH.maxArmor, g.OH.maxFuel, g.OH.money));
	}

	// The server's count of a stat (request 16, in MainMenuScript.statsName order).
	static int Stat(int n) => int.Parse(new System.Net.Http.HttpClient().GetStringAsync("http://" + Engine.HostMap["game.example"] + "/server.php?id=1&requestCode=16").Result.Split('^')[1 + n]);
	/// <summary>
	/// Positions in the server's stat list; Stat(n) blocks on request 16 and reads field 1 + n of
	/// the '^'-split answer.
	/// </summary>
	const int Energy10 = 16, EnergyFull = 17, Vip1 = 19, Vip7 = 20, Vip30 = 21;

	static void ClickBefore(Game g, string box) => ClickNum(g, Find("Box", box) - 1);

	/// <summary>
	/// Buying with too little switches to the bank, so the energy page (toolbar item 1) is selected
	/// again before the next purchases.
	/// </summary>
	static void EnergyPage(Game g) => g.ClickItem(Find("Toolbar"), 1);
	static bool InBank => Shows("Money Exchange");

	[Fact]
	public void PcEnergyAndVipAreBoughtAndTooLittleOpensTheBankWithAMessage()
	{
		var server = new GameServer();
		try
		{
			using (var g = PcMenu(710401, server))
			{
				Open(g, "Магазин", "Энергия");
				g.OH.energy = 20;
				ClickBefore(g, "Купить за 50     .");
				ClickBefore(g, "Купить за 50     .");
				// Two 10-energy buys at 50 money each: energy goes from 20 to 40 and money from
				// 100 to 0.
				Assert.True(Shows("40 из 50") && g.OH.money == 0);
				ClickBefore(g, "Купить за 50     .");
				// The third buy finds no money, opens the bank with the message and leaves energy
				// at 40.
				Assert.True(InBank && Shows("НЕ ХВАТАЕТ!"));
				Assert.Equal(40, g.OH.energy);

				EnergyPage(g);
				ClickBefore(g, "Купить за 1     .");
				Assert.True(Shows("50 из 50") && g.OH.specMoney == 1);
				// The 1-day VIP at (0.6, 0.4) costs 2 coins, so the one coin left opens the bank
				// instead.
				ClickAt(g, 0.6f, 0.4f);
				Assert.True(InBank);
				Assert.False(g.OH.isVIP);

				EnergyPage(g);
				// 2 + 8 + 16 coins buy the 1-, 7- and 30-day VIPs at 0.4, 0.55 and 0.7 of the
				// height; the days add up to 38 and no coins are left.
				g.OH.specMoney = 2 + 8 + 16;
				g.Frames(1);
				ClickAt(g, 0.6f, 0.4f);
				Assert.Contains(GUI.Records, r => r.Text.StartsWith("V.I.P   0Д 23:59:"));
				ClickAt(g, 0.6f, 0.55f);
				ClickAt(g, 0.6f, 0.7f);
				Assert.InRange(g.OH.timeOfEndVIP - Time.time, 38 * 86400f - 5, 38 * 86400f);
				Assert.Contains(GUI.Records, r => r.Text.StartsWith("V.I.P   3"));
				Assert.Equal(0, g.OH.specMoney);
				Assert.False(InBank);
				g.Wait(0.5f);
				// Server counts: two 10-energy buys (the third failed), one full refill and one of
				// each VIP.
				Assert.Equal((2, 1, 1, 1, 1), (Stat(Energy10), Stat(EnergyFull), Stat(Vip1), Stat(Vip7), Stat(Vip30)));
			}
			using (var g = PcMenu(710401, server, false))
			{
				Assert.True(g.OH.isVIP);
				Assert.InRange(g.OH.timeOfEndVIP - Time.time, 38 * 86400f - 60, 38 * 86400f + 60);   // game time runs faster than the server's clock
				Assert.Contains(GUI.Records, r => r.Text.StartsWith("V.I.P   3"));
			}
		}
		finally { server.Stop(); }
	}

	static void Slot(Game g, int slot)
	{
		// A 6-column grid: slot 8 is column 2, row 1, so the click lands at (0.31 + 2 * 0.105, 0.2
		// + 0.075) = (0.52, 0.275).
		ClickAt(g, 0.31f + slot % 6 * 0.63f / 6, 0.2f + slot / 6 * 0.3f / 4);
	}

	static void BuySelected(Game g) => ClickNum(g, Find(r => r.Kind == "Label" && r.Text.StartsWith("for ")) - 1);

	[Fact]
	public void WeaponsShopBuysAndUpgradesByLevelAndPriceAndTheSpawnHasThem()
	{
		using (var g = AndroidMenu(NewPrefs()))
		{
			Open(g, "Shop", "Weapons");
			Slot(g, MonoGame.weapon_pistol);
			// The pistol needs level 1, while the axe is sold for 1 coin to this level-0 player.
			Assert.True(Shows("Need 1"));
			Slot(g, MonoGame.weapon_axe);
			Assert.True(Shows("for 1"));
			BuySelected(g);
			Assert.Equal((1, 1), (g.OH.shop[MonoGame.weapon_axe], g.OH.specMoney));
			Assert.True(Shows("Need 2"));
			Assert.False(Shows("Upgrade"));
			// Slot 0 takes the last coin; slot 4 then finds none and opens the bank.
			Slot(g, 0);
			BuySelected(g);
			Slot(g, 4);
			BuySelected(g);
			Assert.True(InBank);
			Assert.Contains("Message: Not enougth", Engine.Log);
			Assert.Equal((1, 0, 0), (g.OH.shop[0], g.OH.shop[4], g.OH.specMoney));

			g.OH.level = 2;
			g.OH.specMoney = 1;
			// The bank replaced the shop page, so toolbar item 2 brings the weapons back.
			g.ClickItem(Find("Toolbar"), 2);
			Slot(g, MonoGame.weapon_axe);
			Assert.True(g.Click("Upgrade"));
			g.Frames(1);
			Assert.Equal((2, 0), (g.OH.shop[MonoGame.weapon_axe], g.OH.specMoney));
			Assert.True(Shows("Axe II"));
			Assert.True(Shows("Need 4"));

			Open(g, "Back");
			Open(g, "Start Game");
			Assert.True(g.Click("First Steps"));
			g.Wait(3);
			Assert.Equal("Battle", Engine.LoadedLevel);
			// The bullets under the weapons bar: 50 of the bought ones, none of the others.
			Assert.Equal(new[] { "50", "0", "0", "0" }, new[] { 197, 253 }.SelectMany(x => new[] { 0, 22 }.Select(y => (x, y)))
				.Select(p => GUI.Records.First(r => r.Kind == "Label" && r.Rect.x == W / 2 - 200 + p.x && r.Rect.y == H - 42 + p.y).Text).ToArray());
			// Key 1 takes the axe, logged as 30: offset 0 plus 30 for level 2, as in weaponParams.
			// No TakeWeapon 2 is logged for key 3.
			g.Key(KeyCode.Alpha3);
			g.Key(KeyCode.Alpha1);
			Assert.DoesNotContain("TakeWeapon 2", Engine.Log);
			Assert.Contains("TakeWeapon 30", Engine.Log);
		}
	}
}
