/*
 * Holds the player's profile, the game's price and weapon tables, the art slots and the names of
 * the loaded maps for the whole run, and saves them. Awake keeps the object alive across scene
 * loads, sizes the item-ownership arrays and runs CodeShop. Start then builds the upgraded names
 * and descriptions in the language Lang picks. Each purchase or change updates the fields and
 * calls SaveCharParams, which codes the shop again and saves through the SaveCharParamsToServer
 * coroutine on PC, or to PlayerPrefs otherwise. LoadMap turns map text into scene objects from the
 * prefabs, and the maps list travels as a header coded by DecodeMaps and MapsHeader.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Text;

// Kept across scenes: the player's profile, the game's tables and art, the map loader and the saves.
public partial class ObjectsHolderScript : MonoBehaviour {
	/// <summary>
	/// Lang compares this with MonoGame.platform_PC, and so does SaveCharParams: equal means
	/// Russian text and the server coroutine, any other value means English text and PlayerPrefs.
	/// </summary>
	public int platformType; // 0 PC (VK page, Russian), 1 Android (offline, English)
	public string phpServer="http://game.example/server.php";
	public string phpSecret="";
	public string api_url="";
	public int api_id;
	public string access_token="";
	public bool notConnectedToPhoton;
	public MapsHolderScript MH;

	// Profile
	public int playerId;
	public string playerName="";
	public string heroName="Player";
	public int skinNum, maxHealth=100, maxArmor=100, maxAir=100, maxAntiAcid=100, maxAntiLava=100, reduceDamage, speed=10, maxFuel=20;
	public int experience, level, money=100, specMoney=2, expPoints, inetLevelsDone, singleLevelsDone;
	public int energy, maxEnergy;
	/// <summary>
	/// Counted on Time.time's clock, in seconds since this run began; UpdateEnergy moves it forward
	/// only by the time that whole refilled units used up.
	/// </summary>
	public float timeOfLastUseEnergy;
	public bool isVIP, isLowEnergy, isLowEnergySoft;
	/// <summary>
	/// On Time.time's clock; Update clears isVIP once this passes, and timeEndVIP holds the same
	/// moment truncated to whole seconds.
	/// </summary>
	public float timeOfEndVIP;
	public int timeEndVIP;
	public float VIPPointsKoeff=1;
	public int weaponVIPtype;
	public float weaponVIPEndTime;
	public int maxMapSizeLevel, numMaps;
	/// <summary>
	/// mapsName and mapsPrice are parallel and numMaps is their count; DecodeMaps rebuilds all
	/// three, and CreateNewMap grows them by one.
	/// </summary>
	public string[] mapsName=new string[0];
	public int[] mapsPrice=new int[0];
	public int[] shop=new int[17]; // 0-3 ammunition, 4-6 goods, 7-16 weapons; value = level 0-3
	public string shopCode=""; // shop as "a:b:...", made by CodeShop
	/// <summary>
	/// Six entries, one for each entry of roomsLevelToOpen and roomsTex; SaveCharParams writes them
	/// as a colon-joined list.
	/// </summary>
	public int[] rooms=new int[6];
	public int lastBonusTime, lastClanPayTime, hasAndroidBonus, prizIDnum, startGameServerTime;
	public int playerItemNumSkin, playerItemNumHead, playerItemNumBody, playerItemNumLegs;
	/// <summary>
	/// Awake sizes these from heroSkins and the item prefab arrays, so index i tells whether item i
	/// is owned; CodeItems writes them as 0/1 flags.
	/// </summary>
	public bool[] playerItemsSkin, playerItemsHead, playerItemsBody, playerItemsLegs;

	// Where the game stands
	public string gameType=""; // IC online campaign, SC single campaign, BG bonus level, OL deathmatch, BR random battle
	public int campainNumMap, bonusNumMap, onlineMapId, numMainMenu, numSubMenu;
	public int mapEditorMode, mapEditorMapId, mapEditorMapNum;
	public float timeOfEndRandomBattle;

	// Friends and clan (filled by the server requests)
	public int[] friendsList=new int[0], friendsListRating=new int[0], friendsListLevel=new int[0];
	public Texture[] friendsListTex=new Texture[0];
	public int clanId=-1, clanHeaderId, clanExp, clanKills, clanLevel, clanMaxMembers=5;
	public string clanName="";
	public Texture clanTexMini=T();
	public int clanHealthBonus, clanArmorBonus, clanSpeedBonus, clanEnergyBonus;
	public int[] clanMembersId=new int[0], clanMembersRating=new int[0], clanMembersLevel=new int[0];
	public Texture[] clanMembersTex=new Texture[0];
	public string[] clanMessages=new string[0];
	public int[] clanMessagesType=new int[0];
	// Upgrades: 0 health+10, 1 armor+10, 2 speed+1, 3 energy+5/hour, 4 health+20, 5 armor+20, 6-8 up to 10/25/50 members
	public string[] clanUpgradesName={"Здоровье +10","Броня +10","Скорость +1","Энергия +5 в час","Здоровье +20","Броня +20","До 10 игроков","До 25 игроков","До 50 игроков"};
	/// <summary>
	/// The clanUpgrades tables are parallel, one entry per upgrade in the order of the comment
	/// above, nine each to match clanUpgrades and clanUpgradeTex.
	/// </summary>
	public int[] clanUpgradesLevel={0,0,1,2,3,4,1,3,5};
	public int[] clanUpgradesPrice={10,10,20,20,40,40,10,30,60};
	public int[] clanUpgradesBonus={10,10,1,5,20,20,10,25,50};
	public int[] clanUpgrades=new int[9];
	public int[] clanUpgradesRating={0,1,2,3,4,5,6,7,8};
	public string[] clanUpgradesStrs={"0","0","0","0","0","0","0","0","0"};
	public Texture[] clanUpgradeTex=Ts(9);

	// Prices and tables
	public int energyInHour=10, levelUpEnergy=20, levelUpMoney=100, bonusSpecMoney=3, specToMoney=10;
	public int[] propPrices={100,200,400,800,5,10,20};
	public int[] heroSkinsPrice={0,5,10,15,20};
	public int[] itemsHeadPriceGO={0,3,5,8}, itemsBodyPriceGO={0,3,5,8}, itemsLegsPriceGO={0,3,5,8};
	/// <summary>
	/// Indexed by shop slot like shop, with 17 entries; BuyShop charges shopPrice[n] specMoney for
	/// each level of slot n.
	/// </summary>
	public int[] shopPrice={1,1,2,2,1,2,3,1,1,2,3,3,4,4,5,5,6};
	public int[] shopFirstLevel={0,1,3,2,0,1,2,0,0,1,2,3,4,5,6,7,8};
	public int[] roomsLevelToOpen={0,2,4,6,8,10};
	/// <summary>
	/// Indexed by maxMapSizeLevel, which must therefore stay in 0-2; CreateNewMap stores the entry
	/// as the new map's value.
	/// </summary>
	public int[] mapSizeByLevel={100,200,400};
	public int[] mapSizeByLevelPrice={10,25,0};
	/// <summary>
	/// 24 entries, one per campaign level, the same count as levelsTex.
	/// </summary>
	public float[] levelsNormalTime={60,60,70,70,80,80,90,90,100,100,110,110,120,120,130,130,140,140,150,150,160,160,180,180};
	// weapons by slot-7: axe, staff, pistol, doubleShotgun, rifle, twoMachinegun, machinegun, minigun, sniper, crossbow
	public int[] weaponParams=new int[10]; // weapon number of each weapon (slot + 30*group), -1 not bought; made by CodeShop
	/// <summary>
	/// Indexed by weapon slot minus MonoGame.weapon_axe (0-9), in the order of the comment above
	/// weaponParams.
	/// </summary>
	public float[] weaponDamage={30,10,15,40,25,12,15,10,80,50};
	public float[] weaponShotDeltaTime={0.5f,0.4f,0.3f,0.8f,0.5f,0.1f,0.12f,0.06f,1.2f,0.9f};
	/// <summary>
	/// One row per weapon and one column per ammunition slot 0-3, giving how many of that
	/// ammunition a shot uses; Desc lists the nonzero ones, e.g. the doubleShotgun row takes 2 of
	/// slot 1.
	/// </summary>
	public int[,] weaponUsedBullets={{0,0,0,0},{0,0,0,0},{1,0,0,0},{0,2,0,0},{1,0,0,0},{2,0,0,0},{1,0,0,0},{0,0,1,0},{0,0,0,1},{0,0,0,1}};
	/// <summary>
	/// Desc only asks for levels 1-3, so index 0 is never read there.
	/// </summary>
	public float[] weaponStrengthLevel={1,1,1.5f,2}; // by shop level
	public int[] weaponLevelToNum={0,0,1,2}; // shop level -> model group
	/// <summary>
	/// initBullets and maxBullets are indexed by ammunition slot 0-3.
	/// </summary>
	public int[] initBullets={50,20,100,10};
	public int[] maxBullets={200,80,400,40};
	public string[] weaponsName1={"Патроны","Дробь","Пулемётная лента","Стрелы","Стикер","Аптечка","Бронежилет","Топор","Посох","Пистолет","Двустволка","Винтовка","Два автомата","Пулемёт","Миниган","Снайперка","Арбалет"};
	public string[] weaponsName1Eng={"Bullets","Shells","Belt","Arrows","Sticker","Medkit","Vest","Axe","Staff","Pistol","Double shotgun","Rifle","Two machineguns","Machinegun","Minigun","Sniper rifle","Crossbow"};
	public string[] weaponsName2, weaponsName2Eng, weaponsName3, weaponsName3Eng, weaponsDesc1, weaponsDesc2, weaponsDesc3;

	// Art placeholders
	public Texture Logo=T(), moneyTex=T(), specMoneyTex=T(), smallMoneyTex=T(), smallSpecMoneyTex=T(), levelTex=T(), flashTex=T(), fieldTex=T(), fieldExpTex=T();
	public Texture energyFieldTex=T(), energyFieldBlueTex=T(), energyFieldGoldTex=T(), energyFieldFrameTex=T(), weaponVIP1Tex=T(), weaponVIP2Tex=T();
	public Texture starGold=T(), starGrey=T(), starEmpty=T(), starEmptyGold=T(), lockTex=T(), campainNeedLevelTex=T(), bonusLevelsDialog=T(), bonusLevelDone=T();
	public Texture akciaFrame=T(), addFriendTex=T(), friendsFrame=T(), muteKrest=T(), androidTex=T(), noClanTex=T(), buyEnergy10=T(), buyEnergyFull=T();
	public Texture buyVIP1=T(), buyVIP7=T(), buyVIP30=T(), bonusCardClose=T(), levelDoneTex=T(), levelUpTex=T(), cursorLeft=T(), cursorRight=T();
	public Texture playGameTex=T(), pauseGameTex=T(), chosenWeaponTex=T(), isWeaponTex=T(), noWeaponTex=T(), healthTex=T(), armorTex=T(), darkness=T();
	public Texture airLevel=T(), antiAcidLevel=T(), antiLavaLevel=T(), fuelLevel=T(), moveTapTex=T(), tapJumpRect=T(), tapFireRect=T(), tapOpenRect=T(), tapPrewWeaponRect=T(), tapNextWeaponRect=T();
	public Texture[] akciaTex=Ts(3), roomsTex=Ts(6), levelsTex=Ts(24), bonusLevelsTex=Ts(5), bonusCardOpenMoney=Ts(3), bonusCardOpenSpecMoney=Ts(1), bulletsTex=Ts(4), keysTex=Ts(5);
	public Texture[] weaponsTex1=Ts(17), weaponsTex2=Ts(17), weaponsTex3=Ts(17);
	public GUISkin skin=S(), skinSmalerFont=S(), emptySkin=S(), campainSkin=S(), levelUpSkin=S(), akciaLeftSkin=S(), akciaRightSkin=S(), akciaButton=S();
	public GUISkin leftButFriendsGUI=S(), rightButFriendsGUI=S(), photoGUI=S(), soundGUI=S(), fullScreenGUI=S(), questionGUI=S();
	public GUISkin changeMoney1=S(), changeMoney2=S(), changeMoney3=S(), changeMoney4=S(), changeMoney5=S(), buyMonetsSkin1=S(), buyMonetsSkin2=S(), buyMonetsSkin3=S(), buyMonetsSkin4=S();
	public Material[] heroSkins=Ms(5), cubeMat=Ms(21), cube2x2Mat=Ms(21), cube4x4Mat=Ms(21), typeObjMat=Ms(13);

	// Prefabs (the host fills them)
	public GameObject myHero, pointsText, wallCube, cubeBackground, cubeNoCollider, waterCube, ledderCube, cubeEditor, liftTrigger, cubeArrow;
	public GameObject[] animatedTexObj=new GameObject[0], switchGO=new GameObject[0];
	public GameObject[] bullets=new GameObject[10], weaponsGO1=new GameObject[10], weaponsGO2=new GameObject[10], weaponsGO3=new GameObject[10];
	public GameObject[] itemsHeadGO=new GameObject[4], itemsBodyGO=new GameObject[4], itemsLegsGO=new GameObject[4]; // [0] null = nothing worn
	public GameObject panelGO, respawnGO; // map loader: PanelScript; PlayerRespawnScript
	public GameObject itemGO; // map loader: ItemScript (a trigger box)
	public GameObject[] triggersGO=new GameObject[13], monstersGO=new GameObject[0]; // by triggerType / monsterType

	string message="";
	float messageEndTime;

	/// <summary>
	/// These helpers give every art field a 1x1 texture, an empty skin or a Diffuse material, so no
	/// field starts out null.
	/// </summary>
	static Texture T() {return new Texture2D(1,1);}
	static Texture[] Ts(int n) {Texture[] t=new Texture[n]; for (int i=0;i<n;i++) t[i]=T(); return t;}
	static GUISkin S() {return new GUISkin();}
	static Material[] Ms(int n) {Material[] m=new Material[n]; for (int i=0;i<n;i++) m[i]=new Material(Shader.Find("Diffuse")); return m;}

	/// <summary>
	/// Unity runs every Awake in a scene before any Start, so weaponParams from CodeShop is ready
	/// before other scripts' Start runs.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		// Skin 0 is owned from the start; the head, body and legs flags all start false.
		playerItemsSkin=new bool[heroSkins.Length]; playerItemsSkin[0]=true;
		playerItemsHead=new bool[itemsHeadGO.Length];
		playerItemsBody=new bool[itemsBodyGO.Length];
		playerItemsLegs=new bool[itemsLegsGO.Length];
		CodeShop();
	}

	void Start() {
		// Names of upgraded goods and the descriptions, in the platform's language, from the tables
		int n=weaponsName1.Length;
		weaponsName2=new string[n]; weaponsName2Eng=new string[n]; weaponsName3=new string[n]; weaponsName3Eng=new string[n];
		weaponsDesc1=new string[n]; weaponsDesc2=new string[n]; weaponsDesc3=new string[n];
		for (int i=0;i<n;i++) {
			weaponsName2[i]=weaponsName1[i]+" II"; weaponsName3[i]=weaponsName1[i]+" III";
			weaponsName2Eng[i]=weaponsName1Eng[i]+" II"; weaponsName3Eng[i]=weaponsName1Eng[i]+" III";
			weaponsDesc1[i]=Desc(i,1); weaponsDesc2[i]=Desc(i,2); weaponsDesc3[i]=Desc(i,3);
		}
	}

	/// <summary>
	/// The text depends on the slot. For ammunition the count at spawn doubles per level: slot 1 at
	/// level 3 gives 20*(1&lt;&lt;2)=80, with max 80. Slots below weapon_axe only show the level.
	/// Weapons show damage weaponDamage*weaponStrengthLevel[lvl], truncated, so the sniper (w 8) at
	/// level 3 gives 80*2=160. They also show the shot interval, written with the invariant culture
	/// so it keeps a '.', and the ammunition they use.
	/// </summary>
	string Desc(int slot, int lvl) {
		if (slot<4) return Lang("В начале боя: ","At spawn: ")+initBullets[slot]*(1<<(lvl-1))+Lang(" (макс. "," (max ")+maxBullets[slot]+")";
		if (slot<MonoGame.weapon_axe) return Lang("Уровень ","Level ")+lvl;
		int w=slot-MonoGame.weapon_axe;
		string s=Lang("Урон ","Damage ")+(int)(weaponDamage[w]*weaponStrengthLevel[lvl])+Lang(", выстрел раз в ",", a shot every ")+weaponShotDeltaTime[w].ToString(CultureInfo.InvariantCulture)+Lang(" с"," s");
		for (int b=0;b<4;b++) if (weaponUsedBullets[w,b]>0) s+=", "+Lang(weaponsName1[b],weaponsName1Eng[b])+" x"+weaponUsedBullets[w,b];
		return s;
	}

	void Update() {
		// VIP lapses by the clock, and VIPPointsKoeff is recomputed every frame: 2 while VIP,
		// otherwise 1.
		if (isVIP && Time.time>timeOfEndVIP) isVIP=false;
		VIPPointsKoeff=isVIP ? 2 : 1;
	}

	void OnGUI() {
		// The text shows for three seconds after MessagesPrint, in a box 40% of the screen wide
		// and 10% high, centred; a newer message replaces it and restarts the three seconds.
		if (Time.time<messageEndTime) {
			GUI.skin=skin;
			GUI.Label(new Rect(0.3f*Screen.width,0.45f*Screen.height,0.4f*Screen.width,0.1f*Screen.height),message);
		}
	}

	public void MessagesPrint(string msg) {
		message=msg;
		messageEndTime=Time.time+3;
		printLog("Message: "+msg);
	}

	public void printLog(string s) {
		print(s);
	}

	public string Lang(string ru, string en) {
		return platformType==MonoGame.platform_PC ? ru : en;
	}

	/// <summary>
	/// Gives two lowercase hex digits per byte, so the output is twice as long as the input.
	/// </summary>
	static string Hex(byte[] b) {
		StringBuilder sb=new StringBuilder();
		for (int i=0;i<b.Length;i++) sb.Append(b[i].ToString("x2"));
		return sb.ToString();
	}

	/// <summary>
	/// Hashes the UTF-8 bytes of s; the result is always 32 lowercase hex characters.
	/// </summary>
	public string GetMD5(string s) {
		using (System.Security.Cryptography.MD5 md5=System.Security.Cryptography.MD5.Create()) {
			return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(s)));
		}
	}

	// Names travel inside the protocol's fields: hex of the UTF-8 bytes holds no delimiter
	public string CodeRussianName(string s) {
		// For example "Ab" becomes "4162"; a Cyrillic letter takes two UTF-8 bytes, so it becomes
		// four hex digits.
		return Hex(Encoding.UTF8.GetBytes(s));
	}

	// Text that is not a coded name comes back as it is
	public string DecodeRussianName(string s) {
		// Reverses CodeRussianName; null, an odd length or any pair that is not hex gives s back
		// unchanged, and "" decodes to "".
		if (s==null || s.Length%2!=0) return s;
		byte[] b=new byte[s.Length/2];
		for (int i=0;i<b.Length;i++) {
			if (!byte.TryParse(s.Substring(2*i,2),NumberStyles.HexNumber,CultureInfo.InvariantCulture,out b[i])) return s;
		}
		return Encoding.UTF8.GetString(b);
	}

	// Maps header: "codedName:size*codedName:size..."; "" is no maps
	public void DecodeMaps(string s) {
		// A null or empty header gives zero maps, not one empty record.
		string[] recs=string.IsNullOrEmpty(s) ? new string[0] : s.Split('*');
		numMaps=recs.Length;
		mapsName=new string[numMaps];
		mapsPrice=new int[numMaps];
		for (int i=0;i<numMaps;i++) {
			string[] f=recs[i].Split(':');
			mapsName[i]=DecodeRussianName(f[0]);
			// "codedA:100*codedB:200" gives two maps with values 100 and 200; a record without ':'
			// gets 0, and a non-number after ':' makes Convert.ToInt32 throw.
			mapsPrice[i]=f.Length>1 ? System.Convert.ToInt32(f[1]) : 0;
		}
	}

	public string MapsHeader() {
		string s="";
		// The inverse of DecodeMaps: names are coded and records are joined with '*', none
		// leading, so zero maps gives "".
		for (int i=0;i<numMaps;i++) s+=(i>0 ? "*" : "")+CodeRussianName(mapsName[i])+":"+mapsPrice[i];
		return s;
	}

	public void CreateNewMap() {
		// Nothing is saved here. With 2 maps and maxMapSizeLevel 1, the third map becomes "Map 3"
		// (English) with value 200.
		System.Array.Resize(ref mapsName,numMaps+1);
		System.Array.Resize(ref mapsPrice,numMaps+1);
		mapsName[numMaps]=Lang("Карта ","Map ")+(numMaps+1);
		mapsPrice[numMaps]=mapSizeByLevel[maxMapSizeLevel];
		numMaps++;
	}

	// Keeps the levels in 0-3, codes the shop for saving and works out the weapon numbers
	public void CodeShop() {
		// After clamping, shopCode holds the 17 levels joined by ':', e.g. "0:0:1:...".
		shopCode="";
		for (int i=0;i<shop.Length;i++) {
			shop[i]=Mathf.Clamp(shop[i],0,3);
			shopCode+=(i>0 ? ":" : "")+shop[i];
		}
		for (int w=0;w<weaponParams.Length;w++) {
			int lvl=shop[w+MonoGame.weapon_axe];
			// Level 0 gives -1, and levels 1, 2 and 3 give w, w+30 and w+60 through
			// weaponLevelToNum: the pistol (w 2) at level 3 gives 62.
			weaponParams[w]=lvl>0 ? w+30*weaponLevelToNum[lvl] : -1;
		}
	}

	public void BuyShop(int n) {
		// At level 3, or when specMoney is below the price, nothing changes and nothing is saved.
		if (shop[n]>=3 || specMoney<shopPrice[n]) return;
		specMoney-=shopPrice[n];
		shop[n]++;
		CodeShop();
		SaveCharParams();
	}

	public void ChangeSkin() {
		skinNum=playerItemNumSkin;
		SaveCharParams();
	}

	public void StartVIP(int days) {
		// An active VIP gets the days added to its existing end, while a lapsed one counts from
		// now: 3 days left plus 7 gives 10.
		if (!isVIP || timeOfEndVIP<Time.time) timeOfEndVIP=Time.time;
		timeOfEndVIP+=days*86400f;
		timeEndVIP=(int)timeOfEndVIP;
		isVIP=true;
		VIPPointsKoeff=2;
		SaveCharParams();
	}

	public void StartVIPWeapon(int type) {
		weaponVIPtype=type;
		// 604800 s is seven days on Time.time's clock; a new call replaces the type and restarts
		// the week instead of adding to it.
		weaponVIPEndTime=Time.time+604800;
		SaveCharParams();
	}

	// Adds what refilled since timeOfLastUseEnergy (energyInHour per hour up to maxEnergy), keeps the part of an hour, saves
	public void UpdateEnergy() {
		// Units per hour, including the clan bonus.
		float rate=energyInHour+clanEnergyBonus;
		if (energy>=maxEnergy || rate<=0) {
			// Moving the clock to now while full means time spent full is never banked for later.
			timeOfLastUseEnergy=Time.time;
		} else {
			// For example rate 10 and 900 s elapsed give 2.5, truncated to 2. The clock then
			// advances 2*3600/10=720 s, which keeps 180 s toward the next unit. Reaching maxEnergy
			// resets the clock to now.
			int gained=(int)(rate*(Time.time-timeOfLastUseEnergy)/3600);
			if (gained>0) {
				energy=Mathf.Min(maxEnergy,energy+gained);
				timeOfLastUseEnergy=energy>=maxEnergy ? Time.time : timeOfLastUseEnergy+gained*3600/rate;
			}
		}
		// Saves on every call, even when nothing changed.
		SaveCharParams();
	}

	// Items as LoadParametersScript reads them: "skin:flags*head:flags*body:flags*legs:flags"
	public string CodeItems() {
		return CodeItem(playerItemNumSkin,playerItemsSkin)+"*"+CodeItem(playerItemNumHead,playerItemsHead)+"*"+CodeItem(playerItemNumBody,playerItemsBody)+"*"+CodeItem(playerItemNumLegs,playerItemsLegs);
	}

	static string CodeItem(int num, bool[] has) {
		// A skin list of 5 with skin 2 worn and skins 0 and 2 owned gives "2:1:0:1:0:0".
		string s=""+num;
		for (int i=0;i<has.Length;i++) s+=has[i] ? ":1" : ":0";
		return s;
	}

	public void SaveCharParams() {
		// Run first so the saved shopCode and weaponParams match the current shop levels.
		CodeShop();
		if (platformType==MonoGame.platform_PC) {
			// On PC nothing is written to PlayerPrefs; the coroutine does the saving.
			StartCoroutine(SaveCharParamsToServer());
			return;
		}
		PlayerPrefs.SetInt("skinnum",skinNum);
		PlayerPrefs.SetInt("maxhealth",maxHealth);
		PlayerPrefs.SetInt("maxarmor",maxArmor);
		PlayerPrefs.SetInt("maxair",maxAir);
		PlayerPrefs.SetInt("maxantiacid",maxAntiAcid);
		PlayerPrefs.SetInt("maxantilava",maxAntiLava);
		PlayerPrefs.SetInt("reducedamage",reduceDamage);
		PlayerPrefs.SetInt("experience",experience);
		PlayerPrefs.SetInt("level",level);
		PlayerPrefs.SetInt("money",money);
		PlayerPrefs.SetInt("specmoney",specMoney);
		PlayerPrefs.SetInt("exppoints",expPoints);
		PlayerPrefs.SetInt("inetlevelsdone",inetLevelsDone);
		PlayerPrefs.SetInt("singlelevelsdone",singleLevelsDone);
		PlayerPrefs.SetInt("speed",speed);
		PlayerPrefs.SetInt("maxfuel",maxFuel);
		PlayerPrefs.SetInt("prizidnum",prizIDnum);
		PlayerPrefs.SetString("shop",shopCode);
		PlayerPrefs.SetString("rooms",string.Join(":",System.Array.ConvertAll(rooms,r=>r.ToString())));
		PlayerPrefs.SetString("items",CodeItems());
		// Writes the keys to storage now instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	// From a finished level: save, then the menu opens on that page
	public void SaveLevelDoneAndToMainMenu(int mainMenu, int subMenu) {
		// Stored on this object, which outlives the scene load, so the values are still there once
		// MainMenu has loaded.
		numMainMenu=mainMenu;
		numSubMenu=subMenu;
		// Time.timeScale carries across scene loads, so a level left while paused would otherwise
		// start the menu at that scale.
		Time.timeScale=1;
		SaveCharParams();
		Application.LoadLevel("MainMenu");
	}

	// A random deathmatch arena; the round lasts 10 minutes from now
	public int GetBattleRandomMap() {
		timeOfEndRandomBattle=Time.time+600;
		// Random.Range with ints leaves out the upper bound, so the result is -10000 to -10009;
		// the round ends 600 s later on Time.time's clock.
		return -10000-Random.Range(0,10);
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same on any system locale.
	/// </summary>
	static float F(string s) {return float.Parse(s,CultureInfo.InvariantCulture);}
	static int I(string s) {return int.Parse(s,CultureInfo.InvariantCulture);}
	/// <summary>
	/// "101" gives true, false, true; any character other than '1' counts as false.
	/// </summary>
	static bool[] Bits(string s) {bool[] b=new bool[s.Length]; for (int i=0;i<s.Length;i++) b[i]=s[i]=='1'; return b;}

	// Builds a level from the map text (see the contract): panels, triggers, monsters, spawn points, pick-ups
	public void LoadMap(string mapText) {
		// Records are split by ';' and fields by ',', with spaces trimmed. An empty record, such
		// as after a trailing ';', or an unknown first field is skipped. A missing or malformed
		// field throws, stops the load, and leaves the objects already made in the scene.
		string[] recs=mapText.Split(';');
		for (int r=0;r<recs.Length;r++) {
			string[] f=recs[r].Trim().Split(',');
			for (int i=0;i<f.Length;i++) f[i]=f[i].Trim();
			// Layout is P,x1,y1,x2,y2 followed by four ints, handed to SetPanel in that order in
			// one ArrayList.
			if (f[0]=="P") {
				GameObject p=Instantiate(panelGO,Vector3.zero,Quaternion.identity) as GameObject;
				p.tag="Panel";
				ArrayList pars=new ArrayList();
				pars.Add(new Vector2(F(f[1]),F(f[2])));
				pars.Add(new Vector2(F(f[3]),F(f[4])));
				pars.Add(I(f[5])); pars.Add(I(f[6])); pars.Add(I(f[7])); pars.Add(I(f[8]));
				p.GetComponent<PanelScript>().SetPanel(pars);
			} else if (f[0]=="T") {
				// Layout is T,id,x,y,type,conditionBits,auxBits,targetId,teleportX,teleportY; type
				// indexes triggersGO.
				int type=I(f[4]);
				GameObject t=Instantiate(triggersGO[type],new Vector3(F(f[2]),F(f[3]),0),Quaternion.identity) as GameObject;
				t.tag="Trigger";
				TriggerScript ts=t.GetComponent<TriggerScript>();
				ts.id=I(f[1]);
				ts.SetTriggerType(type);
				ts.SetTriggerConditions(Bits(f[5]));
				ts.SetTriggerAuxConditions(Bits(f[6]));
				ts.SetTriggerTargetObjectId(I(f[7]));
				ts.SetTeleportPos(new Vector2(F(f[8]),F(f[9])));
			} else if (f[0]=="M") {
				// Layout is M,id,x,y,type,dir,props; type indexes monstersGO, dir 0 faces yaw 90
				// and any other value faces -90, and ResetToEditor is sent last, after the other
				// values are set.
				int dir=I(f[5]);
				Vector2 pos=new Vector2(F(f[2]),F(f[3]));
				GameObject m=Instantiate(monstersGO[I(f[4])],pos,Quaternion.Euler(0,dir==0 ? 90 : -90,0)) as GameObject;
				m.tag="Monster";
				m.SendMessage("SetInitCoords",pos);
				m.SendMessage("SetInitDir",dir);
				m.SendMessage("SetId",I(f[1]));
				m.SendMessage("SetProps",I(f[6]));
				m.SendMessage("ResetToEditor");
			} else if (f[0]=="R" || f[0]=="D") {
				// R and D take x and y; D is tagged dmRespawn and skips SetPointType, while R
				// takes its type from the fourth field and is tagged Respawn only for type 0.
				GameObject s=Instantiate(respawnGO,new Vector3(F(f[1]),F(f[2]),0),Quaternion.identity) as GameObject;
				if (f[0]=="D") {s.tag="dmRespawn"; continue;}
				s.SendMessage("SetPointType",I(f[3]));
				if (I(f[3])==0) s.tag="Respawn";
			} else if (f[0]=="I") {
				// Layout is I,type,x,y.
				GameObject it=Instantiate(itemGO,new Vector3(F(f[2]),F(f[3]),0),Quaternion.identity) as GameObject;
				it.GetComponent<ItemScript>().itemType=I(f[1]);
			}
		}
	}
}
