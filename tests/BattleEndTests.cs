// Death and respawn, the end of a level, the effects in play; played through the Battle scene.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

public class BattleEndTests
{
	// A room 20 wide with the start at (10,2); the exit at 18, a trap at 14 and a zombie at 3 to add.
	const string Room = "P,0,0,0,8,0,0,1,0;P,20,0,20,8,0,0,2,0;P,1,8,19,8,0,0,3,0;P,1,1,19,7,1,1,4,0;P,1,0,19,0,0,0,5,0;R,10,2,0;";
	/// <summary>
	/// Each test builds its map by appending some of these pieces to Room; every piece ends in a
	/// semicolon, so any concatenation keeps the entries apart.
	/// </summary>
	const string Exit = "T,1,18,1,0,100,0000,-1,-10000,-10000;", Trap = "P,14,1,14,1,11,0,60,0;", Zombie = "M,-1,3,2,0,0,1;";
	/// <summary>
	/// Null once nothing carries the Player tag, for example after the level has ended; ToExit
	/// relies on that null.
	/// </summary>
	static PlayerScript Hero => GameObject.FindGameObjectWithTag("Player")?.GetComponent<PlayerScript>();
	/// <summary>
	/// Goes by each monster's isDead flag rather than by how many monsters are in the scene.
	/// </summary>
	static bool Alive => Object.FindObjectsOfType<MonsterScript>().Any(m => !m.monsterInfo.isDead);

	// Android: a level of the list (SC) or bonus level 0 (BG) holding the map, started as its menu button does.
	static Game Android(string map, string type = "SC")
	{
		var g = Game.Android();
		// Gives the build a second to start before Play replaces the map and loads Battle.
		g.Wait(1);
		Play(g, map, type);
		return g;
	}
	static void Play(Game g, string map, string type)
	{
		// Both lists and both indexes point at slot 0, so the same setup serves gameType SC and
		// BG.
		g.OH.MH.campainMaps[0] = g.OH.MH.bonusMaps[0] = map;
		g.OH.campainNumMap = g.OH.bonusNumMap = 0;
		g.OH.gameType = type;
		// The timed round ends bonusLevelTime[0] seconds from now; the bonus test waits that long
		// plus 3 s to see it run out.
		g.OH.timeOfEndRandomBattle = Time.time + g.OH.MH.bonusLevelTime[0];
		Application.LoadLevel("Battle");
		// Gives the scene 2.5 s to load and spawn the hero before any test reads Hero.
		g.Wait(2.5f);
	}
	/// <summary>
	/// A rightward drag from x 100 to 200 at y 300, held s seconds; in Room the hero starts at 10,
	/// with the trap at 14 and the exit at 18 to its right.
	/// </summary>
	static void Walk(Game g, float s = 0.1f) => g.Touch(100, 300, 200, 300, s);
	// Android: facing the monster (a short drag on the left half of the screen), the fire button; true while it lives.
	static bool KillStep(Game g)
	{
		// d points from the hero to the first living monster; First throws if none lives, so
		// callers check Alive before each step.
		var d = Object.FindObjectsOfType<MonsterScript>().First(m => !m.monsterInfo.isDead).transform.position - Hero.transform.position;
		bool away = Mathf.Abs(d.x) < 1.1f && Mathf.Abs(d.y) < 1;
		// The XOR drags toward the monster unless it is too close, and then away. For d.x=3,
		// d.y=0: away is false, the drag goes to 250 and lasts 0.02 s, a turn. For d.x=0.5: away
		// is true, the drag goes to 50 for 0.1 s, a step back.
		g.Touch(150, 300, (d.x > 0) != away ? 250 : 50, 300, away || Mathf.Abs(d.y) > 1 ? 0.1f : 0.02f);
		// A 0.2 s tap on the fire button at (930,168).
		g.Touch(930, 168, 930, 168, 0.2f);
		return Alive;
	}
	static void Kill(Game g)
	{
		// At most 100 aim-and-fire steps, then the assert demands that no monster is left alive.
		for (int i = 0; i < 100 && Alive; i++) KillStep(g);
		Assert.False(Alive);
	}
	/// <summary>
	/// At most 30 steps of 0.2 s; it stops once the hero is gone or the "Not all" warning shows, so
	/// the bonus test can read that warning while the hero still stands.
	/// </summary>
	static void ToExit(Game g) { for (int i = 0; i < 30 && Hero != null && !ShowsPart("Not all"); i++) Walk(g, 0.2f); }

	// PC: a new player walks the training to the menu; Game, Campaign, room 1, level 1 (map -1000 from the server).
	static Game PcMenu(int id)
	{
		var g = Game.PC(id);
		g.Axis("Horizontal", 1);
		// Holds right for up to 40 half-seconds (20 s) until MainMenu has loaded, then lets go so
		// the hero stops walking.
		for (int i = 0; i < 40 && Engine.LoadedLevel != "MainMenu"; i++) g.Wait(0.5f);
		g.Axis("Horizontal", 0);
		g.Wait(1);
		return g;
	}
	static Game PcBattle(int id, int energy = -1)
	{
		var g = PcMenu(id);
		if (energy >= 0) g.OH.energy = energy;
		g.Click("Игра"); g.Click("Кампания"); g.Wait(1.5f);
		// Control 15 is clicked twice, with half a second between, to pick the room and then the
		// level.
		g.Click(15); g.Wait(0.5f); g.Click(15); g.Wait(0.5f);
		// Only when the test set the energy is the Play button also pressed.
		if (energy >= 0) g.Click("Играть");
		return Spawned(g);
	}
	static Game Spawned(Game g)
	{
		// Up to 10 s for the hero to appear, then 2 s more to settle.
		for (int i = 0; i < 20 && Hero == null; i++) g.Wait(0.5f);
		g.Wait(2);
		return g;
	}
	/// <summary>
	/// Asserts that the button was there, then draws one frame so the next screen's controls are
	/// recorded.
	/// </summary>
	static void Next(Game g, string text) { Assert.True(g.Click(text)); g.Frames(1); }

	[Fact]
	public void AndroidHeroKilledByATrapRespawnsAtTheStartAfterTwoSeconds()
	{
		using var g = Android(Room + Trap);
		var hero = Hero;
		// Walks right in 0.1 s steps until the first death, which happens in the trap at x=14.
		for (int i = 0; i < 30 && hero.deadTimes == 0; i++) Walk(g);
		Assert.True(hero.deadTimes == 1 && ShowsPart("Respawn in 1 sec"));
		// The body left behind wears the hero's skin.
		var body = Object.FindObjectsOfType<CharChangeSkin>().Single(c => c.name.StartsWith("MineCraftMan2Ragdoll"));
		Assert.Equal(g.OH.heroSkins[0], body.GetComponentInChildren<Renderer>().sharedMaterial);
		g.Wait(1.6f);
		int n = 0;
		// Counts frames until the hero's renderer shows again; since 1.6 s have passed, 10 to 30
		// more frames puts the respawn at about 2 s.
		for (var look = hero.GetComponentInChildren<Renderer>(); n < 40 && !look.enabled; n++) g.Frames(1);
		Assert.InRange(n, 10, 30);
		Assert.Equal(10f, hero.transform.position.x, 0.3f);
		// On Android the death cost no energy.
		Assert.Equal((1, 0), (hero.deadTimes, g.OH.energy));
	}
	[Fact]
	public void PcDeathsCostThreeEnergyAtZeroTheLevelEndsAndPlayingOnLowEnergyRespawnsInTwoMinutes()
	{
		using var g = PcBattle(710001);
		g.OH.LoadMap(Trap);
		int e0 = g.OH.energy;
		g.Axis("Horizontal", 1);
		// Holding right, runs 5 frames at a time until the first death, which takes 3 energy.
		for (int i = 0; i < 100 && Hero.deadTimes == 0; i++) g.Frames(5);
		Assert.Equal(e0 - 3, g.OH.energy);
		// Right stays held, so the hero keeps dying after each respawn until the energy is gone.
		for (int i = 0; i < 100 && !ShowsPart("Энергия кончилась!"); i++) g.Wait(0.5f);
		g.Axis("Horizontal", 0);
		g.Wait(3);
		// The death count is e0/3; with 30 energy that makes 10 deaths.
		Assert.True(g.OH.energy == 0 && ShowsPart("Умер раз: " + e0 / 3) && Hero == null);

		Next(g, "Продолжить игру");
		g.Frames(2);
		Assert.True(g.OH.isLowEnergy && ShowsPart("Респаун в течении 119 сек"));
		// At 118 s the hero is still hidden; 2 s later the 119 s countdown is over and he shows.
		g.Wait(118);
		Assert.False(Hero.GetComponentInChildren<Renderer>().enabled);
		g.Wait(2);
		Assert.True(Hero.GetComponentInChildren<Renderer>().enabled);
		g.Axis("Horizontal", 1);
		for (int i = 0; i < 100 && Hero.deadTimes == 0; i++) g.Frames(5);
		g.Axis("Horizontal", 0);
		g.Wait(3);
		Assert.True(ShowsPart("Респаун в течении 11") && !ShowsPart("Энергия кончилась!"));
		Next(g, "Увеличить энергию и не ждать");
		Assert.Equal(("MainMenu", 5, 1), (Engine.LoadedLevel, g.OH.numMainMenu, g.OH.numSubMenu));
	}
	[Fact]
	public void AndroidLevelDonePaysTheTimeBonusShowsTheLevelUpAndNextBattleOpensTheLevelList()
	{
		using var g = Android(Room + Exit + Zombie);
		g.OH.experience = 90;
		int pause = Find("Button", "");
		g.Click(pause);
		float t = Time.time;
		g.Wait(1);
		Assert.Equal((0f, t), (Time.timeScale, Time.time));
		g.Click(pause);
		Assert.Equal((1f, t), (Time.timeScale, Time.time));

		Kill(g);
		Assert.True(ShowsPart("Killed: 1    Points: 10"));
		int money = g.OH.money;
		ToExit(g);
		g.Wait(0.5f);
		// 160 experience or more: level 1 (100) reached.
		Assert.True(g.OH.level == 1 && ShowsPart("New level! 1") && ShowsPart("+100"));
		Next(g, "Next!");
		g.Wait(3);
		var l = GUI.Records.First(r => r.Text.StartsWith("Earned points: 10 (1 killed)")).Text.Split(" %\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
		int used = int.Parse(l[7]), bonus = int.Parse(l[11]), exp = int.Parse(l[^3]), got = int.Parse(l[^1]);
		// bonus is 6000/used, allowing for rounding: with used=20 it must lie between 285 and 300.
		Assert.InRange(bonus, (int)(6000f / (used + 1)), (int)(6000f / used));
		// points x time bonus (bonus%, rounded down) as experience, 7% of it as money
		Assert.InRange(exp, bonus / 10, (bonus + 1) / 10);
		// With bonus 300: 300*7/1000 and 301*7/1000 both give 2.
		Assert.InRange(got, bonus * 7 / 1000, (bonus + 1) * 7 / 1000);
		// The extra 100 money is the level-up reward shown as +100.
		Assert.Equal((90 + exp, money + got + 100), (g.OH.experience, g.OH.money));

		Next(g, "Next!");
		Assert.True(ShowsPart("Buy weapons") && ShowsPart("Improve performances"));
		Next(g, "Next battle!");
		// Next battle opens the level list (menu 2); singleLevelsDone becomes 1 and is saved to
		// PlayerPrefs along with experience.
		Assert.Equal(("MainMenu", 2, 1, 1), (Engine.LoadedLevel, g.OH.numMainMenu, g.OH.singleLevelsDone, PlayerPrefs.GetInt("singlelevelsdone")));
		Assert.Equal(g.OH.experience, PlayerPrefs.GetInt("experience"));
	}
	[Fact]
	public void PcHudRatingChatVipLevelUpAndTheExpressShopAdviceUnpaidThenBuyWeapons()
	{
		using var g = PcBattle(710002);
		Assert.True(ShowsPart("Убито: 0    Очков: 0    Энергия: 30    До конца раунда: 59"));
		// Tab shows the rating table with this player only while it is held; the next frame after
		// release hides it.
		g.Hold(KeyCode.Tab, true);
		g.Frames(1);
		Assert.True(ShowsPart("убил") && ShowsPart("Player 710002"));
		g.Hold(KeyCode.Tab, false);
		g.Frames(1);
		Assert.False(ShowsPart("убил"));

		// Return opens the chat line over the hero; Enter sends it; it goes after 5 s.
		Input.PressKey(KeyCode.Return);
		g.Frames(1);
		g.Type(Find("TextField"), "Привет");
		Next(g, "Enter");
		var chat = Hero.chatMessageGO.GetComponent<TextMesh>();
		Assert.Equal("Привет", chat.text);
		g.Wait(5.1f);
		Assert.Empty(chat.text);

		// Experience starts at 80 and energy at its maximum; the 40 points at exit cross level 1
		// at 100, and energy must stay at the maximum.
		g.OH.StartVIP(1);
		g.OH.experience = 80;
		g.OH.energy = g.OH.maxEnergy;
		Hero.points = 40;
		Next(g, "Выйти");
		Assert.True(ShowsPart("Вы достигли 1") && ShowsPart("+100") && ShowsPart("+20"));
		Assert.Equal(g.OH.maxEnergy, g.OH.energy);
		Next(g, "Дальше!");
		Assert.Contains("PostOnWallLevelUp(710002)", g.PageCalls);
		g.Wait(3);
		// Exit: 50% time bonus, doubled for VIP.
		Assert.True(ShowsPart("Битва окончена!") && ShowsPart("Бонус времени: 50%") && ShowsPart("Опыта: 40") && g.OH.experience == 120);
		Next(g, "Дальше!");
		// The express shop advises an unbought good; the arrows go to the next and back.
		int Advice() => System.Array.IndexOf(g.OH.weaponsName1, GUI.Records[8].Text);
		int a = Advice(), spec = g.OH.specMoney;
		Assert.True(ShowsPart("Экспресс магазин") && a >= 0 && g.OH.shop[a] == 0);
		// Control 13 is the next arrow and 12 the back arrow.
		ClickNum(g, 13);
		int b = Advice();
		ClickNum(g, 12);
		Assert.Equal((a + 1, a), (b, Advice()));
		Next(g, "Купить за " + g.OH.shopPrice[a] + " голос(ов)");
		// Buying for votes calls the page's order box; with no payment made, two seconds later
		// neither spec money nor the shop has changed.
		Assert.Contains(g.PageCalls, c => c.Contains("showOrderBox") && c.Contains("votes: " + g.OH.shopPrice[a]));
		g.Wait(2);
		Assert.Equal((spec, 0), (g.OH.specMoney, g.OH.shop[a]));
		Next(g, "Прикупить оружия");
		// Buy weapons opens menu 5, submenu 2, and leaves the online room.
		Assert.Equal(("MainMenu", 5, 2, null), (Engine.LoadedLevel, g.OH.numMainMenu, g.OH.numSubMenu, PhotonNetwork.room));
	}
	[Fact]
	public void AndroidBonusLevelEndsWithTheTimerNeedsEveryMonsterDeadAndRewardsOnlyTheFirstWin()
	{
		using var g = Android(Room + Exit + Zombie, "BG");
		g.OH.level = 10;
		int spec = g.OH.specMoney;
		Assert.True(ShowsPart("Killed: 0  Last: 1    Points: 0    Time last: 8"));
		// 60 kills in about 90 s: over one in two seconds, kills and points are divided by (int)(2 x the rate), here 1.
		Hero.kills = 60;
		g.Wait(g.OH.MH.bonusLevelTime[0] + 3);
		Assert.True(ShowsPart("Time is over!") && ShowsPart("Time bonus: 50%") && ShowsPart("(60 killed) !!!"));
		// A bonus level that ends by timeout pays no spec money and leaves rooms[0] at 0.
		Assert.Equal((spec, 0), (g.OH.specMoney, g.OH.rooms[0]));

		Play(g, Room + Exit + Zombie, "BG");
		ToExit(g);
		Assert.True(ShowsPart("Not all monsters are killed!") && Hero != null);
		Kill(g);
		ToExit(g);
		g.Wait(0.5f);
		Assert.True(ShowsPart("BONUS LEVEL DONE!\n\n+3"));
		// The first win pays 3 spec money and sets rooms[0] to 5.
		Assert.Equal((spec + 3, 5), (g.OH.specMoney, g.OH.rooms[0]));
		Next(g, "Next!");
		Assert.True(ShowsPart("Level done!"));
		Play(g, Room + Exit + Zombie, "BG");
		Kill(g);
		ToExit(g);
		g.Wait(0.5f);
		// A later win shows only "Level done!" and pays nothing more.
		Assert.True(ShowsPart("Level done!") && g.OH.specMoney == spec + 3);
		Next(g, "Next!");
		Next(g, "Improve performances");
		Assert.Equal(("MainMenu", 5, 0), (Engine.LoadedLevel, g.OH.numMainMenu, g.OH.numSubMenu));
	}
	// Exit to Menu pays points x 50% time bonus (x 1 online) as experience, 7% of it as money; low energy and online battles a fifth.
	[Fact]
	public void PcLowEnergyCampaignAndTheQuickOnlineBattlePayAFifthAndNextBattleReturnsToTheirMenus()
	{
		using (var g = PcBattle(710003, energy: 5))
		{
			Assert.True(g.OH.isLowEnergy);
			Hero.points = 300;
			Next(g, "Выйти");
			g.Wait(3);
			// 300 points x 50% = 150, a fifth of that is 30 experience, and 7% of 30 is 2.1,
			// rounded down to 2 money.
			Assert.True(ShowsPart("Опыта: 30\n                : 2") && g.OH.experience == 30);
			Next(g, "Дальше!");
			Next(g, "Дальше в бой!");
			Assert.Equal(("MainMenu", 1), (Engine.LoadedLevel, g.OH.numMainMenu));
		}
		using (var g = PcMenu(710004))
		{
			g.Click("Игра"); g.Click("Сетевая игра"); g.Wait(1.5f);
			g.Click("Быстрый бой!");
			Assert.Equal("BR", Spawned(g).OH.gameType);
			Hero.points = 100;
			Next(g, "Выйти");
			g.Wait(3);
			// 100 points x 100% = 100, a fifth of that is 20 experience, and 7% of 20 is 1.4, so 1
			// money.
			Assert.True(ShowsPart("Бонус времени: 100%") && ShowsPart("Опыта: 20\n                : 1"));
			Next(g, "Дальше!");
			Next(g, "Дальше в бой!");
			Assert.Equal(("MainMenu", 4), (Engine.LoadedLevel, g.OH.numMainMenu));
		}
	}
	// A shot's trace fades and goes, a kill's points text rises and goes, the robot's parts are kicked and go;
	// the torch's frames change, the UFO turns, the switch turns off and on; the camera follows and hides the editor layer.
	[Fact]
	public void AndroidEffectsInPlay()
	{
		using var g = Android(Room + Zombie + "P,16,1,16,7,3,0,20,0;P,11,2,11,2,0,0,21,4;T,7,11,1,4,001,0000,20,-10000,-10000;P,13,5,13,5,0,0,30,3;P,15,5,15,5,0,1,31,3;");
		var cam = GameObject.FindGameObjectWithTag("MainCamera");
		Assert.Equal((Vector2)Hero.transform.position, (Vector2)cam.transform.position);
		// 0x1eff sets layers 0 to 7 and 9 to 12 and clears layer 8 and layers 13 to 15.
		Assert.Equal(0x1eff, cam.GetComponent<Camera>().cullingMask & 0xffff);

		var torch = Object.FindObjectOfType<AnimatedTextureScript>();
		var seen = new System.Collections.Generic.List<Texture>();
		// Samples the torch texture every 0.1 s for 2 s and records each change; every frame must
		// appear.
		for (int i = 0; i < 20; i++, g.Wait(0.1f))
			if (seen.LastOrDefault() != torch.renderer.material.mainTexture) seen.Add(torch.renderer.material.mainTexture);
		Assert.InRange(seen.Count, 4, 5);
		Assert.All(seen, t => Assert.Contains(t, torch.frames));
		Assert.Equal(torch.frames.Length, seen.Distinct().Count());
		var ufo = Object.FindObjectOfType<UFOrotate>().transform;
		var up = ufo.TransformDirection(Vector3.up);
		g.Wait(0.5f);
		// Within 0.5 s the UFO's up axis has turned a full 90 degrees.
		Assert.Equal(90f, Vector3.Angle(up, ufo.TransformDirection(Vector3.up)), 0);
		var sw = Object.FindObjectOfType<TextureSwicth>().renderer.material;
		Assert.Equal(0.5f, sw.mainTextureOffset.x);
		// Each tap at (930,68) switches the offset between 0.5 and 0.
		g.Touch(930, 68, 930, 68, 0.02f);
		Assert.Equal(0f, sw.mainTextureOffset.x);
		g.Touch(930, 68, 930, 68, 0.02f);
		Assert.Equal(0.5f, sw.mainTextureOffset.x);

		BulletTraceScript trace = null;
		for (int i = 0; i < 100 && trace == null && KillStep(g); i++) trace = Object.FindObjectOfType<BulletTraceScript>();
		var line = trace.GetComponent<LineRenderer>();
		// The trace starts at its own position and runs left, toward the zombie at x=3.
		Assert.True(trace.transform.position == line.GetPosition(0) && line.GetPosition(1).x < line.GetPosition(0).x);
		float alpha = trace.renderer.material.GetColor("_TintColor").a;
		g.Frames(5);
		// The tint's alpha falls by 0.2 over five frames; half a second later the destroyed trace
		// compares false.
		Assert.Equal(alpha - 0.2f, trace.renderer.material.GetColor("_TintColor").a, 2);
		g.Wait(0.5f);
		Assert.False(trace);

		Kill(g);
		var text = Object.FindObjectsOfType<PointTextScript>().Single(p => p.flyUp);
		var robot = Object.FindObjectOfType<RobotDieScript>().GetComponent<Rigidbody>();
		float y = text.transform.position.y;
		var kick = robot.velocity;
		Assert.True(text.GetComponent<TextMesh>().text == "+10" && kick != Vector3.zero);
		g.Wait(0.5f);
		// The kill's text rises 0.5 in 0.5 s without rotating and is gone a second later.
		Assert.Equal(y + 0.5f, text.transform.position.y, 2);
		Assert.Equal(Quaternion.identity, text.transform.rotation);
		Assert.NotEqual(kick, robot.velocity);
		g.Wait(1);
		Assert.False(text);
		g.Wait(1.6f);
		// The kicked robot part is gone within 2.6 s of the kill.
		Assert.False(robot);
	}
}
