/*
 * Drives the main menu scene. Start reads shared player state from the tagged ObjectsHolderScript
 * (OH), picks the first menu page, spawns the hero model in its saved skin parts, and on PC loads
 * friend and clan data. PlayMenuScene starts the menu film after half a second, and Update quits
 * on Escape. The two Get coroutines fetch a profile over HTTP and check its MD5 signature through
 * OH. If the check passes, they fill the shared friendInfo fields; both write the same fields, so
 * whichever finishes last decides what they hold.
 */
using System.Collections;

public partial class MainMenuScript : UnityEngine.MonoBehaviour
{
	private int menuType = -1;
	private ObjectsHolderScript OH;
	private int icLevelLobbyTryToJoin = -1;
	private string icDimentionTryToJoin = string.Empty;
	/// <summary>
	/// Current menu page. Start copies it from OH.numMainMenu, and on PC may override it with 9.
	/// </summary>
	private int MODE;
	private string chatText = string.Empty;
	private UnityEngine.Vector2 svDimentions = UnityEngine.Vector2.zero;
	private int maxPlayersOnline = 8;
	private float menuLerpTime;
	private ChatScript CS;
	public UnityEngine.Vector3[] modePosition;
	public UnityEngine.Vector3[] modeRotation;
	public UnityEngine.Transform thisCamera;
	private int oldMODE;
	private UnityEngine.GameObject myHero;
	private bool isWaitingForPayment;
	private int waitingSpecMoney;
	private int joinCreateGame;
	private string[] joinCreateGameStr = new string[]
	{
		"РџСЂРёСЃРѕРµРґРёРЅРёС‚СЊСЃСЏ",
		"РЎРѕР·РґР°С‚СЊ РёРіСЂСѓ"
	};
	
	private int[] clanListId;
	private string[] clanListName;
	private int[] clanListNumMembers;
	private int[] clanListMaxMembers;
	private int[] clanListKills;
	private int[] clanListExp;
	private int[] clanListMoney;
	private UnityEngine.Texture[] clanListTex;
	private int choseTypeMaps = -1;
	private int chosenMap = -1;
	private string[] choseTypeMapsStr = new string[]
	{
		"Р’СЃС‚СЂРѕРµРЅРЅС‹Рµ\nРєР°СЂС‚С‹"
	};
	
	private string newMapName = "Р‘РµР· РЅР°Р·РІР°РЅРёСЏ";
	private int numSelectedRoom = -1;
	private int numBonusCardSelected = -1;
	private int numBonus = -1;
	private int[] stats;
	private string[] statsName = new string[]
	{
		"РќР°С‡Р°Р»Рѕ 1 СѓСЂРѕРІРµРЅСЊ",
		"РџСЂРѕС€Р»Рѕ 1 СѓСЂРѕРІРµРЅСЊ",
		"РќР°С‡Р°Р»Рѕ 2 СѓСЂРѕРІРµРЅСЊ",
		"РџСЂРѕС€Р»Рѕ 2 СѓСЂРѕРІРµРЅСЊ",
		"РќР°С‡Р°Р»Рѕ 3 СѓСЂРѕРІРµРЅСЊ",
		"РџСЂРѕС€Р»Рѕ 3 СѓСЂРѕРІРµРЅСЊ",
		"РќР°С‡Р°Р»Рѕ 4 СѓСЂРѕРІРµРЅСЊ",
		"РџСЂРѕС€Р»Рѕ 4 СѓСЂРѕРІРµРЅСЊ",
		"РќР°С‡Р°Р»Рѕ 5 СѓСЂРѕРІРµРЅСЊ",
		"РџСЂРѕС€Р»Рѕ 5 СѓСЂРѕРІРµРЅСЊ",
		"РќР°С‡Р°Р»Рѕ 6 СѓСЂРѕРІРµРЅСЊ",
		"РџСЂРѕС€Р»Рѕ 6 СѓСЂРѕРІРµРЅСЊ:",
		"РќР°С‡Р°Р»Рѕ 7 СѓСЂРѕРІРµРЅСЊ",
		"РџСЂРѕС€Р»Рѕ 7 СѓСЂРѕРІРµРЅСЊ",
		"РќР°С‡Р°Р»Рѕ 8 СѓСЂРѕРІРµРЅСЊ",
		"Р—Р°РєРѕРЅС‡РёР»Рѕ 8 СѓСЂРѕРІРµРЅСЊ",
		"РљСѓРїРёР»Рѕ 10 СЌРЅРµСЂРіРёРё",
		"РљСѓРїРёР»Рѕ РїРѕР»РЅСѓСЋ СЌРЅРµСЂРіРёСЋ",
		"Р—Р°РїСѓСЃС‚РёР»Рѕ Р±С‹СЃС‚СЂСѓСЋ РёРіСЂСѓ",
		"РљСѓРїРёР»Рѕ Р’Р\u0098Рџ РЅР° 1 РґРµРЅСЊ",
		"РљСѓРїРёР»Рѕ Р’Р\u0098Рџ РЅР° 7 РґРЅРµР№",
		"РљСѓРїРёР»Рѕ Р’Р\u0098Рџ РЅР° 30 РґРЅРµР№",
		"РќР°С‡Р°Р»Рѕ С‚СЂРµРЅРёСЂРѕРІРєСѓ",
		"Р—Р°РєРѕРЅС‡РёР»Рѕ С‚СЂРµРЅРёСЂРѕРІРєСѓ",
		"РќР°С‡Р°Р»Рѕ РєР°РјРїР°РЅРёСЋ",
		"РќР°С‡Р°Р»Рѕ РґРµСЃРјР°С‚С‡",
		"РЎРѕР·РґР°Р»Рѕ РґРµСЃРјР°С‚С‡",
		"Р“РѕР»РѕСЃР° РґРѕ 3 СѓСЂ",
		"Р“РѕР»РѕСЃР° РґРѕ 7 СѓСЂ",
		"Р“РѕР»РѕСЃР° РїРѕСЃР»Рµ 7 СѓСЂ",
		"Р\u00ADРєСЃРїСЂРµСЃ РїРѕРєСѓРїРѕРє",
		"РџРѕРєСѓРїРєР° РјРѕРЅРµС‚",
		"РђРєС†. Р’Р\u0098Рџ 7",
		"РђРєС†РёСЏ РћСЂСѓР¶Р’Р\u0098Рџ1",
		"РђРєС†РёСЏ РћСЂСѓР¶Р’Р\u0098Рџ2",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};
	
	private string[] charPagePanel = new string[]
	{
		"Р“РµСЂРѕР№",
		"Р\u00ADРЅРµСЂРіРёСЏ",
		"РћСЂСѓР¶РёРµ",
		"РљСѓРїРёС‚СЊ"
	};
	
	private string[] charPagePanelEng = new string[]
	{
		"My hero",
		"Energy",
		"Weapons",
		"Buy"
	};
	
	private int charPagePanelType;
	private bool tryingToConnect;
	private float sliderSpecToMoney;
	private string[] mapsListName;
	private int[] mapsListId;
	private int[] mapsListPrice;
	private int shopPageNum;
	private bool fewEnergyDialog;
	private int fewEnergyNumLevel;
	private bool friendInfo;
	private int friendInfoId;
	private UnityEngine.Texture friendInfoTex;
	private string friendInfoName;
	private int friendInfoLevel;
	private int friendInfoMaxHealth;
	private int friendInfoMaxArmor;
	private int friendInfoSpeed;
	private int friendInfoReduceDamage;
	private int shopSelected;
	private int clanPage;
	private int friendListDelta;
	private int selectedSkin;
	private int selectedHead;
	private int selectedBody;
	private int selectedLegs;
	private int akciaNum;
	private int minAkciaNum;
	private int firstClanNum;
	private int clanListOrder;
	private int showClanNum;
	private bool isShowClan;
	/// <summary>
	/// Has eight entries, like stepPars, so an index valid in one is valid in the other.
	/// </summary>
	private int[] initPars = new int[]
	{
		100,
		100,
		10,
		0,
		100,
		100,
		100,
		30
	};
	
	private int[] stepPars = new int[]
	{
		10,
		10,
		1,
		2,
		10,
		10,
		10,
		2
	};
	
	private string[] clanMenu = new string[]
	{
		"Р§Р°С‚",
		"Р”РѕСЃС‚РёР¶РµРЅРёСЏ",
		"РЎС‚Р°С‚РёСЃС‚РёРєР°",
		"РќР°СЃС‚СЂРѕР№РєР°"
	};
	
	private int chosenClanUpgrade = -1;
	private float lastUpdateClanChat;
	/// <summary>
	/// Start draws akciaNum with the integer Random.Range, which excludes its upper bound, so the
	/// +1 makes this value reachable: with 0 and 2 the result is 0, 1 or 2.
	/// </summary>
	private int maxAkciaNum = 2;
	private string prizIdStr = string.Empty;
	private string prizIdStrCode = string.Empty;
	private void Start()
	{
		// The coroutine runs up to its first yield and then waits 0.5 s, so the lookups below
		// finish before the film is requested.
		base.StartCoroutine("PlayMenuScene");
		this.OH = UnityEngine.GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		this.MODE = this.OH.numMainMenu;
		// The sub-page is taken from OH only when the menu opens on page 5, otherwise
		// charPagePanelType keeps its default of 0.
		if (this.MODE == 5)
		{
			this.charPagePanelType = this.OH.numSubMenu;
		}
		this.CS = UnityEngine.GameObject.FindGameObjectWithTag("Chat").GetComponent<ChatScript>();
		// Sets the lerp start 0.9 s in the past, so any interpolation measured from it begins
		// already advanced.
		this.menuLerpTime = UnityEngine.Time.time - 0.9f;
		this.myHero = UnityEngine.Object.Instantiate(this.OH.myHero, new UnityEngine.Vector3(20.4f, -5.44f, 14.4f), UnityEngine.Quaternion.Euler(0f, 254.7f, 0f)) as UnityEngine.GameObject;
		// Skin parts are joined with '^' in the order skin, head, body, legs, so values 3, 0, 2, 1
		// are sent as "3^0^2^1".
		this.myHero.SendMessage("ChangeSkinPlayer", string.Concat(new object[]
		{
			this.OH.playerItemNumSkin,
			"^",
			this.OH.playerItemNumHead,
			"^",
			this.OH.playerItemNumBody,
			"^",
			this.OH.playerItemNumLegs
		}));
		// The selection starts equal to the saved items, so a selection that hasn't changed
		// matches OH.
		this.selectedSkin = this.OH.playerItemNumSkin;
		this.selectedHead = this.OH.playerItemNumHead;
		this.selectedBody = this.OH.playerItemNumBody;
		this.selectedLegs = this.OH.playerItemNumLegs;
		// Empty arrays rather than null, so code reading Length before a maps list arrives sees 0.
		this.mapsListName = new string[0];
		this.mapsListPrice = new int[0];
		this.mapsListId = new int[0];
		// Friends, clan, bonus and promotion setup happen only on the PC platform.
		if (this.OH.platformType == MonoGame.platform_PC)
		{
			this.OH.FillFriendsRating();
			if (this.OH.clanId > 0)
			{
				this.OH.LoadMyClan();
			}
			// Runs after MODE was read from OH, so page 9 replaces any page set there, including
			// 5, while charPagePanelType keeps the value copied earlier.
			if (this.OH.lastBonusTime > 14400)
			{
				this.MODE = 9;
			}
			if (this.OH.lastClanPayTime > 604800)
			{
				this.clanPage = 4;
			}
			// akciaNum is drawn once per menu load.
			this.akciaNum = UnityEngine.Random.Range(this.minAkciaNum, this.maxAkciaNum + 1);
		}
	}
	
	private IEnumerator PlayMenuScene()
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
		UnityEngine.GameObject.FindGameObjectWithTag("FilmManager").GetComponent<FilmsManager>().PlayScene("MenuScene");
	}
	
	private void Update()
	{
		// Escape is checked every frame and quits the application at once, on every page.
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
		{
			UnityEngine.Application.Quit();
		}
	}
	
	private IEnumerator GetFriendInfo(int numFriend)
	{
		// numFriend must be a valid index into both friendsList and friendsListTex, which are read
		// in parallel.
		this.friendInfoId = this.OH.friendsList[numFriend];
		this.friendInfoTex = this.OH.friendsListTex[numFriend];
		// A random value is appended so repeated requests for the same id still produce distinct
		// URLs.
		string requestStr = string.Concat(new object[]
		{
			this.OH.phpServer,
			"?id=",
			this.friendInfoId,
			"&requestCode=1&rand=",
			UnityEngine.Random.value
		});
		this.OH.printLog(requestStr);
		UnityEngine.WWW newWWW = new UnityEngine.WWW(requestStr);
		// Suspends the coroutine until the download completes; the fields set above are already
		// updated while it waits.
		yield return newWWW;
		string Response = newWWW.text;
		this.OH.printLog("Got user data response:\n" + Response);
		char[] delimiterChars = new char[]
		{
			'^'
		};
		string[] strs = Response.Split(delimiterChars);
		string testSig = string.Empty;
		// For a response of 25 '^'-separated fields, fields 2 through 22 are joined with field 24,
		// and the MD5 of that text must equal field 23.
		for (int k = 2; k < strs.Length - 2; k++)
		{
			testSig += strs[k];
		}
		testSig += strs[strs.Length - 1];
		// On mismatch only a message is printed, and the name and stats keep the values from the
		// previous lookup.
		if (strs.Length < 2 || this.OH.GetMD5(testSig) != strs[strs.Length - 2])
		{
			UnityEngine.MonoBehaviour.print("chiter?");
		}
		else
		{
			// Reads fixed positions, so a signed response needs at least 22 fields; a non-numeric
			// value makes Convert.ToInt32 throw and ends the coroutine part way through the
			// assignments.
			this.friendInfoName = this.OH.DecodeRussianName(strs[3]);
			this.friendInfoMaxHealth = System.Convert.ToInt32(strs[5]);
			this.friendInfoMaxArmor = System.Convert.ToInt32(strs[6]);
			this.friendInfoReduceDamage = System.Convert.ToInt32(strs[10]);
			this.friendInfoLevel = System.Convert.ToInt32(strs[12]);
			this.friendInfoSpeed = System.Convert.ToInt32(strs[21]);
		}
	}
	
	private IEnumerator GetClanMemberInfo(int numFriend)
	{
		// Same request, signature check and field layout as GetFriendInfo, but the id and texture
		// come from the clan member arrays, which must both accept numFriend.
		this.friendInfoId = this.OH.clanMembersId[numFriend];
		this.friendInfoTex = this.OH.clanMembersTex[numFriend];
		string requestStr = string.Concat(new object[]
		{
			this.OH.phpServer,
			"?id=",
			this.friendInfoId,
			"&requestCode=1&rand=",
			UnityEngine.Random.value
		});
		this.OH.printLog(requestStr);
		UnityEngine.WWW newWWW = new UnityEngine.WWW(requestStr);
		yield return newWWW;
		string Response = newWWW.text;
		this.OH.printLog("Got user data response:\n" + Response);
		char[] delimiterChars = new char[]
		{
			'^'
		};
		string[] strs = Response.Split(delimiterChars);
		string testSig = string.Empty;
		for (int k = 2; k < strs.Length - 2; k++)
		{
			testSig += strs[k];
		}
		testSig += strs[strs.Length - 1];
		if (strs.Length < 2 || this.OH.GetMD5(testSig) != strs[strs.Length - 2])
		{
			UnityEngine.MonoBehaviour.print("chiter?");
		}
		else
		{
			this.friendInfoName = this.OH.DecodeRussianName(strs[3]);
			this.friendInfoMaxHealth = System.Convert.ToInt32(strs[5]);
			this.friendInfoMaxArmor = System.Convert.ToInt32(strs[6]);
			this.friendInfoReduceDamage = System.Convert.ToInt32(strs[10]);
			this.friendInfoLevel = System.Convert.ToInt32(strs[12]);
			this.friendInfoSpeed = System.Convert.ToInt32(strs[21]);
		}
	}
}
