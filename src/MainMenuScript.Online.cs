/*
 * Runs the main menu's online side: coroutines that find or create Photon rooms for campaign
 * levels and random battles, the Photon callbacks that follow a join or create, and web requests
 * that fill the maps, clan and stats lists. Room names are '^'-separated, start with MCB and a
 * mode tag, and the search code parses the same layout that the create calls write. The room
 * callbacks branch on MODE: a successful join or create charges energy and loads Battle, while a
 * failed one retries or falls back. Web responses are split on '^', and each entry's fields are
 * split again on ';' or ':'.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public partial class MainMenuScript : MonoBehaviour {

	/// <summary>
	/// Fetches 24 campaign maps (idmap -1000 to -1023) and then 10 guild maps (idmap -10000 to
	/// -10009). Part 5 of each response is saved as k.txt in a new folder whose name carries a
	/// random number from 0 to 99999.
	/// </summary>
	IEnumerator ArhiveCampain(){ //Нужно для архивирования уровней. Сделать архив:
		string dirPath = "mapDir"+(int)(UnityEngine.Random.value*100000);
		Directory.CreateDirectory(dirPath);
		for(int k=0; k<24; k++){
			string requestSig = string.Empty;
			string requestStr = OH.phpServer + "?";
			string str = string.Empty;
			
			str = "id="+OH.playerId;
			requestSig += str;
			requestStr += str;
		
			str = "requestCode=3";
			requestSig += str;
			requestStr += "&"+str;
			
			str = "idmap="+(-1000-k);
			requestSig += str;
			requestStr += "&"+str;
			
			// The signature is the parameters joined without separators, with OH.phpSecret added
			// at the end, passed through OH.GetMD5 and sent as sig. For k = 0 the signed text
			// starts with "id=" + playerId + "requestCode=3idmap=-1000".
			requestSig += OH.phpSecret;
		
			string requestSigMD5 = OH.GetMD5(requestSig);
			requestStr += "&sig="+requestSigMD5;
			
			WWW newWWW = new WWW(@requestStr);
			// Each request finishes before the next one starts, because the coroutine yields on
			// it.
			yield return newWWW;
			
			OH.printLog(newWWW.text);
			
			char[] dc = {'^'};
			string [] strs = newWWW.text.Split(dc);
			
			// Encoding.GetBytes writes no byte-order mark, whatever the constructor flag, so the
			// file holds just the field's UTF-8 bytes.
			Byte[] info = new UTF8Encoding(true).GetBytes(strs[5]);
			System.IO.FileStream file = System.IO.File.Create(dirPath+"/"+k+".txt");
			file.Write(info, 0, info.Length);
			file.Close();
		}
		
		//Гильдии
		for(int k=-10000; k>-10010; k--){
			string requestSig = string.Empty;
			string requestStr = OH.phpServer + "?";
			string str = string.Empty;
			
			str = "id="+OH.playerId;
			requestSig += str;
			requestStr += str;
		
			str = "requestCode=3";
			requestSig += str;
			requestStr += "&"+str;
			
			str = "idmap="+k;
			requestSig += str;
			requestStr += "&"+str;
			
			requestSig += OH.phpSecret;
		
			string requestSigMD5 = OH.GetMD5(requestSig);
			requestStr += "&sig="+requestSigMD5;
			
			WWW newWWW = new WWW(@requestStr);
			yield return newWWW;
			
			OH.printLog(newWWW.text);
			
			char[] dc = {'^'};
			string [] strs = newWWW.text.Split(dc);
			
			Byte[] info = new UTF8Encoding(true).GetBytes(strs[5]);
			// Guild files are named by the negative id, such as -10000.txt.
			System.IO.FileStream file = System.IO.File.Create(dirPath+"/"+k+".txt");
			file.Write(info, 0, info.Length);
			file.Close();
		}
	}
		
	private void StartOnlineCampain(int numMap){
		StartCoroutine("_StartOnlineCampain", numMap);
	}
	
	/// <summary>
	/// Online, the room list is read, then read again after two seconds. Offline, the room is
	/// treated as created at once.
	/// </summary>
	private IEnumerator _StartOnlineCampain(int numMap){
		print("StartOnlineCampain");
		if(!PhotonNetwork.offlineMode){
			tryingToConnect = true;
			RoomInfo[] rooms = PhotonNetwork.GetRoomList();
			yield return new WaitForSeconds(2.0f);
			int firstUnusedDimention = 0;
			rooms = PhotonNetwork.GetRoomList();
			
			print("2 second done");
			
			//Попытемся войти в существущий уровень
			int k = -1;
			int[] numsDimentions = new int[rooms.Length];
			for(k=0; k<rooms.Length; k++){
				char[] dc = {'^'};
				print(rooms[k].name);
				string [] strs = rooms[k].name.Split(dc);
				// Names with fewer than five parts get -1, which never equals a dimension number
				// from 0 up.
				numsDimentions[k] = strs.Length > 4 ? Convert.ToInt32(strs[4]) : -1;
				// Joins the first room named MCB^IC^<map>^Game^<dimension> for this map that has
				// fewer than maxPlayersOnline players.
				if((strs[0] == "MCB") && (strs[1] == "IC") && (strs[2] == string.Empty+numMap) && (strs[3] == "Game") && (rooms[k].playerCount < maxPlayersOnline)){
					icLevelLobbyTryToJoin = numMap;
					PhotonNetwork.JoinRoom(rooms[k].name);
					break;
				}
			}
		
			// k stops short of rooms.Length only after the break, that is, after a join was sent.
			// OnJoinedRoom or OnPhotonJoinRoomFailed carries on from there.
			if(k != rooms.Length){ //Входим в уровень, а отвязвашийся обработает OnJoinedRoom
				yield break;
			}
		
			//Входа не произошло, создадим уровень
			print("All levels full!");
			//Попробуем найти ресурсы - свободных ид (номера измерения в уровне)
			firstUnusedDimention = 0;
			// Picks the lowest dimension from 0 to 999 that no listed room uses: with dimensions
			// 0, 1 and 3 taken, it creates dimension 2.
			while(firstUnusedDimention < 1000){
				for(k=0; k<rooms.Length; k++){
					if(firstUnusedDimention == numsDimentions[k])
						break;
				}
				if((k == rooms.Length) || (rooms.Length == 0)){
					//Пытаемся создать комнату
					print("Creating room number "+firstUnusedDimention);
					icLevelLobbyTryToJoin = numMap;				
					PhotonNetwork.CreateRoom("MCB^IC^"+numMap+"^Game^"+firstUnusedDimention, true, true, maxPlayersOnline);
					yield break;
				}
				firstUnusedDimention++;
			}
		}else{
			icLevelLobbyTryToJoin = numMap;
			OnCreatedRoom();
		}
	}
	
	private void StartOnlineBattleRandom(){
		StartCoroutine("_StartOnlineBattleRandom");
	}
	
	private IEnumerator _StartOnlineBattleRandom(){
		print("StartOnlineBattleRandom");
		tryingToConnect = true;
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		yield return new WaitForSeconds(2.0f);
		int firstUnusedDimention = 0;
		rooms = PhotonNetwork.GetRoomList();
		
		print("2 second done");
		
		//Попытемся войти в существущий уровень
		int k = -1;
		for(k=0; k<rooms.Length; k++){
			char[] dc = {'^'};
			print(rooms[k].name);
			string [] strs = rooms[k].name.Split(dc);
			// Any MCB^BR room with space is joined. Part 3 of its name is the map id, the same
			// place where the create call below writes it.
			if((strs[0] == "MCB") && (strs[1] == "BR") && (rooms[k].playerCount < maxPlayersOnline)){
				OH.onlineMapId = Convert.ToInt32(strs[3]);
				OH.gameType = "BR";
				OH.GetBattleRandomMap();
				PhotonNetwork.JoinRoom(rooms[k].name);
				break;
			}
		}
		
		if(k != rooms.Length){ //Входим в уровень, а отвязвашийся обработает OnJoinedRoom
			yield break;
		}
		
		//Входа не произошло, создадим уровень
		OH.onlineMapId = OH.GetBattleRandomMap();
		OH.gameType = "BR";
		// The name parts are MCB, BR, melee, the map id, the player id, the encoded hero name and
		// a single space.
		PhotonNetwork.CreateRoom("MCB^BR^melee^"+OH.onlineMapId + "^"+OH.playerId + "^" + OH.CodeRussianName(OH.heroName) + "^ ", true, true, maxPlayersOnline);
	}
	
	private void ConnectToOnlineCampainLobby(){ //Вход в комнату с IC, для дальнейшего перехода в определенный уровень
		PhotonNetwork.JoinRoom("MCB^IC^"+icLevelLobbyTryToJoin+"^Lobby");
	}
	
	/// <summary>
	/// MODE 1 reruns the whole campaign search, which may create a new dimension. MODE 10 creates
	/// the clan chat room for up to 255 players.
	/// </summary>
	private void OnPhotonJoinRoomFailed(){
		print("Failed join room!");
		if(MODE == 1){
			StartOnlineCampain(icLevelLobbyTryToJoin);
		}
		if(MODE == 10){
			PhotonNetwork.CreateRoom("MCB^clanchat^"+OH.clanId, true, true, 255);
		}
	}
		
	/// <summary>
	/// This pairs with the join handler: in MODE 10, a failed create falls back to joining the same
	/// clan chat room.
	/// </summary>
	private void OnPhotonCreateRoomFailed(){
		print("Failed create room!");
		if(MODE == 10){
			PhotonNetwork.JoinRoom("MCB^clanchat^"+OH.clanId);
		}
	}
	
	private void ConnectToICGame(){
		StartCoroutine("_ConnectToICGame");
	}
	
	private IEnumerator _ConnectToICGame(){
		PhotonNetwork.LeaveRoom();
		// Waits one frame at a time until the old room is gone, then one more second, so the join
		// is never sent while still in a room.
		while(PhotonNetwork.room != null)
			yield return 0;
		
		yield return new WaitForSeconds(1.0f);
				
		PhotonNetwork.JoinRoom(icDimentionTryToJoin);
	}
	
	private void CreateNewDimention(){
		StartCoroutine("_CreateNewDimention");
	}
		
	private IEnumerator _CreateNewDimention(){
		PhotonNetwork.LeaveRoom();
		while(PhotonNetwork.room != null)
			yield return 0;
		
		yield return new WaitForSeconds(1.0f);
		// Follows the same leave-and-wait order as _ConnectToICGame, but creates the room
		// icDimentionTryToJoin for up to 32 players.
		PhotonNetwork.CreateRoom(icDimentionTryToJoin, true, true, 32);
	}
	
	private void OnCreatedRoom(){
		print("OnCreatedRoom");
		// MODE 1 charges energy unless the player is VIP and records the campaign map. MODE 4
		// charges unless VIP or in a BR game. Other modes do nothing.
		if(MODE == 1){ //Вход с уровнем
			if(!OH.isVIP){
				// Energy regenerates at energyInHour plus clanEnergyBonus per hour, capped at
				// maxEnergy, and then 10 is spent, never going below 0. For example, energy 20, a
				// rate of 6 and 1800 seconds elapsed give 23, then 13.
				int oldEnergy = Mathf.Min(OH.maxEnergy, OH.energy+(int)((OH.energyInHour+OH.clanEnergyBonus)*(Time.time - OH.timeOfLastUseEnergy)/3600));
				OH.energy = (int)Mathf.Max(oldEnergy - 10,0);
				OH.timeOfLastUseEnergy = Time.time;
				OH.UpdateEnergy();
			}
			OH.gameType = "IC";
			OH.campainNumMap = icLevelLobbyTryToJoin;
			StartCoroutine(MoveToGameScene());
		}
		else if (MODE == 4){ //Вход по ссылке
			if(!OH.isVIP && OH.gameType != "BR"){
				int oldEnergy = Mathf.Min(OH.maxEnergy, OH.energy+(int)((OH.energyInHour+OH.clanEnergyBonus)*(Time.time - OH.timeOfLastUseEnergy)/3600));
				OH.energy = (int)Mathf.Max(oldEnergy - 10,0);
				OH.timeOfLastUseEnergy = Time.time;
				OH.UpdateEnergy();
			}
			// Only an OL game with a chosenMap inside the list takes its map id from mapsListId.
			if (OH.gameType == "OL" && chosenMap >= 0 && chosenMap < mapsListId.Length) {
				OH.onlineMapId = mapsListId[chosenMap];
			}
			StartCoroutine(MoveToGameScene());
		}
	}
	
	/// <summary>
	/// Makes the same charges and scene moves as OnCreatedRoom, except that MODE 4 keeps the
	/// current onlineMapId.
	/// </summary>
	private void OnJoinedRoom(){
		print("OnJoinedRoom");
		if(MODE == 1){ //Вход с уровнем
			if(!OH.isVIP){
				int oldEnergy = Mathf.Min(OH.maxEnergy, OH.energy+(int)((OH.energyInHour+OH.clanEnergyBonus)*(Time.time - OH.timeOfLastUseEnergy)/3600));
				OH.energy = (int)Mathf.Max(oldEnergy - 10,0);
				OH.timeOfLastUseEnergy = Time.time;
				OH.UpdateEnergy();
			}
			OH.gameType = "IC";
			OH.campainNumMap = icLevelLobbyTryToJoin;
			StartCoroutine(MoveToGameScene());
		}
		else if (MODE == 4){ //Вход по ссылке
			if(!OH.isVIP && OH.gameType != "BR"){
				int oldEnergy = Mathf.Min(OH.maxEnergy, OH.energy+(int)((OH.energyInHour+OH.clanEnergyBonus)*(Time.time - OH.timeOfLastUseEnergy)/3600));
				OH.energy = (int)Mathf.Max(oldEnergy - 10,0);
				OH.timeOfLastUseEnergy = Time.time;
				OH.UpdateEnergy();
			}
			StartCoroutine(MoveToGameScene());
		}
	}
	
	private IEnumerator MoveToGameScene(){
		CS.Clear();
		if(!PhotonNetwork.offlineMode){
			// Online, waits until Photon reports a room before loading.
			while(PhotonNetwork.room == null)
				yield return 0;
		}
		// Photon stops dispatching incoming messages while Battle loads. The flag stays off until
		// something sets it back to true.
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel("Battle");
	}
	
	private void OnReceivedRoomListUpdate(){
		print("Received roomListUpdate!");
	}
	
	private void OnReceivedRoomList(){
		print("Received roomList!");
	}
	
	private void OnOrderSuccess(){
		// MODE 0 handles promotion akciaNum 0, 1 or 2 with a stat and a VIP call. Other modes
		// credit the pending spec money, send a level-bracket stat followed by "votesnormal",
		// clear the pending state and save; level 5, for example, sends "votesbefore7".
		if(MODE == 0){
			if(akciaNum == 0){
				OH.SendStat("akciavip7");
				OH.StartVIP(7);
			}
			if(akciaNum == 1){
				OH.SendStat("akciaweaponvip1");
				OH.StartVIPWeapon(0);
			}
			if(akciaNum == 2){
				OH.SendStat("akciaweaponvip2");
				OH.StartVIPWeapon(1);
			}
		}
		else{
			OH.specMoney += waitingSpecMoney;
			if(OH.level <= 3){
				OH.SendStat("votesbefore3");
			}else if(OH.level <= 7){
				OH.SendStat("votesbefore7");
			}else{
				OH.SendStat("votesafter7");
			}
			OH.SendStat("votesnormal");
			waitingSpecMoney = 0;
			isWaitingForPayment = false;
			OH.SaveCharParams();
		}
	}
	
	private void UpdateMapsList(int mapsType){
		// Resetting to -1 makes the range check in OnCreatedRoom fail until a map is chosen from
		// the new list.
		chosenMap = -1;
		// 0 - Built-in maps (uses "GetBuildInMaps")
		// 1 - Maps from the local list
		// 2 - Most popular maps
		// 3 - Big maps
		if(mapsType == 0){
			StartCoroutine("GetBuildInMaps");
		}
		else if (mapsType == 1){
			mapsListName = new string[OH.mapsName.Length];
			mapsListPrice = new int[OH.mapsName.Length];
			mapsListId = new int[OH.mapsName.Length];
			for(int k=0; k<mapsListId.Length; k++){
				mapsListName[k] = OH.mapsName[k];
				// Local ids are playerId * 5 + k, so player 7 gets 35, 36 and so on.
				mapsListId[k] =  OH.playerId*5 + k;
				mapsListPrice[k] = OH.mapsPrice[k];
			}
		}
		else if (mapsType == 2){
			StartCoroutine("GetPopularMaps");
		}
		else if (mapsType == 3){
			StartCoroutine("GetBigMaps");
		}
	}
	
	IEnumerator GetPopularMaps(){
		string requestStr = OH.phpServer + "?id=" + OH.playerId + "&requestCode=6";
		
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		
		string Response = newWWW.text;
				
		char[] dc1 = { '^' };
		char[] dc2 = { ';' };
		// The part before the first '^' is skipped, giving strs.Length - 1 entries. Each entry is
		// id;author;name;size, and the size is kept in mapsListPrice and shown in the label.
		string [] strs = Response.Split(dc1);
		
		mapsListName = new string[strs.Length-1];
		mapsListPrice = new int[strs.Length-1];
		mapsListId = new int[strs.Length-1];
		
		for(int k=1; k<strs.Length; k++){
			string [] strs2 = strs[k].Split(dc2);
			mapsListId[k-1] = Convert.ToInt32(strs2[0]);
			mapsListPrice[k-1] = Convert.ToInt32(strs2[3]);
			mapsListName[k-1] = OH.DecodeRussianName(strs2[2]) + " Размер:"+ mapsListPrice[k-1] +" Создал:" + OH.DecodeRussianName(strs2[1]);
		}
		
		OH.printLog("PopularMaps:\n" + Response);		
	}
	
	/// <summary>
	/// Uses the same request and parsing as GetPopularMaps, with requestCode 5, and logs under the
	/// same heading.
	/// </summary>
	IEnumerator GetBigMaps(){
		string requestStr = OH.phpServer + "?id=" + OH.playerId + "&requestCode=5";
		
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		
		string Response = newWWW.text;
				
		char[] dc1 = { '^' };
		char[] dc2 = { ';' };
		string [] strs = Response.Split(dc1);
		
		mapsListName = new string[strs.Length-1];
		mapsListPrice = new int[strs.Length-1];
		mapsListId = new int[strs.Length-1];
		
		for(int k=1; k<strs.Length; k++){
			string [] strs2 = strs[k].Split(dc2);
			mapsListId[k-1] = Convert.ToInt32(strs2[0]);
			mapsListPrice[k-1] = Convert.ToInt32(strs2[3]);
			mapsListName[k-1] = OH.DecodeRussianName(strs2[2]) + " Размер:"+ mapsListPrice[k-1] +" Создал:" + OH.DecodeRussianName(strs2[1]);
		}
		
		OH.printLog("PopularMaps:\n" + Response);		
	}
	
	/// <summary>
	/// Uses requestCode 7. The labels show only the name and size, without the author.
	/// </summary>
	IEnumerator GetBuildInMaps(){
		string requestStr = OH.phpServer + "?id=" + OH.playerId + "&requestCode=7";
		
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		string Response = newWWW.text;
				
		char[] dc1 = { '^' };
		char[] dc2 = { ';' };
		string [] strs = Response.Split(dc1);
		
		mapsListName = new string[strs.Length-1];
		mapsListPrice = new int[strs.Length-1];
		mapsListId = new int[strs.Length-1];
		
		for(int k=1; k<strs.Length; k++){
			string [] strs2 = strs[k].Split(dc2);
			mapsListId[k-1] = Convert.ToInt32(strs2[0]);
			mapsListPrice[k-1] = Convert.ToInt32(strs2[3]);
			mapsListName[k-1] = OH.DecodeRussianName(strs2[2])+"  Размер:"+mapsListPrice[k-1];
		}
		OH.printLog("BuildinMaps:\n" + Response);	
	}
	
	private void UpdateClanList(int orderType, int firstClan){
		//0 - by exp
		if(orderType == 0){
			StartCoroutine("GetExpClans", firstClan);
		}
	}
	
	IEnumerator GetExpClans(int firstClan){
		string requestStr = OH.phpServer + "?id=" + OH.playerId + "&requestCode=14"+ "&firstnum=" + firstClan;
		
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		
		string Response = newWWW.text;
				
		char[] dc1 = { '^' };
		char[] dc2 = { ':' };
		char[] dc3 = { ';' };
		string [] strs = Response.Split(dc1);
		
		clanListId = new int[strs.Length];
		clanListName = new string[strs.Length];
		clanListNumMembers = new int[strs.Length];
		clanListMaxMembers = new int[strs.Length];
		clanListKills = new int[strs.Length];
		clanListExp = new int[strs.Length];
		clanListMoney = new int[strs.Length];
		clanListTex = new Texture[strs.Length];
		
		for(int k=1; k<strs.Length; k++){
			// Each entry is id:name:exp:members:upgrades:kills, where members and upgrades are ';'
			// lists. The member count is the number of items in the members list.
			string [] strs2 = strs[k].Split(dc2);
			clanListId[k-1] = Convert.ToInt32(strs2[0]);
			clanListName[k-1] = OH.DecodeRussianName(strs2[1]);
			clanListExp[k-1] = Convert.ToInt32(strs2[2]);
			
			string [] members = strs2[3].Split(dc3);
			clanListNumMembers[k-1] = members.Length;
		
			string [] upgrades = strs2[4].Split(dc3);
			// Capacity starts at 5, and later thresholds override earlier ones, the last one met
			// winning: upgrade 6 gives 10, 7 gives 25 and 8 gives 50. An empty upgrades field
			// leaves capacity 5 and money 0; otherwise money is the sum of every upgrade value.
			int maxClanMembers = 5;
			clanListMoney[k-1] = 0;
			if(upgrades[0].Length != 0){
				if(Convert.ToInt32(upgrades[6]) >= OH.clanUpgradesPrice[6]){
					maxClanMembers = 10;
				}
				if(Convert.ToInt32(upgrades[7]) >= OH.clanUpgradesPrice[7]){
					maxClanMembers = 25;
				}
				if(Convert.ToInt32(upgrades[8]) >= OH.clanUpgradesPrice[8]){
					maxClanMembers = 50;
				}
				for(int q=0; q<upgrades.Length; q++){
					clanListMoney[k-1] += Convert.ToInt32(upgrades[q]);
				}
			}
			clanListMaxMembers[k-1] = maxClanMembers;
			clanListKills[k-1] = Convert.ToInt32(strs2[5]);
		}
		
		// All texture downloads start before the first yield, so they run together. A failed
		// download falls back to OH.noClanTex.
		WWW[] clanListTexWWW = new WWW[strs.Length];
		for(int k=0; k<strs.Length; k++){
			clanListTexWWW[k] = new WWW("http://games.example/MinecraftBattles/clanTex/"+ clanListId[k]+".png");
		}
		for(int k=0; k<strs.Length; k++){
			yield return clanListTexWWW[k];
			if(clanListTexWWW[k].error == null){
				clanListTex[k] = clanListTexWWW[k].texture;
			}else{
				clanListTex[k] = OH.noClanTex;
			}
		}
		OH.printLog("ExpClans:\n" + Response);	
	}
	
	private void CreateClan(){
		StartCoroutine("_CreateClan");
	}
	
	private IEnumerator _CreateClan(){
		string requestStr = OH.phpServer + "?id=" + OH.playerId + "&requestCode=12"+ "&idclan=-1";
		
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		
		string Response = newWWW.text;
		print(Response);
		
		char[] dc1 = { '^' };
		
		string [] strs = Response.Split(dc1);
		
		// The new clan id is part 2 of the reply and is passed to OH.SendClanId. MODE 10 is set
		// before joining the clan chat, because the failure handlers need it to create or rejoin
		// that room.
		OH.clanId = Convert.ToInt32(strs[2]);
		
		OH.SendClanId();
		
		MODE = 10;
		OH.LoadMyClan();
		PhotonNetwork.JoinRoom("MCB^clanchat^"+OH.clanId);
	}
	
	private void RefreshStats(){
		StartCoroutine("_RefreshStats");
	}
		
	IEnumerator _RefreshStats(){
		string requestStr = OH.phpServer + "?id=" + OH.playerId + "&requestCode=16";
		
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		
		string Response = newWWW.text;
		print(Response);
		
		char[] dc1 = {'^'};
		string[] strs = Response.Split(dc1);
		// The first and last parts are dropped: "x^5^7^" splits into four parts and gives stats
		// {5, 7}.
		stats = new int[strs.Length-2];
		for(int k=0; k<stats.Length; k++){
			stats[k] = Convert.ToInt32(strs[k+1]);
		}
	}
}
