/*
 * Loads the player's profile into the shared ObjectsHolderScript and then opens the next scene. On
 * Android it works offline and reads every value from PlayerPrefs. On PC it connects to Photon,
 * and any outcome of that connect leads to LoadDataFromNetwork. LoadDataFromNetwork gets a query
 * string (built inline in the editor, or sent back by the hosting web page), and GetWebData parses
 * it. It then runs a coroutine that fetches the profile name and a '^'-separated, MD5-checked
 * record from the PHP server. Every path ends by loading either "InitCharacter" or "MainMenu",
 * depending on a first-time flag.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Text.RegularExpressions;

public class LoadParametersScript : MonoBehaviour {
	/// <summary>
	/// Found by its "ObjectsHolder" tag in Start, and again in LoadDataFromNetwork. All loaded
	/// values are written here, so later scenes read them from this object.
	/// </summary>
	ObjectsHolderScript OH;
	void Start () {
		Application.runInBackground=true;
	OH=GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
	// Only PC and Android are handled. On any other platform, no data is loaded and no scene
	// change happens.
	if (OH.platformType==MonoGame.platform_PC) {
		OH.printLog("Connecting to Photon");
		PhotonNetwork.ConnectUsingSettings("1.0");
	} else if (OH.platformType==MonoGame.platform_Android) {
		PhotonNetwork.offlineMode=true;
		LoadDataFromLocal();
	}
	}
	
	void LoadDataFromNetwork() {
	OH=GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
	// The secret is kept only as an MD5 hash. Nothing in this script reads phpSecret again.
	OH.phpSecret=OH.GetMD5("PHP_SECRET_PLACEHOLDER");
	if (Application.isEditor) {
		OH.printLog("Its Editor");
			GetWebData(
					 "api_url="+"http://api.vkontakte.ru/api.php"+
					 "&api_id="+0+
					 "&api_settings="+1411+
					 "&viewer_id="+100001+
					 "&viewer_type="+2+
					 "&sid="+"YOUR_SID"+
					 "&secret="+"YOUR_SECRET"+
					 "&user_id="+"100002"+	// id игрока выбирается произвольный
					 "&group_id="+"0"+
					 "&is_app_user="+"1"+
					 "&auth_key="+"YOUR_AUTH_KEY"+
					 "&language="+"0"+
					 "&parent_language="+"0"+
					 "&api_result="+"{\"response\":[{\"uid\":100001,\"first_name\":\"Иван\",\"last_name\":\"Иванов\"}]}"+
					 "&lc_name="+"4a6b802a"+
					 "&hash="
					 				);
	} else {
		if (Application.isWebPlayer) {
			OH.printLog("Its WebPlayer");
			// Asks the page to call GetWebData on the object named 'LoadParams' with the decoded
			// URL query. substring(1) strips the leading '?'. The reply arrives later as a
			// message, so nothing follows this call here.
			Application.ExternalEval("GetUnity().msg('LoadParams', 'GetWebData', decodeURIComponent(location.search.substring(1,location.search.length)));");
			OH.printLog("Waiting for WebData");
	}
	}
	}
	
	void LoadDataFromLocal() {
		OH.heroName="Player";
		// Random.Range with int bounds excludes the maximum, so ids fall in 10000..1009999.
		OH.playerId=10000+Random.Range(0, 1000000);
		PhotonNetwork.playerName=OH.heroName;
		OH.skinNum=PlayerPrefs.GetInt("skinnum", 0);
		OH.maxHealth=PlayerPrefs.GetInt("maxhealth", 100);
		OH.maxArmor=PlayerPrefs.GetInt("maxarmor", 100);
		OH.maxAir=PlayerPrefs.GetInt("maxair", 100);
		OH.maxAntiAcid=PlayerPrefs.GetInt("maxantiacid", 100);
		OH.maxAntiLava=PlayerPrefs.GetInt("maxantilava", 100);
		OH.reduceDamage=PlayerPrefs.GetInt("reducedamage", 0);
		
		OH.experience=PlayerPrefs.GetInt("experience", 0);
		OH.level=PlayerPrefs.GetInt("level", 0);
		OH.money=PlayerPrefs.GetInt("money", 100);
		OH.specMoney=PlayerPrefs.GetInt("specmoney", 2);
		// Energy and the time-based fields have no local storage, so they start at zero here,
		// unlike the server path.
		OH.energy=0;
		OH.timeOfLastUseEnergy=0;
		OH.maxEnergy=0;
		OH.timeOfLastUseEnergy=0;
		OH.expPoints=PlayerPrefs.GetInt("exppoints", 0);
		
		OH.inetLevelsDone=PlayerPrefs.GetInt("inetlevelsdone", 0);
		OH.singleLevelsDone=PlayerPrefs.GetInt("singlelevelsdone", 0);
		OH.speed=PlayerPrefs.GetInt("speed", 10);
		OH.maxFuel=PlayerPrefs.GetInt("maxfuel", 20);
		
		OH.timeOfEndVIP=0;
		
		OH.DecodeMaps("");
		
		OH.maxMapSizeLevel=0;
		
		char[] delimiterChars = {':'};
		// Colon-separated ints fill OH.shop by position. An empty entry is skipped but still takes
		// up its index, so that slot keeps its earlier value. For example, "3::5" sets shop[0]=3
		// and shop[2]=5.
		string[] shopStrs=(PlayerPrefs.GetString("shop", "")).Split(delimiterChars);
		for (int i=0; i<shopStrs.Length; i++) {
			if (shopStrs[i].Length==0) {continue;}
			OH.shop[i]=System.Convert.ToInt32(shopStrs[i]);
		}
		// CodeShop runs only after OH.shop has been fully filled.
		OH.CodeShop();
		
		string[] roomsStrs=(PlayerPrefs.GetString("rooms", "")).Split(delimiterChars);
		for (int i=0; i<roomsStrs.Length; i++) {
			if (roomsStrs[i].Length==0) {continue;}
			OH.rooms[i]=System.Convert.ToInt32(roomsStrs[i]);
		}
		
		OH.lastBonusTime=0;
		OH.clanId=-1;
		OH.lastClanPayTime=0;
		
		// The ownership arrays are sized from the available skin and item objects, then cleared.
		// The current skin is always marked as owned before the stored list is applied.
		OH.playerItemsSkin=new bool[OH.heroSkins.Length];
		OH.playerItemsHead=new bool[OH.itemsHeadGO.Length];
		OH.playerItemsBody=new bool[OH.itemsBodyGO.Length];
		OH.playerItemsLegs=new bool[OH.itemsLegsGO.Length];
		for (int i=0; i<OH.playerItemsSkin.Length; i++) {OH.playerItemsSkin[i]=false;}
		OH.playerItemsSkin[OH.skinNum]=true;
		for (int i=0; i<OH.playerItemsHead.Length; i++) {OH.playerItemsHead[i]=false;}
		for (int i=0; i<OH.playerItemsBody.Length; i++) {OH.playerItemsBody[i]=false;}
		for (int i=0; i<OH.playerItemsLegs.Length; i++) {OH.playerItemsLegs[i]=false;}
		
		char[] delimiterChars2 = {'*'};
		char[] delimiterChars3 = {':'};
		// '*' splits the data into skin, head, body and legs groups, and groups past the fourth
		// are ignored. Within a group, the first ':' value is the selected item number. Each later
		// value of "1" marks index k-1 as owned. For example, "2:1:0:1" selects 2 and owns items 0
		// and 2.
		string[] itemStrs=(PlayerPrefs.GetString("items", "")).Split(delimiterChars2);
		for (int i=0; i<itemStrs.Length; i++) {
			if (itemStrs[i].Length==0) {continue;}
			string[] itemStrs2=itemStrs[i].Split(delimiterChars3);
			if (i==0) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumSkin=System.Convert.ToInt32(itemStrs2[k]);
				} else {
						if (itemStrs2[k]=="1") {OH.playerItemsSkin[k-1]=true;}
				}
			}
			} else if (i==1) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumHead=System.Convert.ToInt32(itemStrs2[k]);
				} else {
					if (itemStrs2[k]=="1") {OH.playerItemsHead[k-1]=true;}
				}
			}
			} else if (i==2) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumBody=System.Convert.ToInt32(itemStrs2[k]);
				} else {
					if (itemStrs2[k]=="1") {OH.playerItemsBody[k-1]=true;}
				}
			}
			} else if (i==3) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumLegs=System.Convert.ToInt32(itemStrs2[k]);
				} else {
					if (itemStrs2[k]=="1") {OH.playerItemsLegs[k-1]=true;}
				}
			}
			}			
		}
		
		OH.prizIDnum=PlayerPrefs.GetInt("prizidnum", 0);
		
		OH.startGameServerTime=0;
		
		// The first run sets the flag and opens character creation. Later runs go straight to the
		// main menu.
		if (PlayerPrefs.GetInt("firsttime", 0)==0) {
		PlayerPrefs.SetInt("firsttime", 1);
		if (OH.platformType==MonoGame.platform_PC) {
			PhotonNetwork.Disconnect();
			PhotonNetwork.offlineMode=true;
		}
		Application.LoadLevel("InitCharacter");
		} else {
		PhotonNetwork.playerName=OH.heroName;
		Application.LoadLevel("MainMenu");
		}
	}
	
	/// <summary>
	/// Photon callback. Connecting online, failing to connect and disconnecting all end in
	/// LoadDataFromNetwork. The two failure cases switch Photon to offline mode first.
	/// </summary>
	void OnConnectedToPhoton() {
		OH.printLog("Connected To Photon");
		OH.notConnectedToPhoton=false;
		LoadDataFromNetwork();
	}
	void OnFailedToConnectToPhoton() {
		PhotonNetwork.offlineMode=true;
		OH.printLog("Not connected To Photon");
		OH.notConnectedToPhoton=true;
		LoadDataFromNetwork();
	}
	void OnDisconnectedFromPhoton() {
		OH.printLog("Disconnected To Photon");
		PhotonNetwork.offlineMode=true;
		OH.notConnectedToPhoton=true;
		LoadDataFromNetwork();
	}
	
	/// <summary>
	/// Receives "key=value&amp;key=value" pairs, and only four keys are read. The same char array
	/// is reused: it is switched from '&amp;' to '=' once the pairs have been split. viewer_id
	/// becomes OH.playerId, which the later requests use as the id.
	/// </summary>
	void GetWebData(string ans) {
		char[] delimiterChars = {'&'};
		string[] pairs=ans.Split(delimiterChars);
		OH.printLog("Got WebData!");
		for (int i=0; i<pairs.Length; i++) {
			delimiterChars[0]='=';
			string[] keyValue=pairs[i].Split(delimiterChars);
			if (keyValue[0]=="api_url") {OH.api_url=keyValue[1];}
			if (keyValue[0]=="api_id") {OH.api_id=System.Convert.ToInt32(keyValue[1]);}
			if (keyValue[0]=="viewer_id") {OH.playerId=System.Convert.ToInt32(keyValue[1]);}
			if (keyValue[0]=="access_token") {OH.access_token=keyValue[1];}
		}
		OH.printLog("Current player:"+OH.playerId+" Api_id:"+OH.api_id);
		GetUserData();
	}
	
	void GetUserData() {
		// Started by name as a coroutine, and only on PC.
		if (OH.platformType==MonoGame.platform_PC) {StartCoroutine("GetUserDataFromDatabase");}		
	}	
	
	
	IEnumerator GetUserDataFromDatabase() {
		OH.printLog("VK: "+"http://api.vkontakte.ru/method/getProfiles.xml?uids="+OH.playerId+"&fields=first_name,last_name");
		WWW newWWW=new WWW("http://api.vkontakte.ru/method/getProfiles.xml?uids="+OH.playerId+"&fields=first_name,last_name");
		yield return newWWW;
		// Every '<' directly followed by digits becomes "<El" plus those digits; for example, "<5"
		// turns into "<El5". If the request failed, the document stays empty, both tag lists come
		// back empty, and playerName is left unchanged.
		string Response=Regex.Replace(newWWW.text, @"(<)([0-9]+)", "$1El$2" );;
		XmlDocument xmlDoc=new XmlDocument();
		if (newWWW.error==null) {xmlDoc.LoadXml(Response);}
		
		XmlNodeList xmlNodeFirstName=xmlDoc.GetElementsByTagName("first_name");
		XmlNodeList xmlNodeLastName=xmlDoc.GetElementsByTagName("last_name");
		// The name is stored as last name, a space, then first name.
		if (xmlNodeLastName.Count>0 && xmlNodeFirstName.Count>0) OH.playerName=System.Convert.ToString(xmlNodeLastName[0].InnerXml)+" "+System.Convert.ToString(xmlNodeFirstName[0].InnerXml);
		OH.printLog("My name is "+OH.playerName);
		
		string requestStr=OH.phpServer+"?"+"id="+OH.playerId+
						"&requestCode=1&rand="+Random.value;
		OH.printLog(requestStr);
		newWWW=new WWW(requestStr);
		yield return newWWW;
		Response=newWWW.text;
		OH.printLog("Got user data response:\n"+Response);
		
		char[] delimiterChars = {'^'};
		// Layout: [0] is the first-time flag, [2..n-3] are data fields, [n-2] is an MD5 signature
		// and [n-1] is the server time in seconds. The signature covers fields 2..n-3 plus the
		// last one. For "1^x^a^b^H^T", it checks MD5("abT") against H. Fields [0] and [1] are not
		// covered by the signature.
		string[] strs=Response.Split(delimiterChars);
		string testSig="";
		for (int i=2; i<strs.Length-2; i++) {
			testSig+=strs[i];
		}
		testSig+=strs[strs.Length-1];
		// The short-circuit stops strs[Length-2] from being read when there are fewer than two
		// parts. On a mismatch, nothing is assigned and no scene is loaded.
		if (strs.Length<2 || OH.GetMD5(testSig)!=strs[strs.Length-2]) {
			print("chiter?");
		} else {
		OH.heroName=OH.DecodeRussianName(strs[3]);
		PhotonNetwork.playerName=OH.heroName;
		OH.skinNum=System.Convert.ToInt32(strs[4]);
		OH.maxHealth=System.Convert.ToInt32(strs[5]);
		OH.maxArmor=System.Convert.ToInt32(strs[6]);
		OH.maxAir=System.Convert.ToInt32(strs[7]);
		OH.maxAntiAcid=System.Convert.ToInt32(strs[8]);
		OH.maxAntiLava=System.Convert.ToInt32(strs[9]);
		OH.reduceDamage=System.Convert.ToInt32(strs[10]);
		
		OH.experience=System.Convert.ToInt32(strs[11]);
		OH.level=System.Convert.ToInt32(strs[12]);
		OH.money=System.Convert.ToInt32(strs[13]);
		OH.specMoney=System.Convert.ToInt32(strs[14]);
		OH.energy=System.Convert.ToInt32(strs[15]);
		// Server time minus field 16 gives the seconds since energy was last used. Energy then
		// regains energyInHour per hour, capped at maxEnergy and floored at 0; for example, 6 per
		// hour over 1800 s adds 3. Afterwards the field is reset to the local Time.time clock.
		OH.timeOfLastUseEnergy=System.Convert.ToInt32(strs[strs.Length-1])-System.Convert.ToInt32(strs[16]);
		OH.maxEnergy=System.Convert.ToInt32(strs[17]);
		OH.energy=Mathf.Min(OH.maxEnergy, OH.energy+(int)(OH.energyInHour*OH.timeOfLastUseEnergy/60/60));
		if (OH.energy<0) {OH.energy=0;}
		OH.timeOfLastUseEnergy=Time.time;
		
		OH.expPoints=System.Convert.ToInt32(strs[18]);
		OH.inetLevelsDone=System.Convert.ToInt32(strs[19]);
		OH.singleLevelsDone=System.Convert.ToInt32(strs[20]);
		OH.speed=System.Convert.ToInt32(strs[21]);
		OH.maxFuel=System.Convert.ToInt32(strs[22]);

		// Server end time minus server now gives the VIP seconds remaining. This is shifted onto
		// the local Time.time clock, and isVIP is set only while the remainder is positive.
		int timeofendvip=System.Convert.ToInt32(strs[23])-System.Convert.ToInt32(strs[strs.Length-1]);
		OH.timeOfEndVIP=Time.time+timeofendvip;
		if (timeofendvip>0) {OH.isVIP=true; OH.timeEndVIP=(int)Time.time+timeofendvip;}
		OH.DecodeMaps(strs[24]);
		OH.maxMapSizeLevel=System.Convert.ToInt32(strs[25]);
		
		char[] delimiterChars2 = {':'};
		string[] shopStrs=strs[26].Split(delimiterChars2);
		for (int i=0; i<shopStrs.Length; i++) {
			if (shopStrs[i].Length==0) {continue;}
			OH.shop[i]=System.Convert.ToInt32(shopStrs[i]);
		}
		OH.CodeShop();
		
		string[] roomsStrs=strs[27].Split(delimiterChars2);
		for (int i=0; i<roomsStrs.Length; i++) {
			if (roomsStrs[i].Length==0) {continue;}
			OH.rooms[i]=System.Convert.ToInt32(roomsStrs[i]);
		}
		
		// Like lastClanPayTime, this holds the elapsed seconds since the event, not a timestamp.
		OH.lastBonusTime=-System.Convert.ToInt32(strs[28])+System.Convert.ToInt32(strs[strs.Length-1]);
		print("LastBonusTime: "+OH.lastBonusTime);
		OH.clanId=System.Convert.ToInt32(strs[29]);
		OH.lastClanPayTime=-System.Convert.ToInt32(strs[30])+System.Convert.ToInt32(strs[strs.Length-1]);

		OH.playerItemsSkin=new bool[OH.heroSkins.Length];
		OH.playerItemsHead=new bool[OH.itemsHeadGO.Length];
		OH.playerItemsBody=new bool[OH.itemsBodyGO.Length];
		OH.playerItemsLegs=new bool[OH.itemsLegsGO.Length];
		for (int i=0; i<OH.playerItemsSkin.Length; i++) {OH.playerItemsSkin[i]=false;}
		OH.playerItemsSkin[OH.skinNum]=true;
		for (int i=0; i<OH.playerItemsHead.Length; i++) {OH.playerItemsHead[i]=false;}
		for (int i=0; i<OH.playerItemsBody.Length; i++) {OH.playerItemsBody[i]=false;}
		for (int i=0; i<OH.playerItemsLegs.Length; i++) {OH.playerItemsLegs[i]=false;}
		
		char[] delimiterChars3 = {'*'};
		char[] delimiterChars4 = {':'};
		print("Skins: "+strs[31]);
		string[] itemStrs=strs[31].Split(delimiterChars3);
		for (int i=0; i<itemStrs.Length; i++) {
			if (itemStrs[i].Length==0) {continue;}
			string[] itemStrs2=itemStrs[i].Split(delimiterChars4);
			if (i==0) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumSkin=System.Convert.ToInt32(itemStrs2[k]);
				} else {
						if (itemStrs2[k]=="1") {OH.playerItemsSkin[k-1]=true;}
				}
			}
			} else if (i==1) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumHead=System.Convert.ToInt32(itemStrs2[k]);
				} else {
					if (itemStrs2[k]=="1") {OH.playerItemsHead[k-1]=true;}
				}
			}
			} else if (i==2) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumBody=System.Convert.ToInt32(itemStrs2[k]);
				} else {
					if (itemStrs2[k]=="1") {OH.playerItemsBody[k-1]=true;}
				}
			}
			} else if (i==3) {
			for (int k=0; k<itemStrs2.Length; k++) {
				if (itemStrs2[k].Length==0) {continue;}
				if (k==0) {
					OH.playerItemNumLegs=System.Convert.ToInt32(itemStrs2[k]);
				} else {
					if (itemStrs2[k]=="1") {OH.playerItemsLegs[k-1]=true;}
				}
			}
			}			
		}
		
		print("WeaponVIP: "+strs[32]);
		string[] weaponVIPStrs=strs[32].Split(delimiterChars3);
		if (weaponVIPStrs[0].Length!=0) {
			OH.weaponVIPtype=System.Convert.ToInt32(weaponVIPStrs[0]);
			// Field 32 is "type*start". 604800 seconds equals seven days, so the remaining time is
			// that period minus the time since the start. For example, a start 100000 s ago leaves
			// 504800 s.
			int timeofendWvip=604800-(-System.Convert.ToInt32(weaponVIPStrs[1])+System.Convert.ToInt32(strs[strs.Length-1]));
			
			OH.weaponVIPEndTime=Time.time+timeofendWvip;
			
			print(OH.weaponVIPEndTime);
		}
		
		OH.hasAndroidBonus=System.Convert.ToInt32(strs[33]);
		
		// Stores the offset between server time and the local clock, so the server time later
		// equals this value plus Time.time.
		OH.startGameServerTime=System.Convert.ToInt32(strs[strs.Length-1])-(int)Time.time;
		
		// A flag of 1 means a new player: Photon goes offline and character creation opens.
		if (System.Convert.ToInt32(strs[0])==1) {
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode=true;
		Application.LoadLevel("InitCharacter");
		} else {
		PhotonNetwork.playerName=OH.heroName;
		Application.LoadLevel("MainMenu");
		}
		}
	}
	
	void Update () {
	}
	
	void OnGUI() {
		// Covers the whole screen with the logo while this loading scene is active.
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), OH.Logo);
	}
}
