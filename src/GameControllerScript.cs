/*
 * Runs one level session. Start picks how to load the map from OH.gameType, either straight from
 * OH.MH's map lists or through a coroutine that fetches it from OH.phpServer. StartGame then
 * spawns the networked player, wakes the monsters and the background, and only after that is
 * Photon's message queue turned back on. During play OnGUI draws the HUD, and Update ends the
 * round when OH.timeOfEndRandomBattle passes. EndGame turns the player's points into experience
 * and money on OH, checks for a level-up and picks a shop suggestion, after which OnGUI runs a
 * small page state machine driven by endGameShow.
 */
using UnityEngine;
using System.Collections;

public class GameControllerScript : Photon.MonoBehaviour {
	
	private MonsterScript[] monsters; // монстры
	private TriggerScript[] triggers;
	private ItemScript[] items;
	private ObjectsHolderScript OH;
	private Camera mainCamera;
	
	private int killPoints;	// очки за убийства
	private float timeBonus;	// бонус времени
	private bool endGame;	// конец уровня
	private int deadNum;	// количество смертей главного персонажа
	/// <summary>
	/// Amounts earned in the last EndGame call only; the running totals live in OH.experience and
	/// OH.money.
	/// </summary>
	private int experience; //получено опыта
	private int bonusMoney; //получено денег
	private int bonusSpecMoney; //получено звезд
	private int bonusExpPoints; // получено очков опыта
	public GameObject salut; // салют
	public GameObject salutSound;
	public GameObject applauseSound;
	
	/// <summary>
	/// -1 means no suggestion; otherwise an index shared by OH.shop, OH.shopPrice and the
	/// OH.weaponsTex1/weaponsName1/weaponsDesc1 arrays.
	/// </summary>
	private int itemBuyAdvice = -1; // совет о покупки предмета
	/// <summary>
	/// End-screen page: 0 results, 1 level-up, 2 first bonus-level completion, -1 final menu; read
	/// only while endGame is true.
	/// </summary>
	private int endGameShow=0; //показывать конец уровня
	public int numMonsters; // число монстров
	private PlayerScript ps;
	/// <summary>
	/// Time.time when EndGame ran, used to pace the letter-by-letter reveal of bonusStr.
	/// </summary>
	private float timeEndGame;
	private string newLevelStr;
	private string endGameMessage;
	/// <summary>
	/// 0 level done, 1 exit button, 2 out of energy, 3 round timer ran out; chooses the end message
	/// and which buttons appear.
	/// </summary>
	private int exitType;
	private bool isBonusDoneFirstTime;
	private string bonusStr = string.Empty;
	/// <summary>
	/// Player position saved just before the player object is destroyed, used as the centre for
	/// fireworks.
	/// </summary>
	private Vector3 endGamePos;
	/// <summary>
	/// Snapshot taken by UpdateRating when Tab is pressed; it is not refreshed while Tab is held.
	/// </summary>
	private PlayerScript[] ratingPS;
	private bool showRating;
	
	void Start(){
		// Requires objects tagged ObjectsHolder and MainCamera to exist when the scene starts.
		OH=GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		
		if(OH.gameType=="IC"){
			// Begin statistics are sent only for campaign maps 0 to 7; EndGame uses the same limit
			// for the matching end statistic.
			if(OH.campainNumMap<8) OH.SendStat("begin"+OH.campainNumMap);
			StartCoroutine("LoadCampainGame", OH.campainNumMap);
		}
		else if(OH.gameType=="SC"){
			OH.LoadMap(OH.MH.campainMaps[OH.campainNumMap]);
			StartGame();
			// The message queue is turned on only after the map and player exist, so network
			// messages are processed against a loaded level.
			PhotonNetwork.isMessageQueueRunning=true;
				
		}
		else if(OH.gameType=="BG"){
			OH.LoadMap(OH.MH.bonusMaps[OH.bonusNumMap]);
			// Counted right after loading, so numMonsters is the bonus level's kill target that
			// EndGame checks before accepting a level-done exit.
			GameObject[] ms = GameObject.FindGameObjectsWithTag("Monster");
			numMonsters = ms.Length;
			StartGame();
			PhotonNetwork.isMessageQueueRunning=true;
		}
		else if(OH.gameType=="OL"){
			StartCoroutine("LoadOnlineGame", OH.onlineMapId);	
		}
		else if(OH.gameType=="BR"){
			StartCoroutine("LoadOnlineGame", OH.onlineMapId);	
		}
	}
	
	IEnumerator LoadOnlineGame(int idmap){
		// Appending Random.value makes every request URL differ even for the same map.
		string requestStr = OH.phpServer+"?id="+OH.playerId+"&requestCode=3&idmap="+idmap+"&rand="+UnityEngine.Random.value;
		OH.printLog(requestStr);
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		string Response = newWWW.text;
		OH.printLog("Got map:\n"+Response);
		char[] dc = {'^'};
		// The reply is '^'-separated and the sixth field (index 5) is the map passed to LoadMap; a
		// reply with fewer than six fields throws here.
		string[] strs = Response.Split(dc);
		
		OH.LoadMap(strs[5]);
		StartGame();
		PhotonNetwork.isMessageQueueRunning=true;
	}
	
	IEnumerator LoadCampainGame(int idmap){
		// Campaign maps go through the same request code as online maps but with id -1000-idmap,
		// so map 3 is sent as idmap=-1003.
		idmap = -1000-idmap;
		string requestStr = OH.phpServer+"?id="+OH.playerId+"&requestCode=3&idmap="+idmap+"&rand="+UnityEngine.Random.value;
		OH.printLog(requestStr);
		WWW newWWW = new WWW(requestStr);
		yield return newWWW;
		string Response = newWWW.text;
		OH.printLog("Got map:\n"+Response);
		char[] dc = {'^'};
		string[] strs = Response.Split(dc);
		
		OH.LoadMap(strs[5]);
		StartGame();
		PhotonNetwork.isMessageQueueRunning=true;
	}
	
	/// <summary>
	/// Called at level start and again from the low-energy "continue" button; resetting endGame
	/// sends OnGUI back to the in-game HUD.
	/// </summary>
	private void StartGame(){
		endGame=false;
		GameObject respawn = GameObject.FindGameObjectWithTag("Respawn");
		if(OH.gameType=="OL"||OH.gameType=="BR"){
			GameObject[] respawns = GameObject.FindGameObjectsWithTag("dmRespawn");
			print ("dmRespawns="+respawns.Length);
			if(respawns.Length>0){
				// Integer Random.Range excludes the upper bound, so with 4 dmRespawn points the
				// index is 0 to 3.
				int dmRespawn = UnityEngine.Random.Range(0,respawns.Length);
				GameObject player_go=PhotonNetwork.Instantiate("MineCraftMan2", respawns[dmRespawn].transform.position, respawns[dmRespawn].transform.rotation, 0);
				ps = player_go.GetComponent<PlayerScript>();
				mainCamera.gameObject.SendMessage("StartFollow", player_go.transform); // начать следовать за камерой
			}
		}
		else if(respawn!=null){ // есть респаун
			GameObject player_go=PhotonNetwork.Instantiate("MineCraftMan2", respawn.transform.position, respawn.transform.rotation, 0);
			player_go.SendMessage("SetInitPos", respawn.transform.position);
			ps = player_go.GetComponent<PlayerScript>();
			mainCamera.gameObject.SendMessage("StartFollow", player_go.transform); // начать следовать за камерой
		}
		// Every Monster-tagged object and the single Fon-tagged object receive StartGame; a
		// missing Fon object makes the next call throw.
		GameObject[] ms = GameObject.FindGameObjectsWithTag("Monster");
		for(int i=0; i<ms.Length; i++){
				ms[i].SendMessage("StartGame");
		}
		GameObject fon = GameObject.FindGameObjectWithTag("Fon");
		fon.SendMessage("StartGame");
		PhotonNetwork.Instantiate("NetworkObjectsGO", Vector3.zero, Quaternion.identity, 0);
	}
	
	private void EndGame(int _exitType){
		// A bonus level counts as done only when kills reach numMonsters; otherwise the call is
		// refused with a message and play continues. Other exit types skip this check.
		if(OH.gameType=="BG" && ps.kills<numMonsters && _exitType==0){
			OH.MessagesPrint(OH.Lang("Не все монстры убиты!", "Not all monsters are killed!"));
			return; // не убиты все монстры
		}
		print("End game: "+_exitType);
		// The round timer calls EndGame every frame after it expires, so this guard makes every
		// call after the first return here.
		if(endGame) return; //если уровень уже окончен - то и не надо его заканчивать еще раз
		// Undoes the Android pause (timeScale 0) so Time.time keeps advancing for the timed reveal
		// on the results page.
		Time.timeScale=1;
		endGame = true;
		if(_exitType==0) {
			endGameMessage = OH.Lang("Уровень пройден!", "Level done!");
			// Four maps per room: map 6 gives room 1, level 2, and room 1 advances only if its
			// stored progress equals 2, so replaying an earlier level changes nothing.
			int roomIndex = Mathf.FloorToInt(OH.campainNumMap/4f);
			int roomLevel = OH.campainNumMap%4;
			if(OH.rooms[roomIndex]==roomLevel) OH.rooms[roomIndex]++;
			// singleLevelsDone advances only when the finished map is exactly the next unfinished
			// one.
			if(OH.gameType=="SC" && OH.singleLevelsDone==OH.campainNumMap) OH.singleLevelsDone++;
			if(OH.gameType=="BG"){
				// A stored value below 5 means this bonus level was never finished, which unlocks
				// the one-time OH.bonusSpecMoney reward.
				if(OH.rooms[OH.bonusNumMap]<5) isBonusDoneFirstTime=true;
				OH.rooms[OH.bonusNumMap]=5;
			}
		}
		else if(_exitType==1) endGameMessage=OH.Lang("Битва окончена!", "Battle finished!");
		else if(_exitType==2) endGameMessage=OH.Lang("Энергия кончилась!", "No energy");
		else if(_exitType==3) endGameMessage=OH.Lang("Конец раунда!", "Time is over!"); 
	
		exitType = _exitType;
		endGameShow = 0;
		
		//считаем штраф за быстрое убийство монстров
		float pointsKoeff = ps.kills/Time.timeSinceLevelLoad;
		if(pointsKoeff>=0.5f){
			ps.kills/=(int)(2*pointsKoeff);
			ps.points/=(int)(2*pointsKoeff);
		}
		
		if(OH.gameType=="IC" || OH.gameType=="SC" || OH.gameType=="BG"){
			if(OH.campainNumMap<8 && _exitType==0)
				OH.SendStat("end"+OH.campainNumMap);
			// Faster than the level's normal time gives more than 100%: normal 120 s finished in
			// 100 s gives 1.2. Any exit other than level done gets a fixed 0.5.
			if(exitType==0)	timeBonus = OH.levelsNormalTime[OH.campainNumMap]/Time.timeSinceLevelLoad;
			else {
				timeBonus = 0.5f;
			}
			if(OH.isVIP){
				// Money is always 7% of the experience before truncation: 1000 points at bonus 1.2
				// gives 1200 experience and 84 money.
				experience = (int)(ps.points*timeBonus*OH.VIPPointsKoeff);
				bonusMoney = (int)(ps.points*timeBonus*OH.VIPPointsKoeff*0.7f/10);
			}
			else {
				experience = (int)(ps.points*timeBonus);
				bonusMoney = (int)(ps.points*timeBonus*0.7f/10);
			}
			//энергия закончилась
			if(OH.isLowEnergy){
				// Low energy cuts both rewards to a fifth with integer division, e.g. 1200 and 84
				// become 240 and 16.
				experience=experience/5;
				bonusMoney=bonusMoney/5;
			}
				
			//Отослать опыт на сервер
			ArrayList clanExpComponents = new ArrayList();
			// The list sent for the clan is [experience, kills], and it is sent only when the
			// player has a clan id of 0 or more.
			clanExpComponents.Add(experience);
			clanExpComponents.Add(ps.kills);
			if(OH.clanId>=0) OH.SendClanExp(clanExpComponents);
			
			OH.money+=bonusMoney;
			if(isBonusDoneFirstTime)OH.specMoney+=OH.bonusSpecMoney;
			OH.experience+=experience;
		}
		else if(OH.gameType=="OL" || OH.gameType=="BR"){
			// Online rounds have no time bonus, and the extra division below always cuts the
			// reward to a fifth, or a 25th with low energy: 1000 points gives 200 experience and
			// 14 money.
			timeBonus=1;
			if(OH.isVIP){
				experience=(int)(ps.points*timeBonus*OH.VIPPointsKoeff);
				bonusMoney=(int)(ps.points*timeBonus*OH.VIPPointsKoeff*0.7f/10);
			}
			else{
				experience=(int)(ps.points*timeBonus);
				bonusMoney=(int)(ps.points*timeBonus*0.7f/10);
			}
			//энергия закончилась
			if(OH.isLowEnergy){
				experience=experience/5;
				bonusMoney=bonusMoney/5;
			}
			experience=experience/5;
			bonusMoney=bonusMoney/5;
			OH.money+=bonusMoney;
			OH.experience+=experience;
		}
		
		if(isBonusDoneFirstTime){
			// Set before the level-up check so that, if a level-up follows, the level-up page's
			// Next button can still lead to the bonus page.
			endGameShow = 2;
		}
		//показываем новый уровень
		int newLevel = (Mathf.FloorToInt(Mathf.Log(OH.experience*(1.3f-1f)/100f+1f,1.3f)));
		if(newLevel>OH.level){
			Instantiate(salutSound, Vector3.zero, Quaternion.identity);
			Instantiate(applauseSound, Vector3.zero, Quaternion.identity);
			endGameShow = 1;
			OH.SendLevelToVK(newLevel);
			string[] lang0 = {"Поздравляем!", "Так держать!", "Отлично!", "Великолепно!", "Ура! Ура! Ура!"};
			string[] lang1 = {"Congratulations!", "Keep it up!", "Exelent!", "Perfect!", "Bravo!"};
			OH.level=newLevel;
			
			OH.money+=OH.levelUpMoney;
			
			OH.energy+=OH.levelUpEnergy;
			// Level-up energy never lifts energy above maxEnergy plus the clan bonus.
			if(OH.energy>OH.maxEnergy+OH.clanEnergyBonus) OH.energy=OH.maxEnergy+OH.clanEnergyBonus;
			// The two random picks are independent, so the Russian and English phrases need not
			// match.
			newLevelStr=OH.Lang(lang0[Random.Range(0,lang0.Length)],lang1[Random.Range(0,lang0.Length)])+"\n\n"+OH.Lang("Вы достигли", "New level!")+" "+OH.level+"           !\n\n+"+OH.levelUpMoney+"             !";
			if(OH.platformType==MonoGame.platform_PC) newLevelStr+="    +"+OH.levelUpEnergy+"             !";
			OH.expPoints+=bonusExpPoints; // бонусные очки опыта за новый уровень
		}
		
		string wastingPointsStr=string.Empty;
		if(pointsKoeff>=0.5f){
			wastingPointsStr="!!!Макс. 1 убитый в  2 сек!!!";
		}
		bonusStr="Заработано очков: "+ps.points+" ("+ps.kills+" убито) "+wastingPointsStr+"\n"+
			"Потрачено времени: "+(int)Time.timeSinceLevelLoad+" секунд\n"+
			"Бонус времени: "+((int)(100*timeBonus))+"%\n"+
			"Умер раз: "+ps.deadTimes+"\n\n"+
			"Получено:\n"+
			"Опыта: "+experience+"\n"+
			"                : "+bonusMoney;
		
		string bonusStrEng = "Earned points: "+ps.points+" ("+ps.kills+" killed) "+wastingPointsStr+"\n"+
			"Time used: "+(int)Time.timeSinceLevelLoad+" seconds\n"+
			"Time bonus: "+((int)(100*timeBonus))+"%\n"+
			"Dead times: "+ps.deadTimes+"\n\n"+
			"Earned:\n"+
			"Experience: "+experience+"\n"+
			"                : "+bonusMoney;
		bonusStr = OH.Lang(bonusStr, bonusStrEng);
			
		// Everything that reads ps runs before the player is destroyed; the HUD that reads ps is
		// hidden once endGame is true.
		timeEndGame = Time.time;
		endGamePos = ps.transform.position;
		PhotonNetwork.Destroy(ps.gameObject);
		
		// A one-in-three chance to start the search at index 0, otherwise at 4; the search then
		// skips weaponTypeId (0 to 3) unbought items and suggests the next one. E.g. starting at 4
		// with weaponTypeId 2 and items 5, 6 and 7 unbought suggests 7.
		int buyEnergyTypeId = UnityEngine.Random.Range(0,3);
		print (buyEnergyTypeId);
		int weaponTypeId = UnityEngine.Random.Range(0,4);
		print (weaponTypeId);
		
		if(buyEnergyTypeId==0) itemBuyAdvice=0;
		else itemBuyAdvice=4; //стикер
		
		while(itemBuyAdvice<OH.shop.Length){
			print (itemBuyAdvice);
			if(OH.shop[itemBuyAdvice]==0){ // не куплено - предлагаем покупку
				if(weaponTypeId==0) {print ("This!"); break;} //все ок
				else {
					weaponTypeId--;
					print ("No this: "+weaponTypeId);
				}
			}
			itemBuyAdvice++;
		}
		
		// Running off the end of OH.shop means nothing is left to suggest.
		if(itemBuyAdvice==OH.shop.Length) itemBuyAdvice=-1; //отсутствуют элементы для покупки
	}
	
	void OnGUI(){
		float sw = Screen.width;
		float sh = Screen.height;
		if(endGame){											//экран "Уровень окончен"
			if(exitType==0 || exitType==1 || exitType==3 || exitType==2){
				if(endGameShow==0){ //обычный экран облегчения
					GUI.skin=OH.skin; //3D-mode skin
						//Рамка окошка
						GUI.DrawTexture(new Rect(sw*0.25f, sh*0.25f, sw*0.5f, sh*0.5f), OH.levelDoneTex);
						//Сверхрамка для сообщений
						GUI.Box(new Rect(sw*0.33f, sh*0.42f, sw*0.345f, sh*0.3f), endGameMessage);
						
						//поток бонусной информации
						float shownPart = Mathf.Min(((Time.time-timeEndGame)/3),1);
						GUI.skin=OH.skinSmalerFont; //small skin
						// shownPart climbs from 0 to 1 over three seconds after timeEndGame, so
						// 1.5 s in shows the first half of bonusStr's characters; the coin icon
						// appears once more than 90% is shown.
						GUI.Label(new Rect(sw*0.33f+10, sh*0.47f, sw*0.4f-55, sh*0.4f-35), bonusStr.Substring(0, (int)(bonusStr.Length*shownPart)));
						if(shownPart>0.9f) GUI.DrawTexture(new Rect(sw*0.35f, sh*0.66f, 25, 20), OH.moneyTex);
						
						// Only an out-of-energy exit lacks Next; it offers leaving to top up
						// energy or continuing with penalties.
						if(exitType==1 || exitType==3 || exitType==0){
							if(GUI.Button(new Rect(sw*0.4f, sh*0.75f, sw*0.2f, sh*0.07f), OH.Lang("Дальше!", "Next!"))){
								endGameShow = -1;
							}
						}
						else if(exitType==2){
							GUI.skin=OH.skin; //3D-mode skin
							GUI.Box(new Rect(sw*0.2f, sh*0.7f, sw*0.6f, sh*0.3f), string.Empty);
							GUI.Box(new Rect(sw*0.2f, sh*0.7f, sw*0.6f, sh*0.3f), string.Empty);
							GUI.Box(new Rect(sw*0.2f, sh*0.7f, sw*0.6f, sh*0.3f), "У вас мало энергии. Накладываются следующие ограничения: \nПауза перед респаунами  = 2 мин.\nЗаработок очков и денег в конце уровня уменьшается в 5 раз.");
							if(GUI.Button(new Rect(sw*0.22f, sh*0.9f, sw*0.3f, sh*0.08f), "Увеличить энергию")){
								OH.SaveLevelDoneAndToMainMenu(5,1);
							}
							GUI.skin=OH.skinSmalerFont; //small skin
							if(GUI.Button(new Rect(sw*0.55f, sh*0.9f, sw*0.2f, sh*0.08f), "Продолжить игру")){
								// Continuing sets isLowEnergy, so later EndGame calls cut rewards
								// to a fifth; StartGame respawns the player and clears endGame.
								OH.isLowEnergy=true;
								StartGame();
							}

						}	
				}
				else if(endGameShow==1){ //level up
					GUI.DrawTexture(new Rect(sw*0.25f, sh*0.25f, sw*0.5f, sh*0.5f), OH.levelUpTex);
					// Integer Random.Range(0,25) hits 1 once in 25 OnGUI calls on average,
					// launching fireworks up to 30 units sideways and 20 up or down from
					// endGamePos.
					int salute = UnityEngine.Random.Range(0,25);
					if(salute == 1)Instantiate(salut, endGamePos+new Vector3(UnityEngine.Random.Range(-30.0f,30.0f), UnityEngine.Random.Range(-20.0f,20.0f),0), Quaternion.identity);
					GUI.skin=OH.levelUpSkin;
					GUI.Box(new Rect(sw*0.33f, sh*0.42f, sw*0.345f, sh*0.3f), newLevelStr);
					GUI.skin=OH.skin;
					GUI.DrawTexture(new Rect(sw*0.5025f+30, sh*0.42f+30, 55, 59), OH.levelTex);
					if(OH.platformType==MonoGame.platform_PC){
						GUI.DrawTexture(new Rect(sw*0.5025f-60, sh*0.42f+80, 55, 59), OH.moneyTex);
						GUI.DrawTexture(new Rect(sw*0.5025f+55, sh*0.42f+80, 55, 59), OH.flashTex);
						if(GUI.Button(new Rect(sw*0.37f,sh*0.6f, sw*0.265f, sh*0.1f),OH.Lang("Дальше!", "Next!"))){
							// The level-up page leads to the bonus page if this was a first bonus
							// completion, otherwise to the results page.
							if(isBonusDoneFirstTime) endGameShow = 2;
							else endGameShow=0;
							if(OH.platformType==MonoGame.platform_PC) Application.ExternalCall("PostOnWallLevelUp", OH.playerId); // level up to VK
						}
					}
					else {
						GUI.DrawTexture(new Rect(sw*0.5025f-5, sh*0.42f+80, 55, 59), OH.moneyTex);
						if(GUI.Button(new Rect(sw*0.37f,sh*0.6f, sw*0.265f, sh*0.1f),OH.Lang("Дальше!", "Next!"))){
							if(isBonusDoneFirstTime) endGameShow = 2;
							else endGameShow=0;
						}
					}
				}
				else if(endGameShow==2) { //bonus level succcessively done
					GUI.DrawTexture(new Rect(sw*0.25f, sh*0.25f, sw*0.5f, sh*0.5f), OH.levelUpTex);
					int salute = UnityEngine.Random.Range(0,25);
					if(salute == 1)Instantiate(salut, endGamePos+new Vector3(UnityEngine.Random.Range(-30.0f,30.0f), UnityEngine.Random.Range(-20.0f,20.0f),0), Quaternion.identity);
					GUI.skin=OH.levelUpSkin;
					GUI.Box(new Rect(sw*0.33f, sh*0.42f, sw*0.345f, sh*0.3f), "BONUS LEVEL DONE!\n\n+"+OH.bonusSpecMoney+"        !");
					GUI.skin=OH.skin;
					GUI.DrawTexture(new Rect(sw*0.56f, sh*0.48f, 48, 37), OH.specMoneyTex);
					if(GUI.Button(new Rect(sw*0.37f,sh*0.6f, sw*0.265f, sh*0.1f),OH.Lang("Дальше!", "Next!"))){
						endGameShow=0;
					}
				}
				else if(endGameShow==-1){ // итоги
					GUI.skin=OH.skin; //3D-mode skin
					GUI.DrawTexture(new Rect(sw*0.25f, sh*0.25f, sw*0.5f, sh*0.5f), OH.levelDoneTex);
					// The two shop buttons always leave the Photon room, while Next battle leaves
					// it only on PC.
					if(GUI.Button(new Rect(sw*0.33f, sh*0.43f, sw*0.345f, sh*0.09f), OH.Lang("Прикупить оружия", "Buy weapons"))){
						PhotonNetwork.LeaveRoom();
						OH.SaveLevelDoneAndToMainMenu(5,2);
					}
					if(GUI.Button(new Rect(sw*0.33f, sh*0.53f, sw*0.345f, sh*0.09f), OH.Lang("Улучшить характеристики", "Improve performances"))){
						PhotonNetwork.LeaveRoom();
						OH.SaveLevelDoneAndToMainMenu(5,0);
					}
					if(GUI.Button(new Rect(sw*0.33f, sh*0.63f, sw*0.345f, sh*0.09f), OH.Lang("Дальше в бой!", "Next battle!"))){
						if(OH.platformType==MonoGame.platform_PC) PhotonNetwork.LeaveRoom();
						if(OH.gameType=="IC") OH.SaveLevelDoneAndToMainMenu(1,0);
						else if(OH.gameType=="SC") OH.SaveLevelDoneAndToMainMenu(2,0);
						else if(OH.gameType=="OL") OH.SaveLevelDoneAndToMainMenu(4,0);
						else if(OH.gameType=="BR") OH.SaveLevelDoneAndToMainMenu(4,0);
						else if(OH.gameType=="BG") OH.SaveLevelDoneAndToMainMenu(2,0);
					}
					if(itemBuyAdvice!=-1 && OH.platformType==MonoGame.platform_PC){ //Нет совета = -1
						//sale screenshot
						GUI.Box(new Rect(sw*0.15f, sh*0.75f, sw*0.7f, sh*0.24f), string.Empty);
						GUI.Box(new Rect(sw*0.15f, sh*0.75f, sw*0.7f, sh*0.24f), string.Empty);
						GUI.Box(new Rect(sw*0.15f, sh*0.75f, sw*0.7f, sh*0.24f), "Экспресс магазин - это пригодится!");
						GUI.DrawTexture(new Rect(sw*0.2f, sh*0.8f, sw*0.2f, sh*0.1f), OH.weaponsTex1[itemBuyAdvice], ScaleMode.ScaleToFit);
						GUI.Label(new Rect(sw*0.5f, sh*0.8f, sw*0.2f, sh*0.05f), OH.weaponsName1[itemBuyAdvice]);
						// Leaves full screen first, then has the hosting page open its order box
						// for this item's price; the reward is applied in OnOrderSuccess.
						if(GUI.Button(new Rect(sw*0.5f, sh*0.9f, sw*0.25f, sh*0.08f), "Купить за "+OH.shopPrice[itemBuyAdvice]+" голос(ов)")){
							Screen.fullScreen=false;
							Application.ExternalEval(
					     		"var params = {type: \"votes\",votes: "+OH.shopPrice[itemBuyAdvice]+"};\nVK.callMethod(\"showOrderBox\", params);"
					     		);
						}
						GUI.skin = OH.skinSmalerFont;
						GUI.Label(new Rect(sw*0.5f, sh*0.85f, sw*0.3f, sh*0.1f), OH.weaponsDesc1[itemBuyAdvice]);
						GUI.Label(new Rect(sw*0.21f, sh*0.92f, sw*0.3f, sh*0.07f), "Купленные оружия и патроны появляются при каждой игре");
						if(GUI.Button(new Rect(sw*0.15f, sh*0.75f, sw*0.05f, sh*0.24f), OH.cursorRight)){ // <-
							// Moves to the nearest unbought item before the current one; if there
							// is none, the suggestion stays the same.
							for(int i=itemBuyAdvice-1;i>=0;i--){
								if(OH.shop[i]==0){ // не куплено - предлагаем покупку
									itemBuyAdvice=i;
									break;
								}
							}
						}
						if(GUI.Button(new Rect(sw*0.8f, sh*0.75f, sw*0.05f, sh*0.24f), OH.cursorLeft)){ // ->
							// Moves to the nearest unbought item after the current one, scanning
							// up to OH.shopPrice.Length.
							for(int i=itemBuyAdvice+1;i<OH.shopPrice.Length;i++){
								if(OH.shop[i]==0){ // не куплено - предлагаем покупку
									itemBuyAdvice=i;
									break;
								}
							}
						}
					}
				}	
			}
		}
		else {
			GUI.skin = OH.skinSmalerFont;
			// The exit button ends the round as exit type 1, which pays the fixed 0.5 time bonus
			// in offline modes.
			if(GUI.Button(new Rect(sw*0.85f, sh*0f, sw*0.15f, sh*0.05f), OH.Lang("Выйти", "Exit to Menu"))){
				EndGame(1);
			}
			if(OH.platformType==MonoGame.platform_PC) GUI.Box(new Rect(sw*0f, sh*0f, sw*0.15f, sh*0.05f), "Чат-Enter");
			if(ps!=null){
				string strKillCounter = OH.Lang("Убито: ", "Killed: ")+ps.kills;
				// Remaining monsters are shown only in bonus levels, the only mode that sets
				// numMonsters from the map.
				string strRemainsCounter = OH.Lang("Осталось: ", "Last: ")+(numMonsters-ps.kills);
				string strPointsCounter = OH.Lang("Очков: ", "Points: ")+(int)(ps.points*OH.VIPPointsKoeff);
				string strEnergyCounter = OH.Lang("Энергия: ", "Energy: ")+OH.energy;
				// Seconds left until OH.timeOfEndRandomBattle, the same moment Update uses to end
				// the round.
				string strRandomMatchTimer = OH.Lang("До конца раунда: ", "Time last: ")+((int)(OH.timeOfEndRandomBattle-Time.time))+OH.Lang(" сек", " sec");
			
				string gameInfoString = string.Empty;
				gameInfoString+=strKillCounter;
				if(OH.gameType=="BG") gameInfoString+="  "+strRemainsCounter;
				gameInfoString+="    "+strPointsCounter;
				if(OH.platformType==MonoGame.platform_PC) gameInfoString+="    "+strEnergyCounter;
				if(OH.platformType==MonoGame.platform_PC || (OH.platformType==MonoGame.platform_Android&&OH.gameType=="BG")) gameInfoString+="    "+strRandomMatchTimer;
				GUI.Box(new Rect(sw*0.2f, sh*0f, sw*0.6f, sh*0.05f), gameInfoString);
			}
			if(showRating && OH.platformType==MonoGame.platform_PC){
				// The background box grows by one row height for each player in the snapshot, plus
				// one for the header.
				GUI.Box(new Rect(sw*0.2f, sh*0.2f, sw*0.6f, sh*0.05f*(ratingPS.Length+1)), string.Empty);
				GUI.Label(new Rect(sw*0.21f, sh*0.2f, sw*0.6f, sw*0.05f), "Имя");
				GUI.Label(new Rect(sw*0.45f, sh*0.2f, sw*0.6f, sw*0.05f), "id");
				GUI.Label(new Rect(sw*0.55f, sh*0.2f, sw*0.6f, sw*0.05f), "убил");
				GUI.Label(new Rect(sw*0.65f, sh*0.2f, sw*0.6f, sw*0.05f), "умер");
				for(int i=0; i<ratingPS.Length; i++){
					GUI.Label(new Rect(sw*0.21f, sh*0.25f+sh*0.05f*i, sw*0.6f, sh*0.05f), string.Empty+ratingPS[i].GetComponent<PhotonView>().owner.ToString());
					GUI.Label(new Rect(sw*0.45f, sh*0.25f+sh*0.05f*i, sw*0.6f, sh*0.05f), string.Empty+ratingPS[i].GetComponent<PlayerScript>().id);
					GUI.Label(new Rect(sw*0.55f, sh*0.25f+sh*0.05f*i, sw*0.6f, sh*0.05f), string.Empty+ratingPS[i].GetComponent<PlayerScript>().kills);
					GUI.Label(new Rect(sw*0.65f, sh*0.25f+sh*0.05f*i, sw*0.6f, sh*0.05f), string.Empty+ratingPS[i].GetComponent<PlayerScript>().deadTimes);
				}
			}
			if(OH.platformType==MonoGame.platform_Android){
				GUI.skin = OH.emptySkin;
				// The Android button toggles pause by setting timeScale to 0 or 1, and shows the
				// play icon while paused.
				if(Time.timeScale==0.0f){//pause mode
					if(GUI.Button(new Rect(0, 0, 62, 63), OH.playGameTex)) Time.timeScale=1.0f;
				}
				else if(GUI.Button(new Rect(0, 0, 62, 63), OH.pauseGameTex)) Time.timeScale=0.0f;
			}
		}
	}
	
	void Update () {
		// && binds tighter than ||, so the Android bonus-level case checks the timer even after
		// the round ended; EndGame's endGame guard makes those calls return early.
		if(!endGame && OH.platformType==MonoGame.platform_PC || (OH.platformType==MonoGame.platform_Android && OH.gameType=="BG")){
			if(Time.time > OH.timeOfEndRandomBattle) EndGame(3); //Окончание случайного боя
		}
		if(OH.platformType==MonoGame.platform_PC){
			// The rating is shown only while Tab is held, from a player list taken at the moment
			// it was pressed.
			if(Input.GetKeyDown(KeyCode.Tab)){
				showRating = true;
				UpdateRating();
			}
			if(Input.GetKeyUp(KeyCode.Tab)){
				showRating = false;
			}
		}
	}
	
	void UpdateRating(){
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
	    ratingPS = new PlayerScript[players.Length];
	    for(int i=0; i<players.Length; i++){
	        ratingPS[i] = players[i].GetComponent<PlayerScript>();
	    }
	}
	
	void OnOrderSuccess(){
		// Adds the item's price to OH.specMoney, then calls OH.BuyShop, and afterwards picks a
		// fresh suggestion.
		OH.specMoney+=OH.shopPrice[itemBuyAdvice];
		OH.BuyShop(itemBuyAdvice);
		
		//определяем следующий совет
		int buyEnergyTypeId = UnityEngine.Random.Range(0,3);
		print (buyEnergyTypeId);
		// Unlike EndGame's pick, this allows only 0 or 1 skipped unbought items.
		int weaponTypeId = UnityEngine.Random.Range(0,2);
		print (weaponTypeId);
		
		if(buyEnergyTypeId==0) itemBuyAdvice=0;
		else itemBuyAdvice=4; //стикер
		
		while(itemBuyAdvice<OH.shop.Length){
			print (itemBuyAdvice);
			if(OH.shop[itemBuyAdvice]==0){ // не куплено - предлагаем покупку
				if(weaponTypeId==0) {print ("This!"); break;} //все ок
				else {
					weaponTypeId--;
					print ("No this: "+weaponTypeId);
				}
			}
			itemBuyAdvice++;
		}
		
		if(itemBuyAdvice==OH.shop.Length) itemBuyAdvice=-1; //отсутствуют элементы для покупки
		
		//статистика
		if(OH.level<=3) OH.SendStat("votesbefore3");
		else if(OH.level<=7) OH.SendStat("votesbefore7");
		else OH.SendStat("votesafter7");
		OH.SendStat("votesexpress");
	}
}
