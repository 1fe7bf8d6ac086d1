// Moving, weapons, monsters and triggers in small levels played through the Battle scene.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

public class BattleTests
{
	// Android buttons (pixels, y up); the left half of the screen walks.
	const float JumpX = 937, JumpY = 261, FireY = 159, OpenY = 56;
	// A floor from 0 to 70 between two walls.
	const string Room = "P,0,0,70,0,0,0,1,0;P,-1,0,-1,20,0,0,2,0;P,71,0,71,20,0,0,3,0;";

	/// <summary>
	/// Hero is looked up by tag on every use, so these helpers always read whichever hero is in the
	/// current scene, even after a death or a reloaded level.
	/// </summary>
	static Vector3 At => Hero.transform.position;
	static int Hp => Hero.playerProps.health;
	static PlayerScript Hero => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	/// <summary>
	/// First throws if no monster carries that id, which fails the test at the lookup itself.
	/// </summary>
	static MonsterScript Monster(int id) => GameObject.FindGameObjectsWithTag("Monster").Select(m => m.GetComponent<MonsterScript>()).First(m => m.id == id);
	static PanelScript Panel(int id) => GameObject.FindGameObjectsWithTag("Panel").Select(p => p.GetComponent<PanelScript>()).First(p => p.id == id);
	/// <summary>
	/// Only cubes at z 0 count, and y is rounded to one decimal, so moving panels can be compared
	/// exactly against short lists built with F.
	/// </summary>
	static float[] CubesY(int id) => Panel(id).GetComponentsInChildren<CubeScript>().Where(c => c.transform.position.z == 0).Select(c => (float)System.Math.Round(c.transform.position.y, 1)).ToArray();
	static float[] F(params float[] f) => f;

	// The map as campaign level 0, loaded by the game's own Battle scene; the hero is up after his 2 s.
	static Game Level(Game g, string map, int[] shop = null)
	{
		// Ownership, map and game type are all set before LoadLevel, so the Battle scene reads
		// them as it starts; the 3 s wait then covers the hero's 2 s spawn delay.
		if (shop != null) foreach (int i in shop) g.OH.shop[i] = 1;
		g.OH.MH.campainMaps[0] = map;
		g.OH.gameType = "SC";
		g.OH.campainNumMap = 0;
		g.OH.timeOfEndRandomBattle = Time.time + 600;
		Application.LoadLevel("Battle");
		g.Wait(3);
		return g;
	}

	static Game Android(string map, int[] shop = null)
	{
		var g = Game.Android();
		// The fresh game gets half a second of frames before any level settings are written.
		g.Wait(0.5f);
		return Level(g, map, shop);
	}

	// The Android menu's list of levels, with that many campaign levels done.
	static Game LevelList(int levelsDone)
	{
		var g = Game.Android();
		g.Wait(0.5f);
		// singleLevelsDone is set before MainMenu loads, so the level list is built with that
		// count.
		g.OH.singleLevelsDone = levelsDone;
		Application.LoadLevel("MainMenu");
		g.Wait(1);
		ClickAll(g, 2, "Start Game");
		return g;
	}

	/// <summary>
	/// Two frames after the key let the game handle the press before the caller asserts anything.
	/// </summary>
	static void Press(Game g, KeyCode k) { g.Key(k); g.Frames(2); }

	/// <summary>
	/// A touch that starts and ends at the same point, held for 0.02 s.
	/// </summary>
	static void Tap(Game g, float x, float y) => g.Touch(x, y, x, y, 0.02f);

	/// <summary>
	/// Teleports the hero and gives 0.3 s of frames, enough for landing and trigger messages before
	/// the next check.
	/// </summary>
	static void Put(Game g, float x, float y) { Hero.transform.position = new Vector3(x, y, 0); g.Wait(0.3f); }

	[Fact]
	public void TouchRunsJumpsFliesOnFuelAndClimbs()
	{
		using var g = Android(Room + "P,30,1,30,12,12,0,10,0;R,5,2,0;");
		var h = Hero;
		// The hero starts at x 5 standing on the floor, and the camera starts centred on him in x
		// and y.
		Assert.Equal(new Vector3(5, 0.5f, 0), At);
		var cam = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
		Assert.Equal(new Vector2(5, 0.5f), new Vector2(cam.x, cam.y));
		Assert.NotNull(GameObject.FindGameObjectWithTag("NetworkObjects"));
		// A one-second drag to the right on the left half walks him past x 7 and turns him to a
		// yaw of 90 degrees.
		g.Touch(100, 300, 200, 300, 1);
		Assert.True(At.x > 7);
		Assert.Equal(90, h.transform.rotation.eulerAngles.y, 1);

		// Five frames after a jump tap he is above y 1.2; two seconds later he is standing again
		// at 0.5.
		Tap(g, JumpX, JumpY);
		g.Frames(5);
		Assert.True(At.y > 1.2f);
		g.Wait(2);
		Assert.Equal(0.5f, At.y, 2);

		// With fuel 0 a jump tap in mid-air at height 6 does not stop the fall; with fuel 1, ten
		// taps lift him and use more than 0.1 of the fuel.
		h.fuel = 0;
		Put(g, 10, 6);
		float y = At.y;
		Tap(g, JumpX, JumpY);
		Assert.True(At.y < y, "no fuel, no flight");
		h.fuel = 1;
		y = At.y;
		for (int i = 0; i < 10; i++) Tap(g, JumpX, JumpY);
		Assert.True(At.y > y);
		Assert.True(h.fuel < 0.9f);

		// At x 30 he keeps his height for a second instead of falling, and a jump tap there takes
		// him more than 1 unit up.
		Put(g, 30, 6);
		y = At.y;
		g.Wait(1);
		Assert.True(At.y > y - 0.05f, "does not slide down the ladder");
		Tap(g, JumpX, JumpY);
		g.Frames(10);
		Assert.True(At.y > y + 1, "climbs the ladder");
	}

	[Fact]
	public void WaterAirAntiLavaAntiAcidFirstTrapsAndTheFallKill()
	{
		using var g = Android(Room + "P,10,1,14,4,7,0,10,0;P,20,1,22,2,8,0,11,0;P,26,1,28,2,9,0,12,0;P,36,1,37,3,11,0,13,0;R,5,2,0;" +
			"T,2,36,1,6,100,0000,13,-10000,-10000;");
		var h = Hero;
		Put(g, 12, 0.5f);
		// After 20 s at x 12 health is still 100 and air is down to between 8 and 12; 12 s more
		// cost between 1 and 10 health.
		g.Wait(20);
		Assert.Equal(100, Hp);
		Assert.InRange(h.air, 8, 12);
		g.Wait(12);
		Assert.InRange(Hp, 90, 99);

		Put(g, 21, 0.5f);
		int hp = Hp;
		// antiLava 1 keeps health unchanged for 0.9 s; within the next second the burn has taken
		// at least 8.
		h.antiLava = 1;
		g.Wait(0.9f);
		Assert.Equal(hp, Hp);
		g.Wait(1);
		Assert.True(Hp <= hp - 8, "lava burns once the anti-lava is gone");

		Put(g, 27, 0.5f);
		hp = Hp;
		// The same for acid: protected for 0.9 s, then at least 6 health gone.
		h.antiAcid = 1;
		g.Wait(0.9f);
		Assert.Equal(hp, Hp);
		g.Wait(1);
		Assert.True(Hp <= hp - 6, "acid burns once the anti-acid is gone");

		Put(g, 36, 0.5f);
		// Standing at x 36 kills at once; 2.5 s later the hero is back at his start point.
		Assert.Equal(1, h.deadTimes);
		g.Wait(2.5f);
		Assert.Equal(new Vector3(5, 0.5f, 0), At);
		// x 80 is past the right wall at 71, so he falls out of the room, and within 8 s the fall
		// counts as his second death.
		Put(g, 80, 5);
		g.Wait(8);
		Assert.Equal(2, h.deadTimes);
	}

	// A PC player the server knows, in a room of his own (online), in the given level.
	static Game Pc(GameServer s, int id, string map, int[] shop)
	{
		// The server must know the profile before the PC menu logs in; the room is asserted to
		// exist before the level is loaded into it.
		Profile(s, id);
		var g = PcMenu(id, s, 2);
		PhotonNetwork.CreateRoom("battle " + id, true, true, 4);
		g.Frames(2);
		Assert.NotNull(PhotonNetwork.room);
		return Level(g, map, shop);
	}

	[Fact]
	public void PcKeysPickWeaponsFireSpendsAmmoShotsHitPushAndKill()
	{
		var s = new GameServer();
		// The finally block stops the server even when an assertion throws.
		try
		{
			// owned: ammunition 0,1; axe, pistol, double shotgun, sniper (no arrows for it)
			using var g = Pc(s, 710001, Room + "R,2,2,0;M,-1,10,1,0,0,0;T,2,60,1,1,001,0000,-1,66,2;", new[] { 0, 1, MonoGame.weapon_axe, MonoGame.weapon_pistol, MonoGame.weapon_doubleShotgun, MonoGame.weapon_sniper });
			var h = Hero;
			var m = Monster(-1);
			// Walking right for 0.3 s and then jumping leaves him above 1.2 and past x 2.5 five
			// frames later.
			g.Hold(KeyCode.RightArrow, true);
			g.Wait(0.3f);
			g.Hold(KeyCode.RightArrow, false);
			Press(g, KeyCode.Space);
			g.Frames(5);
			Assert.True(At.y > 1.2f && At.x > 2.5f);
			g.Wait(1.5f);

			// Alpha3 selects slot 2, Alpha2 and Alpha0 leave it at 2, Period steps on to 3 and
			// then 8, and Comma steps back to 3.
			Press(g, KeyCode.Alpha3);
			Assert.Equal(2, h.activeWeapon);
			Press(g, KeyCode.Alpha2);
			Press(g, KeyCode.Alpha0);
			Assert.Equal(2, h.activeWeapon);
			Press(g, KeyCode.Period);
			Assert.Equal(3, h.activeWeapon);
			Press(g, KeyCode.Period);
			Assert.Equal(8, h.activeWeapon);
			Press(g, KeyCode.Comma);
			Assert.Equal(3, h.activeWeapon);

			float x = m.transform.position.x;
			g.Hold(KeyCode.Mouse0, true);
			g.Frames(2);
			g.Hold(KeyCode.Mouse0, false);
			// One shot from slot 3 spends 2 of the 20 rounds in bullets[1]; 8 hits of 5 take 40 of
			// the monster's 60 health, leaving 20.
			Assert.Equal(20 - 2, h.bullets[1]);
			Assert.Equal(60 - 5 * 8, m.monsterInfo.health);
			g.Wait(0.5f);
			Assert.True(m.transform.position.x > x + 2, "the pellets push it away");

			Press(g, KeyCode.Alpha3);
			// With a single round in bullets[0], a full second of holding fire shoots once: 20 -
			// 15 leaves the monster at 5.
			h.bullets[0] = 1;
			g.Hold(KeyCode.Mouse0, true);
			g.Wait(1);
			g.Hold(KeyCode.Mouse0, false);
			Assert.Equal(0, h.bullets[0]);
			Assert.Equal(5, m.monsterInfo.health);
			// Five more rounds over 0.4 s kill it, and the hero gets exactly one kill and the
			// monster's points.
			h.bullets[0] = 5;
			g.Hold(KeyCode.Mouse0, true);
			g.Wait(0.4f);
			g.Hold(KeyCode.Mouse0, false);
			Assert.True(m.dead);
			Assert.Equal(1, h.kills);
			Assert.Equal(m.monsterPoints, h.points);

			// Pressing Z at x 60 moves the hero to x 66.
			Put(g, 60, 0.5f);
			Press(g, KeyCode.Z);
			Assert.Equal(66, At.x, 1);
		}
		finally { s.Stop(); }
	}

	[Fact]
	public void MonsterSeesAheadChasesJumpsAndFightsInMelee()
	{
		// the hero on a step; zombie -1 behind him looking away, zombie -2 ahead looking at him
		using var g = Android(Room + "P,2,1,16,1,0,0,10,0;R,8,3,0;M,-1,4,3,0,1,1;M,-2,25,1,0,1,1;");
		var h = Hero;
		MonsterScript behind = Monster(-1), ahead = Monster(-2);
		// After one second only the monster the hero faces has become active; the one behind stays
		// inactive all through the test.
		g.Wait(1);
		Assert.False(behind.monsterInfo.active);
		Assert.True(ahead.monsterInfo.active);
		float top = 0;
		// Up to 300 frames, stopping once melee starts, while keeping the highest y the monster
		// reached.
		for (int i = 0; i < 300 && !ahead.monsterInfo.isFighting; i++) { g.Frames(1); top = Mathf.Max(top, ahead.transform.position.y); }
		Assert.True(ahead.monsterInfo.isFighting);
		Assert.True(top > 2, "jumps to the hero's step");
		Assert.True(ahead.transform.position.y > 1.4f && ahead.transform.position.x < 10);
		int hp = Hp;
		g.Wait(2.1f);
		// 2.1 s of melee cost the hero between 20 and 30 health.
		Assert.InRange(hp - Hp, 20, 30);
		Assert.False(behind.monsterInfo.active);

		// A short rightward drag leaves slot 1 selected; up to eight half-second fire touches must
		// then kill the monster standing against him.
		g.Touch(100, 300, 130, 300, 0.1f);
		Assert.Equal(1, h.activeWeapon);
		for (int i = 0; i < 8 && !ahead.dead; i++) g.Touch(JumpX, FireY, JumpX, FireY, 0.5f);
		Assert.True(ahead.dead, "the staff reaches a monster pressed against the hero");
	}

	[Fact]
	public void MonsterDoesNotSeeAboveSixtyDegrees()
	{
		using var g = Android(Room + "P,18,1,18,14,12,0,10,0;P,8,1,8,14,12,0,11,0;R,18,8,0;M,-1,20,1,0,1,1;");
		var m = Monster(-1);
		g.Wait(1);
		// High above the monster and close to it, the hero stays unseen; at the same height but
		// ten units further left the line to him is flatter, and the monster becomes active within
		// half a second.
		Assert.Equal(18, At.x, 1);
		Assert.False(m.monsterInfo.active);
		Put(g, 8, 8);
		g.Wait(0.5f);
		Assert.True(m.monsterInfo.active);
	}

	[Fact]
	public void ButtonsPickTheSniperKillIntoARagdollForPointsRespawnAfterDelay()
	{
		using var g = Android(Room + "R,30,2,0;M,-1,3,1,0,0,2;", new[] { 3, MonoGame.weapon_axe, MonoGame.weapon_sniper });
		PlayerScript h = Hero;
		MonsterScript m = Monster(-1);
		Assert.Equal(1, h.activeWeapon);
		// The button at x 814 selects slot 8 and the one at x 712 slot 0; a second press at 814
		// goes back to 8.
		Tap(g, 814, 116);
		Assert.Equal(8, h.activeWeapon);
		Tap(g, 712, 116);
		Assert.Equal(0, h.activeWeapon);
		Tap(g, 814, 116);
		Assert.Equal(8, h.activeWeapon);
		Assert.Empty(Object.FindObjectsOfType<RobotDieScript>());
		g.Wait(1);
		// One fire tap spends a round (9 left in bullets[3]), kills the monster and leaves exactly
		// one ragdoll.
		Tap(g, JumpX, FireY);
		Assert.Equal(9, h.bullets[3]);
		Assert.True(m.dead);
		Assert.Single(Object.FindObjectsOfType<RobotDieScript>());
		Assert.Equal(1, h.kills);
		Assert.Equal(m.monsterPoints, h.points);
		float died = Time.time;
		while (m.dead && Time.time < died + 40) g.Frames(1);
		Assert.InRange(Time.time - died, 29.9f, 30.2f);
		Assert.Equal(3, m.transform.position.x, 1);
		Assert.Equal(60, m.monsterInfo.health);
	}

	[Fact]
	public void FlyerShootsInBurstsDarterDartsAndDrifts()
	{
		using var g = Android(Room + "R,10,2,0;M,-1,24,6,1,1,1;");
		var flyer = Monster(-1);
		var shots = new System.Collections.Generic.HashSet<BulletScript>();
		int bursts = 0;
		bool shooting = false;
		// Over 500 frames a burst is counted each time isShooting turns on; every new bullet must
		// appear during a burst with damage 10 and killer id -1.
		for (int i = 0; i < 500; i++)
		{
			g.Frames(1);
			if (flyer.monsterInfo.isShooting && !shooting) bursts++;
			shooting = flyer.monsterInfo.isShooting;
			foreach (var b in Object.FindObjectsOfType<BulletScript>())
				if (shots.Add(b)) Assert.True(shooting && b.dm.damage == 10 && b.dm.id_killer == -1);
		}
		Assert.True(bursts >= 2 && shots.Count >= bursts);
		Assert.True(flyer.monsterInfo.isFighting);
		Assert.True(Hp < 100);

		// Level reloads the Battle scene in the same game, so the darter is looked up afresh.
		Level(g, Room + "R,10,2,0;M,-2,3,6,2,0,1;");
		var darter = Monster(-2);
		int hits = 0;
		float hitY = 100;
		bool drifted = false;
		for (int i = 0; i < 500; i++)
		{
			// Only log lines added during this frame are scanned for a hit, and the darter's
			// height at each hit is kept; drifted turns true once it climbs 0.2 above that height.
			int log = Engine.Log.Count;
			g.Frames(1);
			if (Engine.Log.Skip(log).Any(l => l == "Hit! -2 " + Hero.id)) { hits++; hitY = darter.transform.position.y; }
			drifted |= darter.transform.position.y > hitY + 0.2f;
		}
		Assert.True(hits >= 2);
		// Each hit costs at least 10 health.
		Assert.True(Hp <= 100 - 10 * hits);
		Assert.True(drifted, "drifts up after a hit");

		// The hero shut in a cage: the dart runs out of time and the darter drifts; the hero gone, it stops.
		Level(g, Room + "R,10,2,0;M,-2,3,6,2,0,1;P,40,1,40,5,0,0,20,0;P,50,1,50,5,0,0,21,0;P,41,5,49,5,0,0,22,0;");
		darter = Monster(-2);
		// The hero is put at x 45, between the posts at 40 and 50 that carry the roof.
		Put(g, 45, 2);
		int log0 = Engine.Log.Count;
		float low = 100;
		drifted = false;
		// Stops as soon as the darter has climbed 0.5 above the lowest point it reached, or after
		// 750 frames.
		for (int i = 0; i < 750 && !drifted; i++, g.Frames(1))
			drifted = darter.transform.position.y > (low = Mathf.Min(low, darter.transform.position.y)) + 0.5f;
		Assert.True(drifted && darter.monsterInfo.active, "drifts when the dart's time is up");
		Assert.DoesNotContain(Engine.Log.Skip(log0), l => l.StartsWith("Hit!"));
		// With the hero destroyed the darter goes inactive within half a second, and nothing in
		// the log from this part starts with Exception.
		Object.Destroy(Hero.gameObject);
		g.Wait(0.5f);
		Assert.False(darter.monsterInfo.active);
		Assert.DoesNotContain(Engine.Log.Skip(log0), l => l.StartsWith("Exception"));
	}

	[Fact]
	public void PressNamesEachMissingKeyTeleportsExitEnds()
	{
		using var g = Android(Room + "R,2,2,0;T,2,6,1,1,001,1010,-1,40,2;T,3,50,1,0,100,0000,-1,-10000,-10000;");
		var h = Hero;
		Put(g, 6, 0.5f);
		int log = Engine.Log.Count;
		// With no keys, one press at x 6 logs two messages in this order and the second one is
		// shown on screen.
		Tap(g, JumpX, OpenY);
		Assert.Equal(new[] { "Message: Нужен красный ключ", "Message: Нужен синий ключ" }, Engine.Log.Skip(log).Where(l => l.StartsWith("Message")));
		Assert.True(Shows("Нужен синий ключ"));
		// keys[0] removes the first message and the hero does not move; with keys[2] as well, the
		// press takes him to x 40 at a height between 1.5 and 2.
		h.keys[0] = true;
		log = Engine.Log.Count;
		Tap(g, JumpX, OpenY);
		Assert.Equal(new[] { "Message: Нужен синий ключ" }, Engine.Log.Skip(log).Where(l => l.StartsWith("Message")));
		Assert.Equal(6, At.x, 1);
		h.keys[2] = true;
		Tap(g, JumpX, OpenY);
		Assert.Equal(40, At.x, 1);
		Assert.InRange(At.y, 1.5f, 2);

		// The end message shows up only once the hero stands at x 50.
		Assert.False(Shows("Level done!"));
		Put(g, 50, 0.5f);
		Assert.True(Shows("Level done!"));
	}

	[Fact]
	public void BonusLevelExitOpensOnlyWhenAllMonstersAreDead()
	{
		using var g = LevelList(4);
		// Owning slot 3 and the sniper lets the hero select slot 8 by button later on.
		foreach (int i in new[] { 3, MonoGame.weapon_sniper }) g.OH.shop[i] = 1;
		// The button at 0.76 by 0.25 of a 1024x768 screen opens bonus map 0 with game type BG.
		g.Click(Find("Button", r => r.x == 0.76f * 1024 && r.y == 0.25f * 768));
		g.Wait(3);
		Assert.Equal("BG", g.OH.gameType);
		Assert.Equal(0, g.OH.bonusNumMap);
		var h = Hero;
		// With monsters still alive the exit at x 23 only shows its refusal message.
		Put(g, 23, 0.5f);
		Assert.True(Shows("Not all monsters are killed!"));
		Assert.False(Shows("Level done!"));

		Put(g, 2, 0.5f);
		g.Touch(100, 300, 130, 300, 0.1f);
		Tap(g, 814, 116);
		Assert.Equal(8, h.activeWeapon);
		// Up to 20 fire touches until both monsters are dead; after that the exit logs End game: 0
		// and no Exit to Menu button is shown.
		for (int i = 0; i < 20 && h.kills < 2; i++) g.Touch(JumpX, FireY, JumpX, FireY, 0.5f);
		Assert.Equal(2, h.kills);
		Put(g, 23, 0.5f);
		Assert.Contains("End game: 0", Engine.Log);
		Assert.False(Shows("Exit to Menu"));
	}

	// The built-in level Lift and Gate from the Android menu; its door wants the red key lying before it.
	[Fact]
	public void LiftAndGateDoorOpensOnlyOnceTheRedKeyIsPickedUp()
	{
		using var g = LevelList(17);
		ClickAll(g, 3, "Lift and Gate");
		var h = Hero;
		// The key is the only item in the level at the start.
		Assert.Single(Object.FindObjectsOfType<ItemScript>());

		Put(g, 18.5f, 7);
		int log = Engine.Log.Count;
		// Pressing open at the door without the key logs one message, and panel 12's front cubes
		// stay stacked from 7 to 11.
		Tap(g, JumpX, OpenY);
		g.Wait(1);
		Assert.Equal(new[] { "Message: Нужен красный ключ" }, Engine.Log.Skip(log).Where(l => l.StartsWith("Message")));
		Assert.Equal(F(7, 8, 9, 10, 11), CubesY(12));

		// At x 16 the key is picked up: keys[0] turns true and the item is gone.
		Put(g, 16, 7);
		Assert.Equal(new[] { true, false, false, false }, h.keys);
		Assert.Empty(Object.FindObjectsOfType<ItemScript>());
		Put(g, 18.5f, 7);
		log = Engine.Log.Count;
		// With the key, opening logs no message and all of panel 12's front cubes move up to 11.
		Tap(g, JumpX, OpenY);
		g.Wait(1);
		Assert.DoesNotContain(Engine.Log.Skip(log), l => l.StartsWith("Message"));
		Assert.Equal(F(11, 11, 11, 11, 11), CubesY(12));
	}

	/// <summary>
	/// The switch's texture x offset shows its state: 0.5 at rest, 0 while switched.
	/// </summary>
	static float Offset(GameObject sw) => sw.GetComponent<Renderer>().material.mainTextureOffset.x;

	[Fact]
	public void DoorsTimedDoorAndItsSwitch()
	{
		using var g = Android(Room + "R,2,2,0;P,20,1,20,4,4,0,10,0;T,4,18,1,2,100,0000,10,-10000,-10000;" +
			"P,30,1,30,4,4,0,11,0;T,5,28,1,5,001,0000,11,-10000,-10000;P,28,2,28,2,0,0,15,4;");
		// A one-second leftward drag from x 24 stops at 20.9, against the closed door whose cubes
		// stand from 1 to 4.
		Put(g, 24, 0.5f);
		g.Touch(200, 300, 100, 300, 1);
		Assert.Equal(20.9f, At.x, 1);
		Assert.Equal(F(1, 2, 3, 4), CubesY(10));
		// Standing at x 18 raises every cube of door 10 to 4 within a second, and he can then walk
		// through past x 21.
		Put(g, 18, 0.5f);
		g.Wait(1);
		Assert.Equal(F(4, 4, 4, 4), CubesY(10));
		g.Touch(100, 300, 200, 300, 1);
		Assert.True(At.x > 21, "walks through the open door");

		var sw = Panel(15).transform.GetComponentsInChildren<TextureSwicth>().Single().gameObject;
		Assert.Equal(0.5f, Offset(sw));
		Put(g, 28, 0.5f);
		// Pressing at x 28 opens door 11 and sets the switch offset to 0; after another press and
		// 4.5 s the door is shut again and the offset is back at 0.5.
		Tap(g, JumpX, OpenY);
		g.Wait(1);
		Assert.Equal(F(4, 4, 4, 4), CubesY(11));
		Assert.Equal(0, Offset(sw));
		Tap(g, JumpX, OpenY);
		g.Wait(4.5f);
		Assert.Equal(F(1, 2, 3, 4), CubesY(11));
		Assert.Equal(0.5f, Offset(sw));
	}

	[Fact]
	public void LiftCarriesTimedLiftAndTrapComeBack()
	{
		using var g = Android(Room + "R,2,2,0;P,44,1,45,4,6,0,12,0;T,6,43,1,9,001,0000,12,-10000,-10000;" +
			"P,54,1,55,4,5,0,13,0;T,7,52,1,12,001,0000,13,-10000,-10000;P,62,1,63,3,11,0,14,0;T,8,60,1,7,001,0000,14,-10000,-10000;");
		// All eight front cubes of lift 12 start at y 1, and the hero put at (44, 2) stands on it
		// at 1.5.
		Assert.Equal(F(1, 1, 1, 1, 1, 1, 1, 1), CubesY(12));
		Put(g, 44, 2);
		Assert.Equal(1.5f, At.y, 1);
		// 1.5 s after the press the lift's top cube is at 4 and the hero rides up to 4.5.
		Tap(g, JumpX, OpenY);
		g.Wait(1.5f);
		Assert.Equal(4, CubesY(12).Max());
		Assert.Equal(4.5f, At.y, 1);

		Put(g, 52, 0.5f);
		// Lift 13 is still down one second after the press and up at 4 after six.
		Tap(g, JumpX, OpenY);
		g.Wait(1);
		Assert.Equal(1, CubesY(13).Max());
		g.Wait(5);
		Assert.Equal(4, CubesY(13).Max());

		// The trap's cubes start no lower than 3, drop to 1, 2, 3 in each column just after the
		// press, and are back at 3 or higher two seconds later.
		Assert.Equal(3, CubesY(14).Min());
		Put(g, 60, 0.5f);
		Tap(g, JumpX, OpenY);
		g.Wait(0.5f);
		Assert.Equal(F(1, 2, 3, 1, 2, 3), CubesY(14));
		g.Wait(2);
		Assert.Equal(3, CubesY(14).Min());
	}
}
