/*
 * Builds signed GET requests to the game server, runs them as coroutines and parses its
 * '^'-separated replies into profile, friends and clan fields shared across the partial class.
 * Every request goes through ServerUrl; Send and ClanSend are fire-and-forget and do nothing off
 * the PC platform or without a clan. A reply starting with "0" is success, and on failure the old
 * data is kept. Clan changes are chained into a full clan reload, and friend and clan lists are
 * published before their avatars finish downloading.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

// The PC build's requests to the game server (phpServer) and VK. Every request is signed as
// ArhiveCampain signs: sig = MD5 of "name=value" of each parameter in order, then phpSecret.
public partial class ObjectsHolderScript : MonoBehaviour {
	
	/// <summary>
	/// The signature gets each parameter raw, while the URL gets the value after the first '='
	/// escaped; for id 5, code 20 and "stat=a b" the signature input is "id=5requestCode=20stat=a
	/// b" plus phpSecret, and only the URL form is escaped. Parameter order therefore changes the
	/// signature.
	/// </summary>
	string ServerUrl(int requestCode, params string[] pars) {
		string requestSig="id="+playerId+"requestCode="+requestCode;
		string requestStr=phpServer+"?id="+playerId+"&requestCode="+requestCode;
		for (int i=0; i<pars.Length; i++) {
			int eq=pars[i].IndexOf('=');
			requestSig+=pars[i];
			requestStr+="&"+pars[i].Substring(0, eq+1)+WWW.EscapeURL(pars[i].Substring(eq+1));
		}
		return requestStr+"&sig="+GetMD5(requestSig+phpSecret);
	}
	
	IEnumerator ServerRequest(string requestStr) {
		WWW newWWW=new WWW(requestStr);
		yield return newWWW;
		// A reply not starting with "0" counts as failure and is only logged; nothing is retried
		// and the calling coroutine continues.
		if (newWWW.error!=null || !newWWW.text.StartsWith("0")) printLog("Server: "+newWWW.error+" "+newWWW.text+" for "+requestStr);
	}
	
	void Send(int requestCode, params string[] pars) {
		if (platformType!=MonoGame.platform_PC) return;
		StartCoroutine(ServerRequest(ServerUrl(requestCode, pars)));
	}
	
	// Profile fields 3..33 as GetUserDataFromDatabase reads them; times go as server seconds.
	// 28, 29 and 30 are set by SendBonus, SendClanId and UpdateLastClanPayTime.
	IEnumerator SaveCharParamsToServer() {
		string weaponVIP="";
		// The VIP weapon is saved only while active; its end time, in Time.time seconds, is moved
		// to server seconds and reduced by 604800, then sent as type*time.
		if (weaponVIPEndTime>Time.time) weaponVIP=weaponVIPtype+"*"+(startGameServerTime+(int)weaponVIPEndTime-604800);
		string[] roomsStrs=new string[rooms.Length];
		for (int i=0; i<rooms.Length; i++) roomsStrs[i]=""+rooms[i];
		// Fields are sent in this order, which is also the order the signature covers; rooms are
		// joined with ':' and f23 is 0 when the player is not VIP.
		yield return StartCoroutine(ServerRequest(ServerUrl(2,
			"f3="+CodeRussianName(heroName), "f4="+skinNum, "f5="+maxHealth, "f6="+maxArmor, "f7="+maxAir, "f8="+maxAntiAcid,
			"f9="+maxAntiLava, "f10="+reduceDamage, "f11="+experience, "f12="+level, "f13="+money, "f14="+specMoney,
			"f15="+energy, "f16="+(startGameServerTime+(int)timeOfLastUseEnergy), "f17="+maxEnergy, "f18="+expPoints,
			"f19="+inetLevelsDone, "f20="+singleLevelsDone, "f21="+speed, "f22="+maxFuel,
			"f23="+(isVIP ? startGameServerTime+(int)timeOfEndVIP : 0), "f24="+MapsHeader(), "f25="+maxMapSizeLevel,
			"f26="+shopCode, "f27="+string.Join(":", roomsStrs), "f31="+CodeItems(), "f32="+weaponVIP,
			"f33="+hasAndroidBonus)));
	}
	
	public void SendStat(string statName) {
		Send(20, "stat="+statName);
	}
	
	// The bonus time is the server's; the bonus itself is in the profile.
	public void SendBonus() {
		Send(8);
		SaveCharParams();
	}
	
	public void SendLevelToVK(int newLevel) {
		Send(9, "level="+newLevel);
	}
	
	public void SendAndroidCode() {
		Send(10);
	}
	
	// The header goes to profile field 24, and each map's name and size to the maps list.
	public void SaveMapsHeader() {
		// Two fixed parameters, then a name and size pair per map: with numMaps 2 the array is
		// maps, n, name0, size0, name1, size1.
		string[] pars=new string[2+2*numMaps];
		pars[0]="maps="+MapsHeader();
		pars[1]="n="+numMaps;
		for (int k=0; k<numMaps; k++) {
			pars[2+2*k]="name"+k+"="+CodeRussianName(mapsName[k]);
			pars[3+2*k]="size"+k+"="+mapsPrice[k];
		}
		Send(4, pars);
	}
	
	public void FillFriendsRating() {
		if (platformType==MonoGame.platform_PC) StartCoroutine(_FillFriendsRating());
	}
	
	// VK gives the friends who play; the game server their levels ("0^id:level^...").
	IEnumerator _FillFriendsRating() {
		WWW vkWWW=new WWW("http://api.vkontakte.ru/method/friends.getAppUsers.xml?uid="+playerId+"&access_token="+access_token);
		yield return vkWWW;
		if (vkWWW.error!=null) {printLog("VK friends: "+vkWWW.error); yield break;}
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.LoadXml(vkWWW.text);
		XmlNodeList uids=xmlDoc.GetElementsByTagName("uid");
		string uidsStr="";
		for (int i=0; i<uids.Count; i++) uidsStr+=(i>0 ? "," : "")+uids[i].InnerText;
		WWW newWWW=new WWW(ServerUrl(11, "uids="+uidsStr));
		yield return newWWW;
		string[] strs=newWWW.text.Split('^');
		// On any reply but success the previous friends lists are left as they were.
		if (strs[0]!="0") yield break;
		int[] ids=new int[strs.Length-1];
		int[] levels=new int[strs.Length-1];
		for (int k=1; k<strs.Length; k++) {
			string[] strs2=strs[k].Split(':');
			ids[k-1]=System.Convert.ToInt32(strs2[0]);
			levels[k-1]=System.Convert.ToInt32(strs2[1]);
		}
		// All four lists are replaced before avatars load, and texs is the array LoadAvatars
		// fills, so avatars appear one by one and stay null where a download fails.
		Texture[] texs=new Texture[ids.Length];
		friendsListLevel=levels;
		friendsListRating=RatingByLevel(levels);
		friendsListTex=texs;
		friendsList=ids;
		yield return StartCoroutine(LoadAvatars(ids, texs));
	}
	
	// Indices ordered by level, highest first.
	int[] RatingByLevel(int[] levels) {
		int[] rating=new int[levels.Length];
		for (int i=0; i<rating.Length; i++) rating[i]=i;
		// Sorts indices rather than levels so the level arrays stay aligned with ids; ties keep
		// the lower index first. Levels {3, 7, 3} give {1, 0, 2}.
		System.Array.Sort(rating, (a, b) => levels[b]!=levels[a] ? levels[b]-levels[a] : a-b);
		return rating;
	}
	
	IEnumerator LoadAvatars(int[] ids, Texture[] texs) {
		for (int k=0; k<ids.Length; k++) {
			WWW texWWW=new WWW("http://api.vkontakte.ru/images/"+ids[k]+".jpg");
			yield return texWWW;
			texs[k]=texWWW.error==null ? texWWW.texture : null;
		}
	}
	
	public void LoadMyClan() {
		if (platformType==MonoGame.platform_PC && clanId>0) StartCoroutine(_LoadMyClan());
	}
	
	// "0^id^name^exp^kills^head^id:level;..^upgrades;..^messages"
	IEnumerator _LoadMyClan() {
		WWW newWWW=new WWW(ServerUrl(13, "idclan="+clanId));
		yield return newWWW;
		string[] strs=newWWW.text.Split('^');
		// Fewer than nine parts counts as failure, and the current clan data is kept.
		if (strs[0]!="0" || strs.Length<9) {printLog("Clan: "+newWWW.text); yield break;}
		clanName=DecodeRussianName(strs[2]);
		clanExp=System.Convert.ToInt32(strs[3]);
		clanKills=System.Convert.ToInt32(strs[4]);
		clanHeaderId=System.Convert.ToInt32(strs[5]);
		clanLevel=0;
		while (clanExp>=Mathf.FloorToInt((Mathf.Pow(1.25f, clanLevel+1)-1f)*5000/0.25f)) clanLevel++;
		
		string[] members=strs[6].Split(';');
		int[] ids=new int[members.Length];
		int[] levels=new int[members.Length];
		for (int k=0; k<members.Length; k++) {
			string[] strs2=members[k].Split(':');
			ids[k]=System.Convert.ToInt32(strs2[0]);
			levels[k]=System.Convert.ToInt32(strs2[1]);
		}
		
		string[] upgrades=strs[7].Split(';');
		// The array is sized by the price table, so extra server values are ignored and missing
		// ones stay 0.
		clanUpgrades=new int[clanUpgradesPrice.Length];
		for (int k=0; k<upgrades.Length && k<clanUpgrades.Length; k++) clanUpgrades[k]=System.Convert.ToInt32(upgrades[k]);
		clanMaxMembers=5;
		// Later checks override earlier ones, so the highest of upgrades 6, 7 and 8 that has
		// reached its price sets the limit.
		if (clanUpgrades[6]>=clanUpgradesPrice[6]) clanMaxMembers=10;
		if (clanUpgrades[7]>=clanUpgradesPrice[7]) clanMaxMembers=25;
		if (clanUpgrades[8]>=clanUpgradesPrice[8]) clanMaxMembers=50;
		clanHealthBonus=UpgradeBonus(0)+UpgradeBonus(4);
		clanArmorBonus=UpgradeBonus(1)+UpgradeBonus(5);
		clanSpeedBonus=UpgradeBonus(2);
		clanEnergyBonus=UpgradeBonus(3);
		
		DecodeClanMessages(strs[8]);
		
		Texture[] texs=new Texture[ids.Length];
		clanMembersLevel=levels;
		clanMembersRating=RatingByLevel(levels);
		clanMembersTex=texs;
		clanMembersId=ids;
		
		// The clan image falls back to noClanTex when its download fails; member avatars load only
		// after it.
		WWW clanTexWWW=new WWW("http://games.example/MinecraftBattles/clanTex/"+clanId+".png");
		yield return clanTexWWW;
		clanTexMini=clanTexWWW.error==null ? clanTexWWW.texture : noClanTex;
		yield return StartCoroutine(LoadAvatars(ids, texs));
	}
	
	int UpgradeBonus(int numUpgrade) {
		// An upgrade gives its bonus only once its stored value has reached its price, otherwise
		// 0.
		return clanUpgrades[numUpgrade]>=clanUpgradesPrice[numUpgrade] ? clanUpgradesBonus[numUpgrade] : 0;
	}
	
	// "1:coded text" is a chat line (shown decoded); "0:id:coded name:level" a request to join (kept whole).
	void DecodeClanMessages(string str) {
		string[] msgs=str.Split(';');
		clanMessages=new string[msgs.Length];
		clanMessagesType=new int[msgs.Length];
		for (int k=0; k<msgs.Length; k++) {
			string[] strs2=msgs[k].Split(':');
			// Only "0" marks a join request; any other first field is type 1, but only "1" is
			// decoded, so an empty message string gives one type-1 entry holding an empty string.
			clanMessagesType[k]=strs2[0]=="0" ? 0 : 1;
			if (strs2[0]=="1") clanMessages[k]=DecodeRussianName(strs2[1]);
			else clanMessages[k]=msgs[k];
		}
	}
	
	public void UpdateClanChat() {
		if (platformType==MonoGame.platform_PC && clanId>0) StartCoroutine(ClanChatRequest(ServerUrl(15, "idclan="+clanId)));
	}
	
	public void SendClanChatMessage(string msg) {
		if (platformType==MonoGame.platform_PC && clanId>0) StartCoroutine(ClanChatRequest(ServerUrl(17, "idclan="+clanId, "msg="+CodeRussianName(msg))));
	}
	
	IEnumerator ClanChatRequest(string requestStr) {
		WWW newWWW=new WWW(requestStr);
		yield return newWWW;
		string[] strs=newWWW.text.Split('^');
		// The message list is replaced only on a success reply that has a body.
		if (strs[0]=="0" && strs.Length>1) DecodeClanMessages(strs[1]);
	}
	
	// Each clan request below changes the clan on the server, then the clan is read again.
	IEnumerator ClanRequest(string requestStr) {
		// The reload waits for the change to finish and runs even when the change failed, since
		// ServerRequest only logs.
		yield return StartCoroutine(ServerRequest(requestStr));
		yield return StartCoroutine(_LoadMyClan());
	}
	
	void ClanSend(int requestCode, params string[] pars) {
		if (platformType!=MonoGame.platform_PC || clanId<=0) return;
		string[] all=new string[pars.Length+1];
		// idclan goes first, so it is also first in the signature.
		all[0]="idclan="+clanId;
		pars.CopyTo(all, 1);
		StartCoroutine(ClanRequest(ServerUrl(requestCode, all)));
	}
	
	// coins + 100 * upgrade number
	public void BuyClanUpgrade(int upgradeCode) {
		ClanSend(18, "upgrade="+upgradeCode);
	}
	
	public void UpdateLastClanPayTime() {
		lastClanPayTime=0;
		Send(19);
	}
	
	public void SetClanName() {
		ClanSend(21, "name="+CodeRussianName(clanName));
	}
	
	public void AcceptPlayerInClan(int id) {
		ClanSend(22, "player="+id);
	}
	
	public void DeclinePlayerInClan(int id) {
		ClanSend(23, "player="+id);
	}
	
	public void SendClanEnterRequest(int idclan) {
		Send(24, "idclan="+idclan);
		// The notice is shown at once, whatever the reply, and even off the PC platform, where
		// Send sends nothing.
		MessagesPrint(Lang("Заявка отправлена", "Request sent"));
	}
	
	public void SendClanId() {
		Send(25, "idclan="+clanId);
	}
	
	// {experience, kills} of a finished level
	public void SendClanExp(ArrayList clanExpComponents) {
		Send(26, "idclan="+clanId, "exp="+clanExpComponents[0], "kills="+clanExpComponents[1]);
	}
}
