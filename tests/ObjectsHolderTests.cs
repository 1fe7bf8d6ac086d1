/*
 * Tests ObjectsHolderScript on its own. Each World call registers small scenes and starts one that
 * holds only the holder and whatever a test adds, with PlayerPrefs in a folder of its own. The
 * tests call the holder's coding, shop, energy, VIP, message and map-loading methods directly,
 * running frames where Update must act. The profile test starts a second World on the same folder
 * to read saved values back through LoadParametersScript.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectsHolderTests
{
	static string TempDir()
	{
		string d = Path.Combine(Path.GetTempPath(), "ohtest" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}

	// A world of its own: the ObjectsHolder (Android unless said), plus what `more` builds in the same scene.
	static ObjectsHolderScript World(int platform = MonoGame.platform_Android, string prefs = null, System.Action more = null)
	{
		ObjectsHolderScript oh = null;
		// Set before Engine.Start so the holder uses this folder. MainMenu and InitCharacter are
		// registered empty, so a level load from the holder or the loader finds a scene and builds
		// nothing.
		Engine.PlayerPrefsFolder = prefs ?? TempDir();
		Engine.RegisterScene("MainMenu", () => { });
		Engine.RegisterScene("InitCharacter", () => { });
		Engine.RegisterScene("OHTest", () =>
		{
			var go = new GameObject("ObjectsHolder");
			go.tag = "ObjectsHolder";
			oh = go.AddComponent<ObjectsHolderScript>();
			oh.platformType = platform;
			// Runs after the component is added, so the map test can find the holder by its tag.
			more?.Invoke();
		});
		Engine.Start("OHTest");
		// oh is assigned inside the scene builder, so it is set only once Engine.Start has built
		// OHTest.
		return oh;
	}

	[Fact]
	public void NamesCodeWithoutDelimitersAndComeBack()
	{
		var oh = World(MonoGame.platform_PC);
		foreach (string name in new[] { "Иван Иванов", "a^b&c=d:e*f;g,h", "", "Zoë 42" })
		{
			// The code must contain none of the characters the game's strings split on, space
			// included, and must decode back exactly, the empty name too.
			string coded = oh.CodeRussianName(name);
			Assert.Equal(-1, coded.IndexOfAny("^&=:*;, ".ToCharArray()));
			Assert.Equal(name, oh.DecodeRussianName(coded));
		}
		Assert.Equal(" ", oh.DecodeRussianName(" "));
		Assert.Equal("Player", oh.DecodeRussianName("Player"));
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", oh.GetMD5(""));
		// Lang picks the first text on PC and the second on Android.
		Assert.Equal("Выйти", oh.Lang("Выйти", "Exit"));
		oh.platformType = MonoGame.platform_Android;
		Assert.Equal("Exit", oh.Lang("Выйти", "Exit"));
	}

	[Fact]
	public void MapsHeaderRoundTripAndNewMaps()
	{
		var oh = World();
		oh.DecodeMaps("");
		Assert.Equal(0, oh.numMaps);
		Assert.Empty(oh.mapsName);
		Assert.Empty(oh.mapsPrice);
		oh.maxMapSizeLevel = 1;
		// Each new map is priced at mapSizeByLevel[maxMapSizeLevel] and, on Android, named "Map N"
		// by its number.
		oh.CreateNewMap();
		oh.mapsName[0] = "Моя: карта*1";
		oh.CreateNewMap();
		Assert.Equal(2, oh.numMaps);
		// The header must round-trip a name containing ':' and '*' and must hold no '^'.
		string header = oh.MapsHeader();
		Assert.DoesNotContain("^", header);
		oh.DecodeMaps("");
		oh.DecodeMaps(header);
		Assert.Equal(2, oh.numMaps);
		Assert.Equal(new[] { "Моя: карта*1", "Map 2" }, oh.mapsName);
		Assert.Equal(new[] { oh.mapSizeByLevel[1], oh.mapSizeByLevel[1] }, oh.mapsPrice);
	}

	[Fact]
	public void ShopCodingLevelsAndBuying()
	{
		var oh = World();
		oh.shop[0] = 2;
		oh.shop[5] = 7;
		oh.shop[MonoGame.weapon_pistol] = 1;
		oh.shop[MonoGame.weapon_minigun] = 3;
		oh.CodeShop();
		Assert.Equal("2:0:0:0:0:3:0:0:0:1:0:0:0:0:3:0:0", oh.shopCode);
		// weaponParams has one entry per weapon from weapon_axe on: -1 if not bought, otherwise
		// the offset plus 30 per level above 1, e.g. minigun at level 3 is its offset + 60.
		Assert.Equal(10, oh.weaponParams.Length);
		Assert.Equal(-1, oh.weaponParams[0]);
		Assert.Equal(2, oh.weaponParams[MonoGame.weapon_pistol - MonoGame.weapon_axe]);
		Assert.Equal(MonoGame.weapon_minigun - MonoGame.weapon_axe + 30 * 2, oh.weaponParams[MonoGame.weapon_minigun - MonoGame.weapon_axe]);

		int slot = MonoGame.weapon_rifle;
		oh.specMoney = oh.shopPrice[slot] - 1;
		oh.BuyShop(slot);
		Assert.Equal(0, oh.shop[slot]);
		// Every level costs shopPrice[slot]: 3 prices + 1 buys three levels, the fourth attempt
		// fails, and 1 coin is left.
		oh.specMoney = 3 * oh.shopPrice[slot] + 1;
		for (int i = 0; i < 4; i++) oh.BuyShop(slot);
		Assert.Equal(3, oh.shop[slot]);
		Assert.Equal(1, oh.specMoney);
		Assert.Equal(slot + 30 * 2 - MonoGame.weapon_axe, oh.weaponParams[slot - MonoGame.weapon_axe]);
	}

	[Fact]
	public void AndroidProfileSavedAndReadBackByLoadParameters()
	{
		string dir = TempDir();
		var oh = World(MonoGame.platform_Android, dir);
		oh.maxHealth = 130; oh.maxArmor = 110; oh.speed = 12; oh.reduceDamage = 4; oh.maxFuel = 24;
		oh.experience = 500; oh.level = 3; oh.money = 777; oh.specMoney = 9; oh.expPoints = 2;
		oh.singleLevelsDone = 5; oh.prizIDnum = 1;
		oh.shop[MonoGame.weapon_rifle] = 2; oh.shop[1] = 1;
		oh.rooms[1] = 3;
		oh.playerItemsSkin[3] = true; oh.playerItemNumSkin = 3;
		oh.playerItemsHead[2] = true; oh.playerItemNumHead = 2;
		oh.ChangeSkin();

		var back = World(MonoGame.platform_Android, dir, () => new GameObject("LoadParams").AddComponent<LoadParametersScript>());
		// Right after Start the loader has not run yet, so defaults show; two frames later the
		// values are loaded and InitCharacter is the level.
		Assert.Equal(100, back.maxHealth);
		Engine.RunFrame();
		Engine.RunFrame();
		Assert.True(back);
		Assert.Equal("InitCharacter", Engine.LoadedLevel);
		Assert.Equal(new[] { 130, 110, 12, 4, 24, 500, 3, 777, 9, 2, 5, 1, 3 },
			new[] { back.maxHealth, back.maxArmor, back.speed, back.reduceDamage, back.maxFuel, back.experience, back.level, back.money, back.specMoney, back.expPoints, back.singleLevelsDone, back.prizIDnum, back.skinNum });
		Assert.Equal(2, back.shop[MonoGame.weapon_rifle]);
		Assert.Equal(1, back.shop[1]);
		Assert.Equal(3, back.rooms[1]);
		Assert.Equal(3, back.playerItemNumSkin);
		Assert.Equal(2, back.playerItemNumHead);
		// Skin 0 counts as owned although only skin 3 was set; no body item was set.
		Assert.True(back.playerItemsSkin[3] && back.playerItemsSkin[0] && back.playerItemsHead[2]);
		Assert.False(back.playerItemsHead[1] || back.playerItemsBody.Any(b => b));
		Assert.Equal(MonoGame.weapon_rifle - MonoGame.weapon_axe + 30, back.weaponParams[MonoGame.weapon_rifle - MonoGame.weapon_axe]);
	}

	[Fact]
	public void EnergyRefillsByTheHourAndVipEnds()
	{
		var oh = World();
		Engine.RunFrame();
		oh.maxEnergy = 100; oh.energy = 5; oh.energyInHour = 10;
		// At 10 an hour, one energy takes 360 s. 5600 s give 15 (5 to 20), and the 200 s left over
		// stay counted in timeOfLastUseEnergy.
		oh.timeOfLastUseEnergy = Time.time - 5600;
		oh.UpdateEnergy();
		Assert.Equal(20, oh.energy);
		Assert.Equal(Time.time - 200, oh.timeOfLastUseEnergy, 1);
		// 72000 s would give 200, so energy stops at maxEnergy 100 and the clock resets to now,
		// dropping the rest.
		oh.timeOfLastUseEnergy = Time.time - 36000 * 2;
		oh.UpdateEnergy();
		Assert.Equal(100, oh.energy);
		Assert.Equal(Time.time, oh.timeOfLastUseEnergy, 2);

		// VIP days add up: 1 + 7 = 8 days from now. VIPPointsKoeff is 2 while it lasts and 1 from
		// the first frame after timeOfEndVIP.
		oh.StartVIP(1);
		oh.StartVIP(7);
		Assert.True(oh.isVIP);
		Assert.Equal(Time.time + 8 * 86400f, oh.timeOfEndVIP, 0);
		Engine.RunFrame();
		Assert.Equal(2f, oh.VIPPointsKoeff);
		oh.timeOfEndVIP = Time.time;
		Engine.RunFrame();
		Assert.False(oh.isVIP);
		Assert.Equal(1f, oh.VIPPointsKoeff);
	}

	[Fact]
	public void MessageShownForAFewSecondsAndArenaIds()
	{
		var oh = World();
		// The message is drawn from the next frame on and is gone within 4 s.
		oh.MessagesPrint("Not enougth");
		Engine.RunFrame();
		Assert.Contains(GUI.Records, r => r.Kind == "Label" && r.Text == "Not enougth");
		Engine.RunSeconds(4);
		Assert.DoesNotContain(GUI.Records, r => r.Text == "Not enougth");
		for (int i = 0; i < 50; i++)
		{
			// Every pick is one of the ten arenas from -10009 to -10000, and each sets
			// timeOfEndRandomBattle to now + 600 s.
			Assert.InRange(oh.GetBattleRandomMap(), -10009, -10000);
		}
		Assert.Equal(Time.time + 600, oh.timeOfEndRandomBattle, 2);
	}

	static GameObject Prefab<T>(string name) where T : Component
	{
		var p = Engine.NewPrefab(name);
		p.AddComponent<T>();
		return p;
	}

	[Fact]
	public void LoadMapBuildsTaggedObjects()
	{
		// Builds the prefabs LoadMap instantiates: one cube prefab per cube field, one trigger
		// prefab for every triggersGO entry, the same monster prefab for both monster entries, and
		// a spawn prefab.
		var oh = World(MonoGame.platform_Android, null, () =>
		{
			var o = GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
			o.panelGO = Prefab<PanelScript>("Panel");
			foreach (string n in new[] { "wall", "back", "decor", "water", "ladder", "editor", "lift", "arrow" })
			{
				var c = Prefab<CubeScript>(n);
				c.AddComponent<Renderer>();
				c.AddComponent<BoxCollider>();
				if (n == "wall") o.wallCube = c; if (n == "back") o.cubeBackground = c; if (n == "decor") o.cubeNoCollider = c;
				if (n == "water") o.waterCube = c; if (n == "ladder") o.ledderCube = c; if (n == "editor") o.cubeEditor = c;
				if (n == "lift") o.liftTrigger = c; if (n == "arrow") o.cubeArrow = c;
			}
			var trig = Prefab<TriggerScript>("Trigger");
			trig.AddComponent<BoxCollider>().isTrigger = true;
			for (int i = 0; i < o.triggersGO.Length; i++) o.triggersGO[i] = trig;
			var mon = Prefab<MonsterScript>("Monster");
			mon.AddComponent<CharacterController>();
			var ms = mon.GetComponent<MonsterScript>();
			ms.monsterType = 1; ms.initHealth = 40; ms.idleAnimation = ""; ms.zombiSkins = new Material[0];
			o.monstersGO = new[] { mon, mon };
			o.respawnGO = Prefab<PlayerRespawnScript>("Spawn");
		});
		// As the asserts show: P rows make panels 1 and 2, T rows make triggers 7 and 8, the M row
		// makes monster -1, and the R and D rows make spawn points.
		oh.LoadMap(" P,0,0,4,1,0,0,1,0; P,5,0,6.5,3,4,0,2,0;;T,7,2,2,2,100,1000,2,-10000,-10000;T,8,3,2,1,001,0000,-1,10.5,5;"
			+ "M,-1,3,2,1,1,3;R,1,2,0;R,4,2,2;D,6,2;D,-3,2;");
		var panels = GameObject.FindGameObjectsWithTag("Panel").Select(g => g.GetComponent<PanelScript>()).OrderBy(p => p.id).ToArray();
		Assert.Equal(new[] { 1, 2 }, panels.Select(p => p.id));
		Assert.Equal(new Vector2(6.5f, 3), panels[1].point2);
		Assert.Equal(4, panels[1].typePanel);
		var triggers = GameObject.FindGameObjectsWithTag("Trigger").Select(g => g.GetComponent<TriggerScript>()).OrderBy(t => t.id).ToArray();
		Assert.Equal(2, triggers.Length);
		Assert.Equal(7, triggers[0].id);
		Assert.Equal(2, triggers[0].triggerType);
		// Trigger 7 targets panel 2 and has only its first condition and first aux condition set.
		Assert.Same(panels[1].gameObject, triggers[0].targetObject);
		Assert.Equal(new[] { true, false, false }, triggers[0].triggerConditions);
		Assert.Equal(new[] { true, false, false, false }, triggers[0].triggerAuxConditions);
		Assert.Equal(new Vector2(10.5f, 5), triggers[1].teleportPos);
		Assert.Equal(new Vector2(3, 2), (Vector2)triggers[1].transform.position);
		var monster = GameObject.FindGameObjectWithTag("Monster").GetComponent<MonsterScript>();
		Assert.Equal(-1, monster.id);
		Assert.False(monster.initRight);
		Assert.Equal(3, monster.props);
		Assert.Equal(40, monster.monsterInfo.health);
		Assert.Equal(new Vector2(3, 2), (Vector2)monster.transform.position);
		var spawn = GameObject.FindGameObjectsWithTag("Respawn");
		Assert.Single(spawn);
		Assert.Equal(new Vector2(1, 2), (Vector2)spawn[0].transform.position);
		Assert.Equal(0, spawn[0].GetComponent<PlayerRespawnScript>().typePoint);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("dmRespawn").Length);
		Assert.Single(Object.FindObjectsOfType<PlayerRespawnScript>(), r => r.typePoint == 2);
		// One frame runs with no exception logged, after which panel 2 has cube children.
		Engine.RunFrame();
		Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
		Assert.NotEmpty(panels[1].GetComponentsInChildren<CubeScript>());
	}
}
