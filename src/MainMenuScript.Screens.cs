/*
 * Draws the whole main menu on every IMGUI pass from OnGUI and picks a screen by the integer MODE.
 * The screens are the hub (0), rooms and maps (1), single maps (2), the map-editor list (3), the
 * online lobby (4), hero and shop pages (5), admin stats (7), help (8), bonus cards (9), clan
 * pages (10 and 11) and the clan rating (12). Every screen change writes oldMODE, MODE and
 * menuLerpTime together; for one second after that the camera is moved between the two modes'
 * stored poses and the new screen's controls stay hidden. A resource header and a column of side
 * buttons are drawn in every mode, and OH.platformType decides which widgets PC and Android builds
 * get. Purchases change OH's currencies here directly and then call OH methods such as
 * SaveCharParams, BuyShop or StartVIP, while lobby actions hand off to Photon calls or scene
 * loads.
 */
using UnityEngine;

public partial class MainMenuScript : MonoBehaviour
{	
	
	/// <summary>
	/// Unity can call this several times per frame, for layout, repaint and input events. So every
	/// branch redraws from state fields, and a button's action runs only on the call where
	/// GUI.Button returns true. State changed in one call is what the next call draws.
	/// </summary>
	void OnGUI ()
	{
		// Window size in pixels. Most rects are fractions of these two values, so the layout
		// scales with the window, while icons and bars use fixed pixel sizes and do not scale.
		float ww = Screen.width;
		float hh = Screen.height;
		GUI.skin = OH.skin;
	
		// Camera transition: t = Time.time - menuLerpTime rises from 0 to 1 during the second
		// after a mode switch. The screens below test the opposite condition (> 1), so a screen's
		// controls appear only once the camera has arrived. Example: 0.25 s after a switch from
		// mode 0 to mode 5, the camera sits a quarter of the way from modePosition[0] to
		// modePosition[5].
		if(Time.time-menuLerpTime<=1)
		{
			thisCamera.position = Vector3.Lerp(modePosition[oldMODE],modePosition[MODE],Time.time-menuLerpTime);
			// Rotation uses Slerp between the two stored Euler angles with the same t, so position
			// and rotation arrive together.
			thisCamera.rotation = Quaternion.Slerp(Quaternion.Euler(modeRotation[oldMODE]),Quaternion.Euler(modeRotation[MODE]),Time.time-menuLerpTime);
		}
		

		// Skins are set just before each widget group draws, so the order of assignments matters:
		// a widget uses whatever skin was set last above it.
		GUI.skin = OH.skinSmalerFont;
		
		
		// The energy or VIP bar is shown only on PC. Non-VIP players see the energy they have
		// gained back so far. VIP players see a full gold bar and the VIP time that is left.
		if(OH.platformType==MonoGame.platform_PC){
		
		if(!OH.isVIP){
		GUI.DrawTexture(new Rect(0.05f*ww,0.03f*hh,290,36),OH.energyFieldTex);
		// Energy is not stored as it regenerates; it is recomputed from the last time energy was
		// used. Example: energy 20, energyInHour 10, clanEnergyBonus 2, 1800 s elapsed gives
		// 12*1800/3600 = 6, so 26, capped at maxEnergy. The same formula appears again wherever a
		// battle checks its energy cost.
		int energyInt = Mathf.Min(OH.maxEnergy,OH.energy + (int)((OH.energyInHour+OH.clanEnergyBonus)*(Time.time - OH.timeOfLastUseEnergy)/3600));
		// The fill fraction stays between 0 and 1 because energyInt is capped at maxEnergy.
		// Example: 26 of 100 draws the blue bar 290*0.26 = 75.4 px wide.
		float energyFill = (float)energyInt/(float)(OH.maxEnergy);
		GUI.DrawTexture(new Rect(0.05f*ww,0.03f*hh,290*energyFill,36),OH.energyFieldBlueTex);
		// The frame and the icon are drawn after the fill so that they sit on top of it.
		GUI.DrawTexture(new Rect(0.05f*ww,0.03f*hh,290,36),OH.energyFieldFrameTex);
		GUI.DrawTexture(new Rect(0.05f*ww,0.01f*hh,47,63),OH.flashTex);
		GUI.skin = OH.skin;
		
		GUI.Label(new Rect(0.13f*ww,0.04f*hh,118,31),""+energyInt+" из "+OH.maxEnergy);
		} else {
		GUI.DrawTexture(new Rect(0.05f*ww,0.03f*hh,290,36),OH.energyFieldTex);
		GUI.DrawTexture(new Rect(0.05f*ww,0.03f*hh,290,36),OH.energyFieldGoldTex);
		GUI.DrawTexture(new Rect(0.05f*ww,0.03f*hh,290,36),OH.energyFieldFrameTex);
		GUI.DrawTexture(new Rect(0.05f*ww,0.01f*hh,47,63),OH.flashTex);
		GUI.skin = OH.skin;
			
			// The seconds to timeOfEndVIP are split into days, hours, minutes and seconds by floor
			// division and modulo. Example: 90061 s left gives 1 day, 25 % 24 = 1 hour, 1501 % 60
			// = 1 minute and 1 second, shown as "1Д 1:1:1". Minutes and seconds are not padded
			// with zeros.
			int VIPday = Mathf.FloorToInt((OH.timeOfEndVIP-Time.time)/86400);
			int VIPhour = Mathf.FloorToInt((OH.timeOfEndVIP-Time.time)/3600)%24;
			int VIPmin = Mathf.FloorToInt((OH.timeOfEndVIP-Time.time)/60)%60;
			int VIPsec = Mathf.FloorToInt((OH.timeOfEndVIP-Time.time))%60;
		
		GUI.Label(new Rect(0.13f*ww,0.04f*hh,300,31),"V.I.P   " + VIPday + "Д " + VIPhour + ":" + VIPmin + ":" + VIPsec + "" );
		}
		}
				
		// The level, money and spec-money fields share one layout: a 118x31 field, the icon at its
		// left, and the value shifted 50 px right so that it clears the icon.
		GUI.skin = OH.skin;
		GUI.DrawTexture(new Rect(0.52f*ww,0.04f*hh,118,31),OH.fieldTex);
		// The cumulative experience needed for level L is (1.3^L - 1)*333.333, and progress is the
		// share of the span from level L to L+1 already earned. Example: level 1 starts at 100 and
		// level 2 at 230, so 165 experience gives (165-100)/130 = 0.5.
		float expProgress = (OH.experience-(Mathf.Pow(1.3f,OH.level)-1)*333.3333f)/((Mathf.Pow(1.3f,(OH.level+1))-1)*333.3333f-(Mathf.Pow(1.3f,OH.level)-1)*333.3333f);
		// The experience fill is the 118 px field width scaled by that fraction.
		GUI.DrawTexture(new Rect(0.52f*ww,0.04f*hh,118*expProgress,31),OH.fieldExpTex);
		GUI.DrawTexture(new Rect(0.51f*ww,0.01f*hh,55,59),OH.levelTex);
		GUI.Label(new Rect(0.52f*ww+50,0.04f*hh,118,31),"" + OH.level);
		
		GUI.DrawTexture(new Rect(0.68f*ww,0.04f*hh,118,31),OH.fieldTex);
		GUI.DrawTexture(new Rect(0.67f*ww,0.03f*hh,54,45),OH.moneyTex);
		GUI.Label(new Rect(0.68f*ww+50,0.04f*hh,118,31),"" + OH.money);
		
		GUI.DrawTexture(new Rect(0.84f*ww,0.04f*hh,118,31),OH.fieldTex);
		GUI.DrawTexture(new Rect(0.83f*ww,0.03f*hh,48,37),OH.specMoneyTex);
		GUI.Label(new Rect(0.84f*ww+50,0.04f*hh,118,31),""+OH.specMoney);
		
		// Weapon VIP timer, shown only on PC while weaponVIPEndTime is still in the future.
		if(OH.platformType==MonoGame.platform_PC)
		if(OH.weaponVIPEndTime-Time.time>0){
			// Each unit here is the total remaining time in that unit, not a remainder. The
			// cascade below shows only the largest nonzero unit.
			int VIPday = Mathf.FloorToInt((OH.weaponVIPEndTime-Time.time)/86400);
			int VIPhour = Mathf.FloorToInt((OH.weaponVIPEndTime-Time.time)/3600);
			int VIPmin = Mathf.FloorToInt((OH.weaponVIPEndTime-Time.time)/60);
			int VIPsec = Mathf.FloorToInt((OH.weaponVIPEndTime-Time.time));
			string timeStr = "";
			// Example: 5000 s left gives 0 days and 1 hour, so the box reads "1 Ч". With less than
			// one second left the string stays empty.
			if(VIPday>0) timeStr = ""+VIPday + " Д";
			   else if(VIPhour>0) timeStr = ""+VIPhour + " Ч";
				   else if(VIPmin>0) timeStr = ""+VIPmin + " М";
				       else if(VIPsec>0) timeStr = ""+VIPsec + " С";
			
			GUI.skin = OH.skinSmalerFont;
			// weaponVIPtype picks the icon; 0 and 1 are the only values with an icon, and any
			// other value draws only the time box.
			if(OH.weaponVIPtype==0){
			GUI.DrawTexture(new Rect(0.43f*ww,0.01f*hh,0.06f*ww,0.07f*hh),OH.weaponVIP1Tex);
			} else if(OH.weaponVIPtype==1){
			GUI.DrawTexture(new Rect(0.43f*ww,0.01f*hh,0.06f*ww,0.07f*hh),OH.weaponVIP2Tex);
			}
			GUI.Box(new Rect(0.43f*ww,0.075f*hh,0.06f*ww,0.035f*hh),timeStr);
		}
		
		// While a room join or create is pending, this wait box replaces every mode screen. The
		// header and the side buttons are still drawn.
		if(tryingToConnect)
		{
			GUI.skin = OH.skinSmalerFont;
			GUI.Box(new Rect(0.2f*ww,0.3f*hh,0.6f*ww,0.1f*hh),"\nИдёт соединение с игровой комнатой, подождите...");
		}
		else
		if(MODE==0)
		{
			// Each mode screen draws its controls only after the camera transition has finished.
			if(Time.time-menuLerpTime>1){
				
				// Promo carousel, shown only on PC. akciaNum indexes akciaTex and the arrows step
				// it through the range from minAkciaNum to maxAkciaNum.
				if(OH.platformType==MonoGame.platform_PC){
				GUI.DrawTexture(new Rect(0.05f*ww,0.1f*hh,0.9f*ww,0.2f*hh),OH.akciaFrame);
				GUI.DrawTexture(new Rect(0.05f*ww,0.1f*hh,0.9f*ww,0.2f*hh),OH.akciaTex[akciaNum]);
				GUI.skin = OH.akciaLeftSkin;
				if(GUI.Button (new Rect(0.125f*ww,0.15f*hh,0.05f*ww,0.1f*hh),""))
				{
					akciaNum--;
					// Wrap-around: stepping left from the first promo lands on the last one, and
					// stepping right from the last lands on the first.
					if(akciaNum<minAkciaNum) akciaNum = maxAkciaNum;
				}
				GUI.skin = OH.akciaRightSkin;
				if(GUI.Button (new Rect(0.825f*ww,0.15f*hh,0.05f*ww,0.1f*hh),""))
				{
					akciaNum++;
					if(akciaNum>maxAkciaNum) akciaNum = minAkciaNum;
				}
				GUI.skin = OH.akciaButton;
				// The take-offer button opens the page's payment box for 1, 2 or 4 votes when
				// akciaNum is 0, 1 or 2. Any other promo index does nothing on click.
				if(GUI.Button (new Rect(0.67f*ww,0.22f*hh,0.15f*ww,0.04f*hh),"Беру!"))
				{
					// Fullscreen is switched off before every call into the page's script, so the
					// browser dialog it opens is not hidden behind the player.
					if(akciaNum==0){Screen.fullScreen = false;
					Application.ExternalEval ("var params = {type: \"votes\",votes: " + 1 + "};\nVK.callMethod(\"showOrderBox\", params);");}
					if(akciaNum==1){Screen.fullScreen = false;
					Application.ExternalEval ("var params = {type: \"votes\",votes: " + 2 + "};\nVK.callMethod(\"showOrderBox\", params);");}
					if(akciaNum==2){Screen.fullScreen = false;
					Application.ExternalEval ("var params = {type: \"votes\",votes: " + 4 + "};\nVK.callMethod(\"showOrderBox\", params);");}
				}
				}
				
				GUI.skin = OH.skin;
				// menuType chooses the submenu drawn in the right column: -1 none, 0 play, 1 shop,
				// 3 clans. Pressing an open submenu's button again closes it.
				if(GUI.Button (new Rect(0.05f*ww,0.3f*hh,0.4f*ww,0.09f*hh),OH.Lang("Игра","Start Game")))
				{
					if(menuType!=0){
						menuType = 0;
					} else {
						menuType = -1;
					}
					
					// On Android the play submenu is skipped and the menu goes straight to the
					// single-map screen (mode 2), with the same resets the campaign button does.
					if(OH.platformType==MonoGame.platform_Android){
							oldMODE = MODE;
							MODE = 2;
							menuLerpTime = Time.time;
							fewEnergyDialog = false;
							OH.isLowEnergy = false;
							numSelectedRoom = -1;
							menuType = -1;
					}
	
				}
				if(GUI.Button (new Rect(0.05f*ww,0.4f*hh,0.4f*ww,0.09f*hh),OH.Lang("Магазин","Shop")))
				{
					if(menuType!=1){
						menuType = 1;
					} else {
						menuType = -1;
					}
				}
				// The bank is tab 3 of the hero page, mode 5.
				if(GUI.Button (new Rect(0.05f*ww,0.5f*hh,0.4f*ww,0.09f*hh),OH.Lang("Банк","Bank")))
				{
							MODE = 5;
							oldMODE = 0;
							charPagePanelType = 3;
							menuLerpTime = Time.time;
							menuType = -1;
				}
				if(OH.platformType==MonoGame.platform_PC){
				// Clans toggle between 3 and -3. Any value other than 0, 1 or 3 hides the right
				// column, so -3 behaves like -1.
				if(GUI.Button (new Rect(0.05f*ww,0.6f*hh,0.4f*ww,0.09f*hh),"Кланы"))
				{
					if(menuType!=3){
						menuType = 3;
					} else {
						menuType = -3;
					}
				}
				
				// Asks the page to open the platform's offers box. As with every page call here,
				// fullscreen is dropped first.
				if(GUI.Button (new Rect(0.55f*ww,0.76f*hh,0.3f*ww,0.09f*hh),"Монеты бесплатно!"))
				{
					Screen.fullScreen = false;
					Application.ExternalEval ("var params = {type: \"offers\"};\nVK.callMethod(\"showOrderBox\", params);");
				}
				
				GUI.skin = OH.skinSmalerFont;
				// Links open through the page's OpenUrl function, not from inside the player.
				if(GUI.Button (new Rect(0.15f*ww,0.7f*hh,0.2f*ww,0.09f*hh),"Присоединяйтесь к группе игры!"))
				{
					Application.ExternalCall("OpenUrl", "http://social.example/game-group");
				}
				}
				
				
				GUI.skin = OH.skin;
				
				// Right-column submenu. Each entry switches mode and sets menuType back to -1, so
				// the submenu is closed when the player returns to the hub.
				if(menuType==0){
				if(GUI.Button (new Rect(0.5f*ww,0.4f*hh,0.4f*ww,0.09f*hh),OH.Lang("Кампания","Campain")))
				{
					// Campaign entry clears fewEnergyDialog and isLowEnergy so that an earlier
					// low-energy choice does not carry into the new session. numSelectedRoom = -1
					// starts on the room grid.
					MODE = 1;
					oldMODE = 0;
					menuLerpTime = Time.time;
					fewEnergyDialog = false;
					OH.isLowEnergy = false;
					numSelectedRoom = -1;
					menuType = -1;
				}
				
				if(OH.platformType==MonoGame.platform_PC){
				// Map editor and online play are offered only on PC.
				if(GUI.Button (new Rect(0.5f*ww,0.5f*hh,0.4f*ww,0.09f*hh),OH.Lang("Редактор карт","Editor")))
				{
					MODE = 3;
					oldMODE = 0;
					menuLerpTime = Time.time;
					menuType = -1;
				}
				
				if(GUI.Button (new Rect(0.5f*ww,0.6f*hh,0.4f*ww,0.09f*hh),"Сетевая игра"))
				{
					MODE = 4;
					oldMODE = 0;
					menuLerpTime = Time.time;
					fewEnergyDialog = false;
					OH.isLowEnergy = false;
					menuType = -1;
				}
				}
				
				} else if(menuType==1) {
					// Each shop entry opens mode 5 on a fixed tab: 0 hero stats, 2 weapons, 3
					// bank, and 1 energy (PC only).
					if(GUI.Button (new Rect(0.5f*ww,0.4f*hh,0.4f*ww,0.09f*hh),OH.Lang("Мой герой","My hero")))
					{
						MODE = 5;
						oldMODE = 0;
						charPagePanelType = 0;
						menuLerpTime = Time.time;
						menuType = -1;
					}
					if(GUI.Button (new Rect(0.5f*ww,0.5f*hh,0.4f*ww,0.09f*hh),OH.Lang("Оружие","Weapons")))
					{
						MODE = 5;
						oldMODE = 0;
						charPagePanelType = 2;
						menuLerpTime = Time.time;
						menuType = -1;
						// Clearing shopSelected keeps a weapon chosen on an earlier visit from
						// showing its detail panel when the tab opens.
						shopSelected = -1;
					}
					if(GUI.Button (new Rect(0.5f*ww,0.6f*hh,0.4f*ww,0.09f*hh),OH.Lang("Банк","Bank")))
					{
							MODE = 5;
							oldMODE = 0;
							charPagePanelType = 3;
							menuLerpTime = Time.time;
							menuType = -1;
					}
					if(OH.platformType==MonoGame.platform_PC)
					if(GUI.Button (new Rect(0.5f*ww,0.7f*hh,0.4f*ww,0.09f*hh),OH.Lang("Энергия","Energy")))
					{
						MODE = 5;
						oldMODE = 0;
						charPagePanelType = 1;
						menuLerpTime = Time.time;
						menuType = -1;
					}
				} else if(menuType==3){
				
				
				if(OH.platformType==MonoGame.platform_PC){
					// My clan (mode 10) asks OH to load clan data only when clanId is not -1, the
					// value the code uses for "no clan".
					if(GUI.Button (new Rect(0.5f*ww,0.4f*hh,0.4f*ww,0.09f*hh),"Мой клан"))
					{
						// oldMODE takes the current MODE here, not a fixed 0, so the camera moves
						// from wherever the menu is.
						oldMODE = MODE;
						MODE = 10;
						menuLerpTime = Time.time;
						
						fewEnergyDialog = false;
						OH.isLowEnergy = false;
						numSelectedRoom = -1;
						
						menuType = -1;
						
						if(OH.clanId!=-1)
						{
							OH.LoadMyClan();
						}
					}
					
					if(GUI.Button (new Rect(0.5f*ww,0.5f*hh,0.4f*ww,0.09f*hh),"Рейтинг"))
					{
						oldMODE = MODE;
						MODE = 12;
						menuLerpTime = Time.time;
						fewEnergyDialog = false;
						OH.isLowEnergy = false;
						numSelectedRoom = -1;
						
						menuType = -1;
					}
				}
				}
				
				// The admin button appears only for two fixed playerId values.
				if(OH.playerId==562189 || OH.playerId==20926762)
				if(GUI.Button (new Rect(0.35f*ww,0.76f*hh,0.2f*ww,0.09f*hh),"Админка")){
						MODE = 7;
						oldMODE = 0;
						menuLerpTime = Time.time;
				}
				
				if(OH.platformType==MonoGame.platform_PC){
				GUI.skin = OH.skinSmalerFont;
				// Online count shown from PhotonNetwork.countOfPlayers.
				GUI.Label(new Rect(0.88f*ww,0.8f*hh,0.12f*ww,0.05f*hh),"Онлайн:"+PhotonNetwork.countOfPlayers);
					
				// The friend strip fits as many 63 px slots as the width allows, keeping 68 px for
				// the arrows, and centres them. Example: ww = 1024 gives floor(956/63) = 15 slots
				// and dx = (1024 - 945)/2 = 39.5, so the left arrow sits at x = 3.5.
				int numFriendsBut = Mathf.FloorToInt((ww-68)/63);
				float dxFriendsBut = (ww - numFriendsBut*63)/2f;
				GUI.skin = OH.leftButFriendsGUI;
				if(GUI.Button (new Rect(dxFriendsBut-36,hh-92,34,92),"")){
						// The left arrow scrolls back one friend and stops at 0.
						if(friendListDelta>0) friendListDelta--;
				}
				GUI.skin = OH.rightButFriendsGUI;
				if(GUI.Button (new Rect(ww-dxFriendsBut+2,hh-92,34,92),"")){
						// The right arrow scrolls while more friends remain than the
						// numFriendsBut-1 friend slots can show. Example: 20 friends and 15 slots
						// allow a delta up to 6.
						if(OH.friendsList.Length-friendListDelta>numFriendsBut-1) friendListDelta++;
				}	
				GUI.skin = OH.skinSmalerFont;
				for(int i = 0;i<numFriendsBut;i++){
					// Slot 0 is always the invite button, which calls the page's InviteFrends
					// function. Friends start at slot 1.
					if(i==0){
						if(GUI.Button(new Rect(dxFriendsBut+63*i+5,hh-92+2,52,76),"")){
							UnityEngine.Screen.fullScreen = false;
							Application.ExternalCall("InviteFrends");
						}
						GUI.DrawTexture(new Rect(dxFriendsBut+63*i+7,hh-92+24,48,48),OH.addFriendTex);
						GUI.DrawTexture(new Rect(dxFriendsBut+63*i,hh-92,63,92),OH.friendsFrame);
					} else {
					// Slot i shows list position i-1 plus the scroll offset. friendsListRating
					// turns that position into the index used by the texture and level arrays.
					int numInFriends = i-1;
					if(numInFriends<OH.friendsListTex.Length)
					{
						if(GUI.Button(new Rect(dxFriendsBut+63*i+5,hh-92+2,52,76),"")){
							friendInfo = true;
							// Opens the info popup and starts the GetFriendInfo coroutine by name
							// with the chosen friend's index. The popup shows the friendInfo
							// fields.
							StartCoroutine("GetFriendInfo",OH.friendsListRating[numInFriends+friendListDelta]);
						}
						// The avatar is drawn only when a texture exists at that slot index, so
						// slots still loading show just the frame.
						if(OH.friendsListTex[numInFriends]!=null)
						GUI.DrawTexture(new Rect(dxFriendsBut+63*i+7,hh-92+24,48,48),OH.friendsListTex[OH.friendsListRating[numInFriends+friendListDelta]]);
					}
					GUI.DrawTexture(new Rect(dxFriendsBut+63*i,hh-92,63,92),OH.friendsFrame);
					// The level label is guarded by the length of friendsListLevel, separately
					// from the avatar check.
					if(numInFriends<OH.friendsListLevel.Length)
					GUI.Label(new Rect(dxFriendsBut+63*i+18,hh-92+66,25,23),""+OH.friendsListLevel[OH.friendsListRating[numInFriends+friendListDelta]]);
					}
				}
				}
		
				// Friend popup, drawn after the strip so that it covers it.
				if(friendInfo){

                    // The same box is drawn five times. Stacking the partly transparent
                    // backgrounds makes the popup dark enough to hide what lies behind it.
                    GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                    GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                    GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                    GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                    GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "Ваш друг");

				if(friendInfoTex!=null)
				GUI.DrawTexture(new Rect(0.5f*ww-32,0.35f*hh,64,64),friendInfoTex);
				// The text is built from the friendInfo fields, which stay as last filled until
				// another friend is clicked.
				string infoText = "";
				infoText = infoText + "Имя: " + friendInfoName;
				infoText = infoText + "\nid: " + friendInfoId;
				infoText = infoText + "\n\nУровень: " + friendInfoLevel;
				
				infoText = infoText + "\n\nМакс. здоровье: " + friendInfoMaxHealth;
				infoText = infoText + "\nМакс. защита: " + friendInfoMaxArmor;
				infoText = infoText + "\nСкорость: " + friendInfoSpeed;
				
					GUI.Label(new Rect(0.35f*ww,0.45f*hh,0.4f*ww,0.3f*hh),infoText);
			
					// Closing only hides the popup; the friendInfo values stay and are shown again
					// on the next open.
					if(GUI.Button (new Rect(0.4f*ww,0.7f*hh,0.2f*ww,0.05f*hh),"Закрыть"))
					{
						friendInfo = false;
					}
                }
			}
		}
		else
		if(MODE==1)
		{
			if(Time.time-menuLerpTime>1){
				GUI.skin = OH.skinSmalerFont;
				
				// With no room chosen, six rooms are shown in a 2-column, 3-row grid. Once a room
				// is chosen, its four maps are shown in a 2x2 grid.
				if(numSelectedRoom==-1){
				for(int i = 0;i<6;i++)
				{
					// Grid position: column i % 2 and row floor(i/2). Example: i = 5 is column 1,
					// row 2.
					float wi = i%2;
					float hi = Mathf.Floor(i/2f);
					GUI.skin = OH.campainSkin;
					// GUI.Button runs before the level test, so locked rooms are still drawn and
					// take clicks, but a click selects the room only if OH.level >=
					// roomsLevelToOpen[i].
					if(GUI.Button(new Rect(0.075f*ww+0.45f*ww*wi,0.15f*hh+0.25f*hh*hi,0.4f*ww,0.19f*hh),OH.roomsTex[i])&&OH.level>=OH.roomsLevelToOpen[i])
					{
						numSelectedRoom = i;
					}
					// Locked rooms get the lock overlay and a badge with the level they need.
					if(OH.level<OH.roomsLevelToOpen[i])
					{
						GUI.skin = OH.skinSmalerFont;
						GUI.DrawTexture(new Rect(0.31f*ww+0.45f*ww*wi,0.09f*hh+0.25f*hh*hi+0.19f*hh,0.15f*ww,0.05f*hh),OH.campainNeedLevelTex);
						GUI.DrawTexture(new Rect(0.075f*ww+0.45f*ww*wi,0.15f*hh+0.25f*hh*hi,0.4f*ww,0.19f*hh),OH.lockTex);
						// The trailing spaces in the label leave room for the level icon drawn
						// right after it.
						GUI.Label(new Rect(0.32f*ww+0.45f*ww*wi,0.095f*hh+0.25f*hh*hi+0.19f*hh,0.15f*ww,0.05f*hh),"Нужен "+OH.roomsLevelToOpen[i]+"     .");
						GUI.DrawTexture(new Rect(0.17f*ww+0.45f*ww*wi+0.24f*ww,0.095f*hh+0.25f*hh*hi+0.19f*hh,22,25),OH.levelTex);
					}
				}
				} else {
					for(int i = 0;i<4;i++)
					{
						float wi = i%2;
						float hi = Mathf.Floor(i/2f);
						// Maps are numbered four per room. Example: room 2, slot 3 is map 2*4 + 3
						// = 11, which indexes levelsTex and is passed to StartOnlineCampain.
						int mapNum = numSelectedRoom*4+i;
						
						GUI.skin = OH.campainSkin;
						if(GUI.Button(new Rect(0.075f*ww+0.45f*ww*wi,0.15f*hh+0.25f*hh*hi,0.4f*ww,0.19f*hh),OH.levelsTex[mapNum]))
						{
							// OH.rooms[room] is the highest map slot open in that room. A slot i
							// is playable when i <= that value, and higher slots get the lock
							// overlay below.
							if(OH.rooms[numSelectedRoom]>=i){
							int energyInt = Mathf.Min(OH.maxEnergy,OH.energy + (int)((OH.energyInHour+OH.clanEnergyBonus)*(Time.time - OH.timeOfLastUseEnergy)/3600));
							// A map costs at least 10 of the recomputed energy unless the player
							// is VIP. Without enough energy the low-energy dialog opens and
							// remembers the map.
							if(energyInt>=10 || OH.isVIP) {
								CS.Clear();
								// Sets a battle deadline 600 s from now and sends the
								// "begincampain" stat before the campaign starts.
								OH.timeOfEndRandomBattle = Time.time+600;
								OH.SendStat("begincampain");
								StartOnlineCampain(mapNum);
							} else {
								// fewEnergyNumLevel holds the map so that the dialog's play button
								// can start it later.
								fewEnergyDialog = true;
								fewEnergyNumLevel = mapNum;
							}
							}
						}
						if(OH.rooms[numSelectedRoom]<i){
							GUI.DrawTexture(new Rect(0.075f*ww+0.45f*ww*wi,0.15f*hh+0.25f*hh*hi,0.4f*ww,0.19f*hh),OH.lockTex);
						}
					}
				}
				
				GUI.skin = OH.skin;
				if(GUI.Button(new Rect(0.8f*ww,0.9f*hh,0.15f*ww,0.1f*hh),OH.Lang("Назад","Back")))
				{
					// Back first returns from the map grid to the room grid, and only from the
					// room grid back to the hub.
					if(numSelectedRoom==-1){
					MODE = 0;
					oldMODE = 1;
					menuLerpTime = Time.time;
					} else numSelectedRoom = -1;
					
				}
				
				// Low-energy dialog. Its text lists the penalties that apply when the player plays
				// anyway.
				if(fewEnergyDialog)
				{
					GUI.Box(new Rect(0.2f*ww,0.5f*hh,0.6f*ww,0.3f*hh),"");
					GUI.Box(new Rect(0.2f*ww,0.5f*hh,0.6f*ww,0.3f*hh),"");
					GUI.Box(new Rect(0.2f*ww,0.5f*hh,0.6f*ww,0.3f*hh),"У вас мало энергии. Накладываются следующие ограничения: \nПауза перед респаунами  = 2 мин.\nЗаработок очков и денег в конце уровня уменьшается в 5 раз.");
					// Raising energy opens tab 1 of the hero page. oldMODE is set to the current
					// mode so that the camera moves from here.
					if(GUI.Button(new Rect(0.22f*ww,0.7f*hh,0.3f*ww,0.08f*hh),"Увеличить энергию")){
						oldMODE = MODE;
						MODE = 5;
						menuLerpTime = Time.time;
						charPagePanelType = 1;
					}
					if(GUI.Button(new Rect(0.55f*ww,0.7f*hh,0.2f*ww,0.08f*hh),"Играть")){
						// Playing anyway sets isLowEnergy and starts the map stored when the
						// dialog opened.
						OH.isLowEnergy = true;
						
						CS.Clear();
						OH.timeOfEndRandomBattle = Time.time+600;
						
						StartOnlineCampain(fewEnergyNumLevel);
					}
				}
			}
		}
		else
		if(MODE==2)
		{
			if(Time.time-menuLerpTime>1){
				
				for (int m = 0; m < 20 ; m++ )
	    		{
	           		// Twenty maps in 4 columns and 5 rows: column m % 4, row m / 4 (integer
	           		// division, so the Floor changes nothing).
	           		float xMap = 0.05f*ww+m%4*0.17f*ww;
					float yMap = 0.25f*hh+Mathf.Floor(m/4)*0.12f*hh;
					// Maps up to and including singleLevelsDone are open, so the first map not yet
					// completed is playable and the ones after it are shown as disabled boxes.
					if(m<=OH.singleLevelsDone)
					{
						GUI.skin = OH.campainSkin;
						// Starting a map stores its number and the "SC" game type, then loads the
						// Battle scene.
						if(GUI.Button(new Rect(xMap,yMap,0.16f*ww,0.1f*hh),OH.MH.campainMapsNames[m]))
						{
							OH.campainNumMap = m;
							OH.gameType = "SC";
							Application.LoadLevel("Battle");
						}
					} else {
						GUI.skin = OH.skinSmalerFont;
						GUI.Box(new Rect(xMap,yMap,0.16f*ww,0.1f*hh),OH.MH.campainMapsNames[m]);
					}
	    		}
				GUI.skin = OH.skinSmalerFont;
				// Bonus column: one bonus map opens for every four single maps done.
				GUI.DrawTexture(new Rect(0.75f*ww,0.15f*hh,0.19f*ww,0.7f*hh),OH.bonusLevelsDialog);
				for (int m = 0; m < 5 ; m++ )
	    		{
	           		float xMap = 0.76f*ww;
					float yMap = 0.25f*hh+m*0.12f*hh;
					// Example: singleLevelsDone = 9 gives floor(9/4) = 2, so bonus maps 0 and 1
					// are open.
					if(Mathf.FloorToInt(OH.singleLevelsDone/4f)>m)
					{
						GUI.skin = OH.emptySkin;
						if(GUI.Button(new Rect(xMap,yMap,0.16f*ww,0.1f*hh),OH.bonusLevelsTex[m]))
						{
							OH.bonusNumMap = m;
							OH.gameType = "BG";
							// Bonus maps get their time limit from MH.bonusLevelTime, indexed by
							// bonusNumMap.
							OH.timeOfEndRandomBattle = Time.time+OH.MH.bonusLevelTime[OH.bonusNumMap];
							Application.LoadLevel("Battle");
						}
						// The done overlay depends on OH.rooms[m] being at least 5.
						if(OH.rooms[m]>=5)
						GUI.DrawTexture(new Rect(xMap,yMap,0.16f*ww,0.1f*hh),OH.bonusLevelDone);
						
					} else {
						GUI.skin = OH.skinSmalerFont;
						// Locked bonus maps draw their texture with an empty box on top and take
						// no clicks.
						GUI.DrawTexture(new Rect(xMap,yMap,0.16f*ww,0.1f*hh),OH.bonusLevelsTex[m]);
						GUI.Box(new Rect(xMap,yMap,0.16f*ww,0.1f*hh),"");
					}
	    		}
				
				GUI.skin = OH.skin;
				if(GUI.Button(new Rect(0.8f*ww,0.85f*hh,0.15f*ww,0.1f*hh),OH.Lang("Назад","Back")))
				{
					MODE = 0;
					oldMODE = 2;
					menuLerpTime = Time.time;
				}
			}
		}
		else
		if(MODE==3)
		{// РЕДАКТОР КАРТ
			if(Time.time-menuLerpTime>1){
				
				// The map editor opens at level 5 or for three fixed playerId values. Everyone
				// else sees the level notice further down.
				if(OH.level>=5||OH.playerId==20926762 || OH.playerId==562189 || OH.playerId==44996136)
				{
					
					// Shows the current size cap from mapSizeByLevel, indexed by maxMapSizeLevel,
					// which ranges 0 to 2.
					GUI.Box(new Rect(0.2f*ww,0.1f*hh,0.6f*ww,0.15f*hh),"Максимальный размер карты: "+OH.mapSizeByLevel[OH.maxMapSizeLevel]);
					
					// Upgrades are offered while maxMapSizeLevel is below 2; the price of the next
					// step is mapSizeByLevelPrice at the current level.
					if(OH.maxMapSizeLevel<2){
					// A click takes effect only if spec money covers the price. Otherwise the
					// button does nothing and the shortage prompt below is shown.
					if(GUI.Button(new Rect(0.25f*ww,0.16f*hh,0.5f*ww,0.05f*hh),"Увеличить до "+OH.mapSizeByLevel[OH.maxMapSizeLevel+1]+" за "+OH.mapSizeByLevelPrice[OH.maxMapSizeLevel]+"           "))
					if(OH.specMoney>=OH.mapSizeByLevelPrice[OH.maxMapSizeLevel])
					{
					OH.specMoney -= OH.mapSizeByLevelPrice[OH.maxMapSizeLevel];
					OH.maxMapSizeLevel++;
					OH.SaveCharParams();
					}
						// The spec-money icon fills the gap left by the trailing spaces in the
						// button label.
						GUI.DrawTexture(new Rect(0.69f*ww,0.16f*hh,40,30),OH.specMoneyTex);
					} else {
						GUI.Box(new Rect(0.2f*ww,0.16f*hh,0.6f*ww,0.1f*hh),"Вы можете строить карты маскимального размера");
					}
						
					
					// Shortage prompt with a link to the bank tab. oldMODE = 3 makes the camera
					// move from the editor pose.
					if(OH.specMoney<OH.mapSizeByLevelPrice[OH.maxMapSizeLevel])
					{
						GUI.skin = OH.skinSmalerFont;
						GUI.Label(new Rect(0.3f*ww,0.21f*hh,0.3f*ww,0.03f*hh),"У вас не хватает     ");
						GUI.DrawTexture(new Rect(0.47f*ww,0.21f*hh,25,20),OH.specMoneyTex);
						if(GUI.Button(new Rect(0.55f*ww,0.21f*hh,0.1f*ww,0.03f*hh),"Купить"))
						{
							MODE = 5;
							oldMODE = 3;
							menuLerpTime = Time.time;
							charPagePanelType = 3;
						}
						GUI.skin = OH.skin;
					}
					
					GUI.skin = OH.skin;
					// One button per saved map. The label shows the name and mapsPrice, which
					// appears after the word for size.
					for(int m=0;m<OH.numMaps;m++)
					{
						if(GUI.Button(new Rect(0.2f*ww,0.3f*hh+m*0.1f*hh,0.6f*ww,0.08f*hh),OH.mapsName[m]+"  Размер:"+OH.mapsPrice[m]))
						{
							OH.mapEditorMode = 0;
							// Each player has five map id slots: id = playerId*5 + m. Example:
							// player 1000, map 2 gives id 5002.
							OH.mapEditorMapId = OH.playerId*5+m;
							OH.mapEditorMapNum = m;
							Application.LoadLevel("EditorScene");
						}
					}
					// The && stops the create button from being drawn once five maps exist, which
					// matches the five id slots per player.
					if(OH.numMaps<5 && GUI.Button(new Rect(0.2f*ww,0.3f*hh+OH.numMaps*0.1f*hh,0.6f*ww,0.08f*hh),"Создать новую карту"))
					{
						// The new map is taken to be the last slot, numMaps-1, once CreateNewMap
						// and SaveMapsHeader have run, and its id is built from that slot.
						OH.CreateNewMap();
						OH.SaveMapsHeader();
						OH.mapEditorMode = 0;
						OH.mapEditorMapId = OH.playerId*5+OH.numMaps-1;
						OH.mapEditorMapNum = OH.numMaps-1;
						Application.LoadLevel("EditorScene");
					}
				} else {
					GUI.skin = OH.skin;
					GUI.Box(new Rect(0.2f*ww,0.3f*hh,0.6f*ww,0.1f*hh),"Для создания своих карт требуется 5 уровень. Ваш уровень: "+OH.level);
					if(GUI.Button(new Rect(0.4f*ww,0.45f*hh,0.2f*ww,0.05f*hh),"В Бой!"))
					{
						// Below level 5 the battle button sends offline players to single maps
						// (mode 2) and online players to the campaign (mode 1).
						if(PhotonNetwork.offlineMode) MODE = 2;
						else MODE = 1;
						oldMODE = 3;
						menuLerpTime = Time.time;
					}
				}
				if(GUI.Button(new Rect(0.8f*ww,0.85f*hh,0.15f*ww,0.1f*hh),"Назад"))
				{
					MODE = 0;
					oldMODE = 3;
					menuLerpTime = Time.time;
				}
			}
		}
		else
		if(MODE==4)
		{// ОНЛАЙН ИГРА
			if(Time.time-menuLerpTime>1){
				// The toolbar switches between joining rooms (0) and creating one (1).
				joinCreateGame = GUI.Toolbar(new Rect(0.2f*ww,0.07f*ww,0.6f*ww,0.08f*hh),joinCreateGame, joinCreateGameStr);
				if(joinCreateGame==0)
				{
					if(GUI.Button(new Rect(0.35f*ww,0.2f*hh,0.3f*ww,0.08f*hh),"Быстрый бой!"))
					{
						// Quick battle uses the same energy rule as the campaign: 10 energy or
						// VIP.
						int energyInt = Mathf.Min(OH.maxEnergy,OH.energy + (int)((OH.energyInHour+OH.clanEnergyBonus)*(Time.time - OH.timeOfLastUseEnergy)/3600));
						if(energyInt>=10 || OH.isVIP) {
							OH.SendStat("fastgame");
							StartOnlineBattleRandom();
						} else {
							fewEnergyDialog = true;
						}
							
					}
					
					// Lobby low-energy dialog. No map is stored here; playing anyway starts a
					// random battle.
					if(fewEnergyDialog)
				{
					GUI.Box(new Rect(0.2f*ww,0.3f*hh,0.6f*ww,0.3f*hh),"");
					GUI.Box(new Rect(0.2f*ww,0.3f*hh,0.6f*ww,0.3f*hh),"");
					GUI.Box(new Rect(0.2f*ww,0.3f*hh,0.6f*ww,0.3f*hh),"У вас мало энергии. Накладываются следующие ограничения: \nПауза перед респаунами  = 2 мин.\nЗаработок очков и денег в конце уровня уменьшается в 5 раз.");
					if(GUI.Button(new Rect(0.22f*ww,0.5f*hh,0.3f*ww,0.08f*hh),"Увеличить энергию")){
						oldMODE = MODE;
						MODE = 5;
						menuLerpTime = Time.time;
						charPagePanelType = 1;
					}
					if(GUI.Button(new Rect(0.55f*ww,0.5f*hh,0.2f*ww,0.08f*hh),"Играть")){
						OH.isLowEnergy = true;
						
						CS.Clear();
						
						StartOnlineBattleRandom();
					}
				}
					
					// Photon's room list is read on every pass and filtered by the fields in each
					// room name.
					RoomInfo[] roomList = PhotonNetwork.GetRoomList();
					int numShownRooms = 0;
	   				for(int i=0;i<roomList.Length;i++)
	   				{
					// Room names are '^'-separated: "MCB", "OL", "melee", map id, creator id,
					// encoded creator name and encoded game name. This is the format the create
					// button below writes. Convert.ToInt32 throws on a field that is not numeric.
					string[] roomName = roomList[i].name.Split ('^');
					if(roomName[0]=="MCB" && roomName[1]=="OL" && roomName[2]=="melee"){
					
					int creatorId = System.Convert.ToInt32(roomName[4]);
					int roomMapId = System.Convert.ToInt32(roomName[3]);
					print(roomMapId);
					// Names are stored with OH.CodeRussianName and read back with
					// OH.DecodeRussianName.
					string creatorName = OH.DecodeRussianName(roomName[5]);
					string gameName = OH.DecodeRussianName(roomName[6]);
					
					// Only rooms whose map id is between -10010 and -10000 are listed.
					if(roomMapId>=-10010 && roomMapId<=-10000){
							GUI.skin = OH.skinSmalerFont;
							// The button label shows the game name, the creator and the player
							// count. A click joins only if the room is not full.
							if(GUI.Button(new Rect(0.1f*ww,0.3f*hh+0.06f*hh*numShownRooms,0.8f*ww,0.05f*hh),gameName+"    Создал:"+creatorName + "   "+roomList[i].playerCount + "/" + roomList[i].maxPlayers))
							if(roomList[i].playerCount<roomList[i].maxPlayers){
							// tryingToConnect makes the wait box replace the screen. The game
							// type, the map id and a 600 s deadline are set before JoinRoom.
							tryingToConnect = true;
							OH.timeOfEndRandomBattle = Time.time+600;
						
							OH.gameType = "OL";
							OH.onlineMapId = roomMapId;
							OH.SendStat("begindeathmatch");
							PhotonNetwork.JoinRoom(roomList[i].name);
							}
						// The row counter advances for every listed room, clicked or not, so rows
						// are spaced 0.06*hh apart.
						numShownRooms++;
					}
					}
					}
					
					// Notice that online rewards are five times lower than in the campaign.
					GUI.Box(new Rect(0.1f*ww,0.85f*hh,0.8f*ww,0.15f*hh),"Внимание!\nВ сетевой игре опыта и денег получается в 5 раз меньше, чем в кампании.");
					
				} else {
					// The map list is reloaded only when the map type changes. Each of the four
					// branches passes the same value, so only types 0 to 3 reload.
					int prevChoseTypeMaps = choseTypeMaps;
					choseTypeMaps = GUI.SelectionGrid(new Rect(0.05f*ww,0.2f*hh,0.2f*ww,0.45f*hh),choseTypeMaps,choseTypeMapsStr,1);
					
					if(choseTypeMaps!=prevChoseTypeMaps)
					{
						if(choseTypeMaps==0) UpdateMapsList(choseTypeMaps);
						if(choseTypeMaps==1) UpdateMapsList(choseTypeMaps);
						if(choseTypeMaps==2) UpdateMapsList(choseTypeMaps);
						if(choseTypeMaps==3) UpdateMapsList(choseTypeMaps);
					}
					
					GUI.skin = OH.skinSmalerFont;
					
					// The map grid is drawn only when the list has entries. chosenMap stays -1
					// until the player picks a map.
					if(mapsListName.Length!=0)
					chosenMap = GUI.SelectionGrid(new Rect(0.4f*ww,0.2f*hh,0.5f*ww,0.55f*hh),chosenMap,mapsListName,1);
					
					GUI.skin = OH.skin;
					GUI.Box(new Rect(0*ww,0.8f*hh,1*ww,0.2f*hh),"Параметры создаваемой игры");
					// The create controls appear only once a map is chosen.
					if(chosenMap==-1) GUI.Label(new Rect(0.05f*ww,0.85f*hh,0.5f*ww,0.05f*hh),"Карта: выберите карту для игры"); else {
					GUI.Label(new Rect(0.05f*ww,0.85f*hh,0.5f*ww,0.05f*hh),"Карта: "+mapsListName[chosenMap]);
					
					GUI.Label(new Rect(0.05f*ww,0.9f*hh,0.5f*ww,0.05f*hh),"Название игры:");
					// The game name is capped at 32 characters by TextField.
					newMapName = GUI.TextField(new Rect(0.26f*ww,0.9f*hh,0.4f*ww,0.05f*hh),newMapName,32);
						if(GUI.Button(new Rect(0.8f*ww,0.9f*hh,0.15f*ww,0.05f*hh),"Начать!"))
						{
							tryingToConnect = true;
							OH.timeOfEndRandomBattle = Time.time+600;
							
							OH.gameType = "OL";
							OH.onlineMapId = mapsListId[chosenMap];
							OH.SendStat("startdeathmatch");
							// The name is built in the format the join tab parses, and the room is
							// created visible and open with maxPlayersOnline slots.
							PhotonNetwork.CreateRoom("MCB^OL^melee^"+mapsListId[chosenMap]+"^"+OH.playerId+"^"+OH.CodeRussianName(OH.heroName)+"^"+OH.CodeRussianName(newMapName),true,true,maxPlayersOnline);

						}
					}
					
				}
				
				// Back is drawn on both tabs of the lobby.
				if(GUI.Button(new Rect(0.05f*ww,0.7f*hh,0.2f*ww,0.05f*hh),"Назад"))
				{
					MODE = 0;
					oldMODE = 4;
					menuLerpTime = Time.time;
				}
			}
		}
		else
		if(MODE==5)
		{
			if(Time.time-menuLerpTime>1){
				
				GUI.skin = OH.skinSmalerFont;
				// "Next" buttons only preview: they step the index, wrap to 0 at the end of the
				// array and send the whole outfit to the preview hero. Nothing changes in OH until
				// a put-on or buy button is pressed.
				if(GUI.Button(new Rect(0.01f*ww,0.45f*hh,0.28f*ww,0.05f*hh),OH.Lang("Другой скин","Next skin")))
				{
					selectedSkin++;
					if(selectedSkin>=OH.heroSkins.Length) selectedSkin = 0;
					// The message argument is skin^head^body^legs. Example: skin 2, head 0, body
					// 1, legs 3 is sent as "2^0^1^3".
					myHero.SendMessage("ChangeSkinPlayer",selectedSkin+"^"+selectedHead+"^"+selectedBody+"^"+selectedLegs);
				}
				// For an owned skin the button shows either "on me" or a put-on button that sets
				// playerItemNumSkin and calls OH.ChangeSkin.
				if(OH.playerItemsSkin[selectedSkin]) {
					if(OH.playerItemNumSkin==selectedSkin){
						GUI.Box(new Rect(0.01f*ww,0.5f*hh,0.15f*ww,0.07f*hh),OH.Lang("Одето","On me"));
					} else if(GUI.Button(new Rect(0.01f*ww,0.5f*hh,0.15f*ww,0.05f*hh),OH.Lang("Одеть","Put on"))){
						OH.playerItemNumSkin = selectedSkin;
						OH.ChangeSkin();
					}
				} else {
					print(selectedSkin);
					// An unowned skin can be bought only when spec money covers heroSkinsPrice.
					// Otherwise a "not enough" box is shown, and the price is shown in both cases.
					if(OH.heroSkinsPrice[selectedSkin]<=OH.specMoney){
					if(GUI.Button(new Rect(0.01f*ww,0.5f*hh,0.15f*ww,0.05f*hh),OH.Lang("Купить","Buy"))){
						// Buying spends the price, marks the item owned and wears it at once.
						OH.specMoney -= OH.heroSkinsPrice[selectedSkin];
						OH.playerItemNumSkin = selectedSkin;
						OH.playerItemsSkin[selectedSkin] = true;
						OH.ChangeSkin();
					}
					} else {
						GUI.Box(new Rect(0.01f*ww,0.5f*hh,0.15f*ww,0.05f*hh),OH.Lang("Не хватает","Not enougth"));
					}
					GUI.Label(new Rect(0.2f*ww,0.5f*hh,0.1f*ww,0.05f*hh),""+OH.heroSkinsPrice[selectedSkin]);
					GUI.DrawTexture(new Rect(0.23f*ww,0.5f*hh,40,30),OH.specMoneyTex);
				}
					
				// Head items follow the skin pattern, with itemsHeadGO, itemsHeadPriceGO and
				// playerItemsHead.
				if(GUI.Button(new Rect(0.01f*ww,0.34f*hh,0.28f*ww,0.05f*hh),OH.Lang("Другой убор","Next hat")))
				{
					selectedHead++;
					if(selectedHead>=OH.itemsHeadGO.Length) selectedHead = 0;
					myHero.SendMessage("ChangeSkinPlayer",selectedSkin+"^"+selectedHead+"^"+selectedBody+"^"+selectedLegs);
				}
				if(OH.playerItemsHead[selectedHead]) {
					if(OH.playerItemNumHead==selectedHead){
						GUI.Box(new Rect(0.01f*ww,0.39f*hh,0.15f*ww,0.05f*hh),OH.Lang("Одето","On me"));
					} else if(GUI.Button(new Rect(0.01f*ww,0.39f*hh,0.15f*ww,0.05f*hh),OH.Lang("Одеть","Put on"))){
						OH.playerItemNumHead = selectedHead;
						OH.ChangeSkin();
					}
				} else {
					print(selectedHead);
					if(OH.itemsHeadPriceGO[selectedHead]<=OH.specMoney){
					if(GUI.Button(new Rect(0.01f*ww,0.39f*hh,0.15f*ww,0.05f*hh),OH.Lang("Купить","Buy"))){
						OH.specMoney -= OH.itemsHeadPriceGO[selectedHead];
						OH.playerItemNumHead = selectedHead;
						OH.playerItemsHead[selectedHead] = true;
						OH.ChangeSkin();
					}
					} else {
						GUI.Box(new Rect(0.01f*ww,0.39f*hh,0.15f*ww,0.07f*hh),OH.Lang("Не хватает","Not enougth"));
					}
					GUI.Label(new Rect(0.2f*ww,0.39f*hh,0.1f*ww,0.05f*hh),""+OH.itemsHeadPriceGO[selectedHead]);
					GUI.DrawTexture(new Rect(0.23f*ww,0.39f*hh,40,30),OH.specMoneyTex);
				}
				
				// Body items follow the same pattern, with itemsBodyGO and its price and ownership
				// arrays.
				if(GUI.Button(new Rect(0.01f*ww,0.23f*hh,0.28f*ww,0.05f*hh),OH.Lang("Другая одежда","Next clothes")))
				{
					selectedBody++;
					if(selectedBody>=OH.itemsBodyGO.Length) selectedBody = 0;
					myHero.SendMessage("ChangeSkinPlayer",selectedSkin+"^"+selectedHead+"^"+selectedBody+"^"+selectedLegs);
				}
				if(OH.playerItemsBody[selectedBody]) {
					if(OH.playerItemNumBody==selectedBody){
						GUI.Box(new Rect(0.01f*ww,0.28f*hh,0.15f*ww,0.05f*hh),OH.Lang("Одето","On me"));
					} else if(GUI.Button(new Rect(0.01f*ww,0.28f*hh,0.15f*ww,0.05f*hh),OH.Lang("Одеть","Put on"))){
						OH.playerItemNumBody = selectedBody;
						OH.ChangeSkin();
					}
				} else {
					print(selectedBody);
					if(OH.itemsBodyPriceGO[selectedBody]<=OH.specMoney){
					if(GUI.Button(new Rect(0.01f*ww,0.28f*hh,0.15f*ww,0.05f*hh),OH.Lang("Купить","Buy"))){
						OH.specMoney -= OH.itemsBodyPriceGO[selectedBody];
						OH.playerItemNumBody = selectedBody;
						OH.playerItemsBody[selectedBody] = true;
						OH.ChangeSkin();
					}
					} else {
						GUI.Box(new Rect(0.01f*ww,0.28f*hh,0.15f*ww,0.05f*hh),OH.Lang("Не хватает","Not enougth"));
					}
					GUI.Label(new Rect(0.2f*ww,0.28f*hh,0.1f*ww,0.05f*hh),""+OH.itemsBodyPriceGO[selectedBody]);
					GUI.DrawTexture(new Rect(0.23f*ww,0.28f*hh,40,30),OH.specMoneyTex);
				}
				
				// Leg items follow the same pattern, with itemsLegsGO and its price and ownership
				// arrays.
				if(GUI.Button(new Rect(0.01f*ww,0.12f*hh,0.28f*ww,0.05f*hh),OH.Lang("Другие боты","Next boots")))
				{
					selectedLegs++;
					if(selectedLegs>=OH.itemsLegsGO.Length) selectedLegs = 0;
					myHero.SendMessage("ChangeSkinPlayer",selectedSkin+"^"+selectedHead+"^"+selectedBody+"^"+selectedLegs);
				}
				if(OH.playerItemsLegs[selectedLegs]) {
					if(OH.playerItemNumLegs==selectedLegs){
						GUI.Box(new Rect(0.01f*ww,0.17f*hh,0.15f*ww,0.05f*hh),OH.Lang("Одето","On me"));
					} else if(GUI.Button(new Rect(0.01f*ww,0.17f*hh,0.15f*ww,0.05f*hh),OH.Lang("Одеть","Put on"))){
						OH.playerItemNumLegs = selectedLegs;
						OH.ChangeSkin();
					}
				} else {
					print(selectedLegs);
					if(OH.itemsLegsPriceGO[selectedLegs]<=OH.specMoney){
					if(GUI.Button(new Rect(0.01f*ww,0.17f*hh,0.15f*ww,0.05f*hh),OH.Lang("Купить","Buy"))){
						OH.specMoney -= OH.itemsLegsPriceGO[selectedLegs];
						OH.playerItemNumLegs = selectedLegs;
						OH.playerItemsLegs[selectedLegs] = true;
						OH.ChangeSkin();
					}
					} else {
						GUI.Box(new Rect(0.01f*ww,0.17f*hh,0.15f*ww,0.05f*hh),OH.Lang("Не хватает","Not enougth"));
					}
					GUI.Label(new Rect(0.2f*ww,0.17f*hh,0.1f*ww,0.05f*hh),""+OH.itemsLegsPriceGO[selectedLegs]);
					GUI.DrawTexture(new Rect(0.23f*ww,0.17f*hh,40,30),OH.specMoneyTex);
				}
				
				// Background panel for the tab content.
				GUI.Box(new Rect(0.3f*ww,0.1f*hh,0.65f*ww,0.75f*hh),"");
				
				// Tab labels come from charPagePanel on PC and charPagePanelEng on Android. Tab
				// indices: 0 stats, 1 energy, 2 weapons, 3 bank.
				if(OH.platformType==MonoGame.platform_PC)
				charPagePanelType = GUI.Toolbar(new Rect(0.3f*ww,0.1f*hh,0.65f*ww,0.09f*hh), charPagePanelType, charPagePanel);
				else if(OH.platformType==MonoGame.platform_Android)
				charPagePanelType = GUI.Toolbar(new Rect(0.3f*ww,0.1f*hh,0.65f*ww,0.09f*hh), charPagePanelType, charPagePanelEng);
		
				if(charPagePanelType==0)
				{
					
					GUI.skin = OH.skin;
					GUI.skin = OH.skinSmalerFont;
					
					GUI.Label(new Rect(0.31f*ww,0.25f*hh,0.25f*ww,0.05f*hh),OH.Lang("Макс. здоровье: ","Max. health: ") + OH.maxHealth);
					
					// Each stat maps to 0 to 7 upgrade steps; here 10 health per step above 100.
					// Example: maxHealth 140 gives 4 steps.
					int statStars = (OH.maxHealth-100)/10;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				// Star textures: bought steps are grey for the first four and gold after
	    				// that, and steps not bought are empty grey or empty gold on the same
	    				// split.
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.25f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.25f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.25f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.25f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			// The price of the next step is propPrices[steps], so the array needs at least
	    			// 7 entries.
	    			int nPrice;
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				// Steps 0 to 3 cost money and steps 4 to 6 cost spec money. Example:
	    				// maxHealth 150 has 5 steps, so the next one costs propPrices[5] in spec
	    				// money.
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.25f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )"))
	    				{
	    					OH.money -= nPrice;
	    					OH.maxHealth += 10;
	    					// Each bought step is saved at once through SaveCharParams.
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				// When the player cannot pay, the same label is drawn as a box that takes
	    				// no clicks.
	    				GUI.Box(new Rect(0.72f*ww,0.25f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.25f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.25f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )"))
	    				{
	    					OH.specMoney -= nPrice;
	    					OH.maxHealth += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.25f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.25f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				// At 7 steps the stat is capped and shows the maximum box.
	    				GUI.Box(new Rect(0.72f*ww,0.25f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			
					GUI.Label(new Rect(0.31f*ww,0.3f*hh,0.25f*ww,0.05f*hh),OH.Lang("Макс. броня: ","Max. armor: ") + OH.maxArmor);
					
					// Armor uses the health scale: 10 per step above 100.
					statStars = (OH.maxArmor-100)/10;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.3f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.3f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.3f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.3f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.3f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.money -= nPrice;
	    					OH.maxArmor += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.3f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.3f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.3f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.specMoney -= nPrice;
	    					OH.maxArmor += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.3f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.3f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				GUI.Box(new Rect(0.72f*ww,0.3f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			
					GUI.Label(new Rect(0.31f*ww,0.35f*hh,0.25f*ww,0.05f*hh),OH.Lang("Скорость: ","Speed: ") + OH.speed);
					
					// Speed: 1 per step above 10. Example: speed 13 has 3 steps.
					statStars = (OH.speed-10)/1;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.35f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.35f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.35f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.35f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.35f*hh,0.2f*ww,0.05f*hh),"+1 ( "+ nPrice +"           )")){
	    					OH.money -= nPrice;
	    					OH.speed += 1;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.35f*hh,0.2f*ww,0.05f*hh),"+1 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.35f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.35f*hh,0.2f*ww,0.05f*hh),"+1 ( "+ nPrice +"           )")){
	    					OH.specMoney -= nPrice;
	    					OH.speed += 1;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.35f*hh,0.2f*ww,0.05f*hh),"+1 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.35f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				GUI.Box(new Rect(0.72f*ww,0.35f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			
	    			GUI.Label(new Rect(0.31f*ww,0.4f*hh,0.25f*ww,0.05f*hh),OH.Lang("Уменьшение урона: ","Reduce damage: ") + OH.reduceDamage+"%");
					
					// Damage reduction: 2 percent per step from 0. Example: 8% has 4 steps, so the
					// next one costs spec money.
					statStars = OH.reduceDamage/2;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.4f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.4f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.4f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.4f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.4f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )")){
	    					OH.money -= nPrice;
	    					OH.reduceDamage += 2;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.4f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.4f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.4f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )")){
	    					OH.specMoney -= nPrice;
	    					OH.reduceDamage += 2;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.4f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.4f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				GUI.Box(new Rect(0.72f*ww,0.4f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			
					GUI.Label(new Rect(0.31f*ww,0.5f*hh,0.25f*ww,0.05f*hh),OH.Lang("Макс. воздуха: ","Max. air: ") + OH.maxAir);
					
					// Air uses 10 per step above 100.
					statStars = (OH.maxAir-100)/10;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.5f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.5f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.5f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.5f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.5f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.money -= nPrice;
	    					OH.maxAir += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.5f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.5f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.5f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.specMoney -= nPrice;
	    					OH.maxAir += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.5f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.5f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				GUI.Box(new Rect(0.72f*ww,0.5f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			
	    			GUI.Label(new Rect(0.31f*ww,0.55f*hh,0.25f*ww,0.05f*hh),OH.Lang("Защита от кислоты: ","Acid armor: ") + OH.maxAntiAcid);
					
					// Acid protection uses 10 per step above 100.
					statStars = (OH.maxAntiAcid-100)/10;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.55f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.55f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.55f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.55f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.55f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.money -= nPrice;
	    					OH.maxAntiAcid += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.55f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.55f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.55f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.specMoney -= nPrice;
	    					OH.maxAntiAcid += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.55f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.55f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				GUI.Box(new Rect(0.72f*ww,0.55f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			
	    			GUI.Label(new Rect(0.31f*ww,0.6f*hh,0.25f*ww,0.05f*hh),OH.Lang("Защита от лавы: ","Lava armor: ") + OH.maxAntiLava);
					
					// Lava protection uses 10 per step above 100.
					statStars = (OH.maxAntiLava-100)/10;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.6f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.6f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.6f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.6f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.6f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.money -= nPrice;
	    					OH.maxAntiLava += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.6f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.6f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.6f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )")){
	    					OH.specMoney -= nPrice;
	    					OH.maxAntiLava += 10;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.6f*hh,0.2f*ww,0.05f*hh),"+10 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.6f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				GUI.Box(new Rect(0.72f*ww,0.6f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			
	    			GUI.Label(new Rect(0.31f*ww,0.65f*hh,0.25f*ww,0.05f*hh),OH.Lang("Макс. топлива: ","Max. fuel: ") + OH.maxFuel);
					
					// Fuel: 2 per step above 10. Example: maxFuel 16 has 3 steps.
					statStars = (OH.maxFuel-10)/2;
					for (int i = 0; i < 7 ; i++ )
	    			{
	    				if(i<statStars&&i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.65f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGrey);
						else if(i<statStars)
	    				GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.65f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starGold);
	    				else if(i<4)
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.65f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmpty);
						else
						GUI.DrawTexture(new Rect(0.53f*ww+0.027f*ww*i,0.65f*hh+0.005f*hh,0.027f*ww,0.027f*hh),OH.starEmptyGold);
	    			}
	    			if(statStars<7){
	    				nPrice = OH.propPrices[statStars];
	    				if(statStars<4){
	    				if(nPrice<=OH.money){
	    				if(GUI.Button(new Rect(0.72f*ww,0.65f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )")){
	    					OH.money -= nPrice;
	    					OH.maxFuel += 2;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.65f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.65f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
	    				} else {
	    				if(nPrice<=OH.specMoney){
	    				if(GUI.Button(new Rect(0.72f*ww,0.65f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )")){
	    					OH.specMoney -= nPrice;
	    					OH.maxFuel += 2;
	    					OH.SaveCharParams();
	    				}
	    				} else {
	    				GUI.Box(new Rect(0.72f*ww,0.65f*hh,0.2f*ww,0.05f*hh),"+2 ( "+ nPrice +"           )");
	    				}
	    				GUI.DrawTexture(new Rect(0.84f*ww,0.65f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
	    				}
	    			} else {
	    				GUI.Box(new Rect(0.72f*ww,0.65f*hh,0.2f*ww,0.05f*hh),OH.Lang("Максимум","Maximum"));
	    			}
	    			
	    			GUI.skin = OH.skin;
				} else if(charPagePanelType==1) {
				// The energy tab works only on PC; Android shows an unavailable notice instead.
				if(OH.platformType==MonoGame.platform_PC){
				if(GUI.Button(new Rect(0.35f*ww,0.19f*hh,0.2f*ww,0.31f*hh),""))
				{
					// 50 money buys 10 energy, added to OH.energy, and OH.UpdateEnergy is called
					// next.
					if(OH.money>=50){
					OH.money -= 50;
					OH.energy += 10;
					OH.SendStat("energy10");
					OH.UpdateEnergy();
					} else {
					// Every failed energy or VIP purchase switches to the bank tab and shows a
					// shortage message.
					charPagePanelType = 3;
					OH.MessagesPrint("НЕ ХВАТАЕТ!");
					}
				}
				GUI.Box(new Rect(0.35f*ww,0.45f*hh,0.2f*ww,0.05f*hh),"Купить за 50     .");
				GUI.DrawTexture(new Rect(0.4f*ww,0.2f*hh,0.1f*ww,0.25f*hh),OH.buyEnergy10);
				GUI.DrawTexture(new Rect(0.5f*ww,0.455f*hh,25,20),OH.moneyTex);
				
				if(GUI.Button(new Rect(0.35f*ww,0.54f*hh,0.2f*ww,0.31f*hh),""))
				{
					// One spec money refills energy to maxEnergy.
					if(OH.specMoney>=1){
					OH.specMoney -= 1;
					OH.energy = OH.maxEnergy;
					OH.SendStat("energyfull");
					OH.UpdateEnergy();
					} else {
					charPagePanelType = 3;
					OH.MessagesPrint("НЕ ХВАТАЕТ!");
					}
				}
				GUI.Box(new Rect(0.35f*ww,0.8f*hh,0.2f*ww,0.05f*hh),"Купить за 1     .");
				GUI.DrawTexture(new Rect(0.4f*ww,0.55f*hh,0.1f*ww,0.25f*hh),OH.buyEnergyFull);
				GUI.DrawTexture(new Rect(0.5f*ww,0.81f*hh,25,20),OH.specMoneyTex);
				
				
				GUI.Box(new Rect(0.56f*ww,0.2f*hh,0.38f*ww,0.65f*hh),"V.I.P.\n\nПреимущества VIP аккаунта:\n:) Энергии бесконечно!!!\n:) Опыт копится в 2 раза быстрее\n:) Денег зарабатывается в 2 раза быстрее");
				// VIP prices: 2, 8 and 16 spec money, for StartVIP arguments 1, 7 and 30.
				if(GUI.Button(new Rect(0.6f*ww,0.4f*hh,0.3f*ww,0.15f*hh),OH.buyVIP1))
				{
					if(OH.specMoney>=2){
					OH.specMoney -= 2;
					OH.SendStat("vip1");
					OH.StartVIP(1);
					} else {
					charPagePanelType = 3;
					OH.MessagesPrint("НЕ ХВАТАЕТ!");
					}
				}
				if(GUI.Button(new Rect(0.6f*ww,0.55f*hh,0.3f*ww,0.15f*hh),OH.buyVIP7))
				{
					if(OH.specMoney>=8){
					OH.specMoney -= 8;
					OH.SendStat("vip7");
					OH.StartVIP(7);
					} else {
					charPagePanelType = 3;
					OH.MessagesPrint("НЕ ХВАТАЕТ!");
					}
				}
				if(GUI.Button(new Rect(0.6f*ww,0.7f*hh,0.3f*ww,0.15f*hh),OH.buyVIP30))
				{
					if(OH.specMoney>=16){
					OH.specMoney -= 16;
					OH.SendStat("vip30");
					OH.StartVIP(30);
					} else {
					charPagePanelType = 3;
					OH.MessagesPrint("НЕ ХВАТАЕТ!");
					}
				}
				} else 	if(OH.platformType==MonoGame.platform_Android){
					GUI.Box(new Rect(0.35f*ww,0.45f*hh,0.2f*ww,0.05f*hh),OH.Lang("Недоступно для Android","Not available on Android"));
				}
				} else if(charPagePanelType==2) {
				GUI.skin = OH.skin;
				GUI.skin = OH.skinSmalerFont;
				
				// Weapons fill a 6-column, 4-row grid inside a 0.63*ww by 0.3*hh area. Example: m
				// = 7 is column 1, row 1.
				float shopCols = 6;
				float shopRows = 4;
				for (int m = 0; m < OH.shop.Length ; m++ )
	    		{
	           		float col = (m)%shopCols;
					float row = Mathf.FloorToInt((m)/shopCols);
					
					// OH.shop[m] is the weapon's tier, 0 to 3. Tiers 0 and 1 show weaponsTex1, 2
					// shows weaponsTex2 and 3 shows weaponsTex3.
					if(OH.shop[m]==0||OH.shop[m]==1){
					if(GUI.Button(new Rect(0.31f*ww+col*0.63f/shopCols*ww,0.2f*hh+row*0.3f/shopRows*hh,0.63f/shopCols*ww,0.3f/shopRows*hh),OH.weaponsTex1[m]))
					{
						shopSelected = m;
					}
					}
					if(OH.shop[m]==2) if(GUI.Button(new Rect(0.31f*ww+col*0.63f/shopCols*ww,0.2f*hh+row*0.3f/shopRows*hh,0.63f/shopCols*ww,0.3f/shopRows*hh),OH.weaponsTex2[m]))
					{
						shopSelected = m;
					}
					if(OH.shop[m]==3) if(GUI.Button(new Rect(0.31f*ww+col*0.63f/shopCols*ww,0.2f*hh+row*0.3f/shopRows*hh,0.63f/shopCols*ww,0.3f/shopRows*hh),OH.weaponsTex3[m]))
					{
						shopSelected = m;
					}
	    		}
				
				// The detail panel needs a valid selection; -1 shows the hint text instead.
				if(shopSelected>=0&&shopSelected<OH.shop.Length){
					GUI.Box(new Rect(0.31f*ww,0.5f*hh,0.63f*ww,0.35f*hh),"");
					if(OH.shop[shopSelected]==0)
					{
						GUI.DrawTexture(new Rect(0.41f*ww,0.54f*hh,0.1f*ww,0.06f*hh),OH.weaponsTex1[shopSelected],ScaleMode.ScaleToFit);
						GUI.Label(new Rect(0.55f*ww,0.55f*hh,0.2f*ww,0.05f*hh),OH.Lang(OH.weaponsName1[shopSelected],OH.weaponsName1Eng[shopSelected]));
						// The level needed for the next tier is shopFirstLevel + 2*tier. Example:
						// first level 4 at tier 1 needs level 6.
						int nUnlock = OH.shopFirstLevel[shopSelected]+2*OH.shop[shopSelected];
						if(nUnlock<=OH.level)
						{
						if(GUI.Button(new Rect(0.71f*ww,0.54f*hh,0.1f*ww,0.06f*hh),OH.Lang("КУПИТЬ","Buy")))
						{
							// Buy and upgrade both call BuyShop after a spec-money check against
							// shopPrice.
							if(OH.specMoney>=OH.shopPrice[shopSelected]){
								OH.BuyShop(shopSelected);
							} else {
							charPagePanelType = 3;
							OH.MessagesPrint(OH.Lang("НЕ ХВАТАЕТ!","Not enougth"));
							}
						}
						GUI.Label(new Rect(0.82f*ww,0.55f*hh,0.1f*ww,0.05f*hh),OH.Lang("за ","for ")+OH.shopPrice[shopSelected]);
						GUI.DrawTexture(new Rect(0.88f*ww,0.55f*hh,25,20),OH.specMoneyTex);
						} else {
							GUI.Label(new Rect(0.71f*ww,0.55f*hh,0.3f*ww,0.06f*hh),OH.Lang("Нужнен ","Need ")+nUnlock);
							GUI.DrawTexture(new Rect(0.81f*ww,0.55f*hh,25,20),OH.levelTex);
						}
					} else if(OH.shop[shopSelected]==1)
					{
						GUI.DrawTexture(new Rect(0.41f*ww,0.54f*hh,0.1f*ww,0.06f*hh),OH.weaponsTex1[shopSelected],ScaleMode.ScaleToFit);
						GUI.Label(new Rect(0.55f*ww,0.55f*hh,0.2f*ww,0.05f*hh),OH.Lang(OH.weaponsName1[shopSelected],OH.weaponsName1Eng[shopSelected]));
						int nUnlock = OH.shopFirstLevel[shopSelected]+2*OH.shop[shopSelected];
						if(nUnlock<=OH.level){
						if(GUI.Button(new Rect(0.71f*ww,0.54f*hh,0.12f*ww,0.06f*hh),OH.Lang("УЛУЧШИТЬ","Upgrade")))
						{
							if(OH.specMoney>=OH.shopPrice[shopSelected]){
								OH.BuyShop(shopSelected);
							} else {
							charPagePanelType = 3;
							OH.MessagesPrint(OH.Lang("НЕ ХВАТАЕТ!","Not enougth"));
							}
						}
						GUI.Label(new Rect(0.84f*ww,0.55f*hh,0.1f*ww,0.05f*hh),OH.Lang("за ","for ")+OH.shopPrice[shopSelected]);
						GUI.DrawTexture(new Rect(0.9f*ww,0.55f*hh,25,20),OH.specMoneyTex);
						} else  {
							GUI.Label(new Rect(0.71f*ww,0.55f*hh,0.3f*ww,0.06f*hh),OH.Lang("Нужнен ","Need ")+nUnlock);
							GUI.DrawTexture(new Rect(0.81f*ww,0.55f*hh,25,20),OH.levelTex);
						}
					} else if(OH.shop[shopSelected]==2)
					{
						GUI.DrawTexture(new Rect(0.41f*ww,0.54f*hh,0.1f*ww,0.06f*hh),OH.weaponsTex2[shopSelected],ScaleMode.ScaleToFit);
						GUI.Label(new Rect(0.55f*ww,0.55f*hh,0.2f*ww,0.05f*hh),OH.Lang(OH.weaponsName2[shopSelected],OH.weaponsName2Eng[shopSelected]));
						int nUnlock = OH.shopFirstLevel[shopSelected]+2*OH.shop[shopSelected];
						if(nUnlock<=OH.level){
						if(GUI.Button(new Rect(0.71f*ww,0.54f*hh,0.12f*ww,0.06f*hh),OH.Lang("УЛУЧШИТЬ","Upgrade")))
						{
							if(OH.specMoney>=OH.shopPrice[shopSelected]){
								OH.BuyShop(shopSelected);
							} else {
							charPagePanelType = 3;
							OH.MessagesPrint(OH.Lang("НЕ ХВАТАЕТ!","Not enougth"));
							}
						}
						GUI.Label(new Rect(0.84f*ww,0.55f*hh,0.1f*ww,0.05f*hh),OH.Lang("за ","for ")+OH.shopPrice[shopSelected]);
						GUI.DrawTexture(new Rect(0.9f*ww,0.55f*hh,25,20),OH.specMoneyTex);
						} else  {
							GUI.Label(new Rect(0.71f*ww,0.55f*hh,0.3f*ww,0.06f*hh),OH.Lang("Нужнен ","Need ")+nUnlock);
							GUI.DrawTexture(new Rect(0.81f*ww,0.55f*hh,25,20),OH.levelTex);
						}
					} else if(OH.shop[shopSelected]==3){
						GUI.DrawTexture(new Rect(0.41f*ww,0.54f*hh,0.1f*ww,0.06f*hh),OH.weaponsTex3[shopSelected],ScaleMode.ScaleToFit);
						GUI.Label(new Rect(0.55f*ww,0.55f*hh,0.2f*ww,0.05f*hh),OH.Lang(OH.weaponsName3[shopSelected],OH.weaponsName3Eng[shopSelected]));
						// Tier 3 is the top tier and offers no button.
						GUI.Box(new Rect(0.71f*ww,0.54f*hh,0.2f*ww,0.06f*hh),OH.Lang("Улучшено на максимум","Maximum uprgaded"));
					}
					
					// Three rows describe tiers 1, 2 and 3, marked with one, two and three gold
					// stars.
					GUI.Box(new Rect(0.31f*ww,0.62f*hh,0.62f*ww,0.07f*hh),"");
					GUI.DrawTexture(new Rect(0.32f*ww,0.62f*hh,30,30),OH.starGold);
					GUI.DrawTexture(new Rect(0.35f*ww,0.62f*hh,30,30),OH.starEmptyGold);
					GUI.DrawTexture(new Rect(0.38f*ww,0.62f*hh,30,30),OH.starEmptyGold);
					GUI.DrawTexture(new Rect(0.41f*ww,0.62f*hh,0.1f*ww,0.06f*hh),OH.weaponsTex1[shopSelected],ScaleMode.ScaleToFit);
					GUI.Label(new Rect(0.55f*ww,0.64f*hh,0.2f*ww,0.05f*hh),OH.Lang(OH.weaponsName1[shopSelected],OH.weaponsName1Eng[shopSelected]));
					GUI.Label(new Rect(0.7f*ww,0.64f*hh,0.25f*ww,0.05f*hh),OH.weaponsDesc1[shopSelected]);
					// Rows the player has not reached get two more boxes on top, which dims them.
					// Example: tier 1 dims rows 2 and 3.
					if(OH.shop[shopSelected]<1) for(int i = 0;i<2;i++)GUI.Box(new Rect(0.31f*ww,0.62f*hh,0.62f*ww,0.07f*hh),"");
					
					
					GUI.Box(new Rect(0.31f*ww,0.7f*hh,0.62f*ww,0.07f*hh),"");
					GUI.DrawTexture(new Rect(0.32f*ww,0.7f*hh,30,30),OH.starGold);
					GUI.DrawTexture(new Rect(0.35f*ww,0.7f*hh,30,30),OH.starGold);
					GUI.DrawTexture(new Rect(0.38f*ww,0.7f*hh,30,30),OH.starEmptyGold);
					GUI.DrawTexture(new Rect(0.41f*ww,0.7f*hh,0.1f*ww,0.06f*hh),OH.weaponsTex2[shopSelected],ScaleMode.ScaleToFit);
					GUI.Label(new Rect(0.55f*ww,0.72f*hh,0.2f*ww,0.05f*hh),OH.Lang(OH.weaponsName2[shopSelected],OH.weaponsName2Eng[shopSelected]));
					GUI.Label(new Rect(0.7f*ww,0.72f*hh,0.25f*ww,0.05f*hh),OH.weaponsDesc2[shopSelected]);
					if(OH.shop[shopSelected]<2) for(int i = 0;i<2;i++)GUI.Box(new Rect(0.31f*ww,0.7f*hh,0.62f*ww,0.07f*hh),"");
					
					
					GUI.Box(new Rect(0.31f*ww,0.78f*hh,0.62f*ww,0.07f*hh),"");
					GUI.DrawTexture(new Rect(0.32f*ww,0.78f*hh,30,30),OH.starGold);
					GUI.DrawTexture(new Rect(0.35f*ww,0.78f*hh,30,30),OH.starGold);
					GUI.DrawTexture(new Rect(0.38f*ww,0.78f*hh,30,30),OH.starGold);
					GUI.DrawTexture(new Rect(0.41f*ww,0.78f*hh,0.1f*ww,0.06f*hh),OH.weaponsTex3[shopSelected],ScaleMode.ScaleToFit);
					GUI.Label(new Rect(0.55f*ww,0.8f*hh,0.2f*ww,0.05f*hh),OH.Lang(OH.weaponsName3[shopSelected],OH.weaponsName3Eng[shopSelected]));
					GUI.Label(new Rect(0.7f*ww,0.8f*hh,0.25f*ww,0.05f*hh),OH.weaponsDesc3[shopSelected]);
					if(OH.shop[shopSelected]<3) for(int i = 0;i<2;i++)GUI.Box(new Rect(0.31f*ww,0.78f*hh,0.62f*ww,0.07f*hh),"");
					
				} else {
					GUI.Box(new Rect(0.31f*ww,0.5f*hh,0.63f*ww,0.35f*hh),OH.Lang("Все купленные предметы будут появляться при каждом респауне в игре","All purchased items will appear on every spawn in the game"));
				}
				
				} else if(charPagePanelType==3) {
				
				if(OH.platformType==MonoGame.platform_PC){
				// Exchange on PC: spec money to money at specToMoney each, and money back to spec
				// money at a lower rate.
				GUI.Box(new Rect(0.31f*ww,0.2f*hh,0.63f*ww,0.25f*hh),"Money Exchange");
			
				if(GUI.Button(new Rect(0.32f*ww,0.25f*hh,0.3f*ww,0.05f*hh),OH.Lang("Поменять","Change")+" 1                "+OH.Lang("на","for")+" "+OH.specToMoney+"          ."))
				{
					if(OH.specMoney>=1)
					{
					OH.specMoney -= 1;
					// Example: specToMoney 10 turns 1 spec money into 10 money.
					OH.money += 1*OH.specToMoney;
					OH.SaveCharParams();
					}
				}
				GUI.DrawTexture(new Rect(0.455f*ww,0.25f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
				GUI.DrawTexture(new Rect(0.575f*ww,0.25f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
				
				if(GUI.Button(new Rect(0.32f*ww,0.3f*hh,0.3f*ww,0.05f*hh),OH.Lang("Поменять","Change")+" 10            "+OH.Lang("на","for")+" "+OH.specToMoney*10+"        ."))
				{
					if(OH.specMoney>=10)
					{
					OH.specMoney -= 10;
					OH.money += 10*OH.specToMoney;
					OH.SaveCharParams();
					}
				}
				GUI.DrawTexture(new Rect(0.455f*ww,0.3f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
				GUI.DrawTexture(new Rect(0.575f*ww,0.3f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
				
				if(GUI.Button(new Rect(0.32f*ww,0.35f*hh,0.3f*ww,0.05f*hh),OH.Lang("Поменять","Change")+" 100         "+OH.Lang("на","for")+" "+OH.specToMoney*100+"     ."))
				{
					if(OH.specMoney>=100)
					{
					OH.specMoney -= 100;
					OH.money += 100*OH.specToMoney;
					OH.SaveCharParams();
					}
				}
				GUI.DrawTexture(new Rect(0.46f*ww,0.35f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
				GUI.DrawTexture(new Rect(0.575f*ww,0.35f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
				
				// The reverse rate is 400/(specToMoney*8) spec money for 300 money. Example:
				// specToMoney 10 gives 5 spec money for 300 money and 50 for 3000.
				if(GUI.Button(new Rect(0.64f*ww,0.25f*hh,0.3f*ww,0.05f*hh),OH.Lang("Поменять","Change")+" 300            "+OH.Lang("на","for")+" "+(400)/(OH.specToMoney*8)+"          ."))
				{
					if(OH.money>=300)
					{
					OH.money -= 300;
					OH.specMoney += (400)/(OH.specToMoney*8);
					OH.SaveCharParams();
					}
				}
				GUI.DrawTexture(new Rect(0.79f*ww,0.25f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
				GUI.DrawTexture(new Rect(0.885f*ww,0.25f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
				
				if(GUI.Button(new Rect(0.64f*ww,0.3f*hh,0.3f*ww,0.05f*hh),OH.Lang("Поменять","Change")+" 3000         "+OH.Lang("на","for")+" "+(4000)/(OH.specToMoney*8)+"        ."))
				{
					if(OH.money>=3000)
					{
					OH.money -= 3000;
					OH.specMoney += (4000)/(OH.specToMoney*8);
					OH.SaveCharParams();
					}
				}
				GUI.DrawTexture(new Rect(0.79f*ww,0.3f*hh,0.04f*ww,0.04f*hh),OH.smallMoneyTex);
				GUI.DrawTexture(new Rect(0.885f*ww,0.3f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
				} else 
				if(OH.platformType==MonoGame.platform_Android){
				GUI.Box(new Rect(0.31f*ww,0.2f*hh,0.63f*ww,0.25f*hh),"Money Exchange");
			
				// Android uses the same five exchanges with skins drawn as the labels.
				GUI.skin = OH.changeMoney1;
				if(GUI.Button(new Rect(0.32f*ww,0.25f*hh,0.3f*ww,0.05f*hh),""))
				{
					if(OH.specMoney>=1)
					{
					OH.specMoney -= 1;
					OH.money += 1*OH.specToMoney;
					OH.SaveCharParams();
					}
				}
				
				GUI.skin = OH.changeMoney2;
				if(GUI.Button(new Rect(0.32f*ww,0.3f*hh,0.3f*ww,0.05f*hh),""))
				{
					if(OH.specMoney>=10)
					{
					OH.specMoney -= 10;
					OH.money += 10*OH.specToMoney;
					OH.SaveCharParams();
					}
				}

				GUI.skin = OH.changeMoney3;				
				if(GUI.Button(new Rect(0.32f*ww,0.35f*hh,0.3f*ww,0.05f*hh),""))
				{
					if(OH.specMoney>=100)
					{
					OH.specMoney -= 100;
					OH.money += 100*OH.specToMoney;
					OH.SaveCharParams();
					}
				}
				
				GUI.skin = OH.changeMoney4;
				if(GUI.Button(new Rect(0.64f*ww,0.25f*hh,0.3f*ww,0.05f*hh),""))
				{
					if(OH.money>=300)
					{
					OH.money -= 300;
					OH.specMoney += (400)/(OH.specToMoney*8);
					OH.SaveCharParams();
					}
				}
				 
				GUI.skin = OH.changeMoney5;				
				if(GUI.Button(new Rect(0.64f*ww,0.3f*hh,0.3f*ww,0.05f*hh),""))
				{
					if(OH.money>=3000)
					{
					OH.money -= 3000;
					OH.specMoney += (4000)/(OH.specToMoney*8);
					OH.SaveCharParams();
					}
				}

				}
				
				// Vote purchases on PC. While isWaitingForPayment is true the buttons are replaced
				// by a waiting box. This method only ever sets it to true.
				if(!isWaitingForPayment)
				if(OH.platformType==MonoGame.platform_PC)
				{
					// 5
					if(GUI.Button(new Rect(0.42f*ww,0.48f*hh,0.4f*ww,0.08f*hh),"Получить 1           за 1 голос"))
					{
						isWaitingForPayment = true;
						// waitingSpecMoney records the amount promised for the order being opened.
						waitingSpecMoney = 1;
						Screen.fullScreen = false;
						Application.ExternalEval ("var params = {type: \"votes\",votes: 1};\nVK.callMethod(\"showOrderBox\", params);");
					}
					GUI.DrawTexture(new Rect(0.605f*ww,0.5f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);

					// 24 12
					if(GUI.Button(new Rect(0.42f*ww,0.57f*hh,0.4f*ww,0.08f*hh),"Получить 6          за 4 голоса"))
					{
						isWaitingForPayment = true;
						waitingSpecMoney = 6;
						Screen.fullScreen = false;
						Application.ExternalEval ("var params = {type: \"votes\",votes: 4};\nVK.callMethod(\"showOrderBox\", params);");
					}
					GUI.skin = OH.skin;
					// The labels show the extra coins over one per vote: 4 votes give 6 (+2), 16
					// give 30 (+14) and 80 give 160 (+80).
					GUI.Label(new Rect(0.83f*ww,0.59f*hh,0.4f*ww,0.08f*hh),"+2         !");
					GUI.DrawTexture(new Rect(0.87f*ww,0.59f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
					GUI.skin = OH.skinSmalerFont;
					GUI.DrawTexture(new Rect(0.6f*ww,0.59f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);

					// 72 36
					if(GUI.Button(new Rect(0.42f*ww,0.66f*hh,0.4f*ww,0.08f*hh),"Получить 30          за 16 голосов"))
					{
						isWaitingForPayment = true;
						waitingSpecMoney = 30;
						Screen.fullScreen = false;
						Application.ExternalEval ("var params = {type: \"votes\",votes: 16};\nVK.callMethod(\"showOrderBox\", params);");
					}
					GUI.skin = OH.skin;
					GUI.Label(new Rect(0.83f*ww,0.68f*hh,0.4f*ww,0.08f*hh),"+14         !");
					GUI.DrawTexture(new Rect(0.88f*ww,0.68f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
					GUI.skin = OH.skinSmalerFont;
					GUI.DrawTexture(new Rect(0.595f*ww,0.68f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);

					// 240 120
					if(GUI.Button(new Rect(0.42f*ww,0.75f*hh,0.4f*ww,0.08f*hh),"Получить 160         за 80 голосов"))
					{
						isWaitingForPayment = true;
						waitingSpecMoney = 160;
						Screen.fullScreen = false;
						Application.ExternalEval ("var params = {type: \"votes\",votes: 80};\nVK.callMethod(\"showOrderBox\", params);");
					}
					GUI.skin = OH.skin;
					GUI.Label(new Rect(0.83f*ww,0.77f*hh,0.4f*ww,0.08f*hh),"+80         !");
					GUI.DrawTexture(new Rect(0.89f*ww,0.77f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
					GUI.skin = OH.skinSmalerFont;
					GUI.DrawTexture(new Rect(0.595f*ww,0.77f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex);
				}
				
				if(OH.platformType==MonoGame.platform_Android){
								
					GUI.skin = OH.buyMonetsSkin1;
					if(GUI.Button(new Rect(0.42f*ww,0.48f*hh,0.4f*ww,0.08f*hh),""))
					{
						// Android buys through AndroidPurchases with these product ids.
						AndroidPurchases.PurchaseItem("coins10");
					}
					
					// 24 12
					GUI.skin = OH.buyMonetsSkin2;
					if(GUI.Button(new Rect(0.42f*ww,0.57f*hh,0.4f*ww,0.08f*hh),""))
					{
						AndroidPurchases.PurchaseItem("coins35");
					}
					GUI.skin = OH.skin;
					GUI.Label(new Rect(0.83f*ww,0.59f*hh,0.4f*ww,0.08f*hh),"+5");
					GUI.DrawTexture(new Rect(0.87f*ww,0.59f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex,ScaleMode.ScaleToFit);

					// 72 36
					GUI.skin = OH.buyMonetsSkin3;
					if(GUI.Button(new Rect(0.42f*ww,0.66f*hh,0.4f*ww,0.08f*hh),""))
					{
						AndroidPurchases.PurchaseItem("coins65");
					}
					GUI.skin = OH.skin;
					GUI.Label(new Rect(0.83f*ww,0.68f*hh,0.4f*ww,0.08f*hh),"+15");
					GUI.DrawTexture(new Rect(0.87f*ww,0.68f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex,ScaleMode.ScaleToFit);

					// 240 120
					GUI.skin = OH.buyMonetsSkin4;
					if(GUI.Button(new Rect(0.42f*ww,0.75f*hh,0.4f*ww,0.08f*hh),""))
					{
						AndroidPurchases.PurchaseItem("coins135");
					}
					GUI.skin = OH.skin;
					GUI.Label(new Rect(0.83f*ww,0.77f*hh,0.4f*ww,0.08f*hh),"+35");
					GUI.DrawTexture(new Rect(0.87f*ww,0.77f*hh,0.04f*ww,0.04f*hh),OH.smallSpecMoneyTex,ScaleMode.ScaleToFit);
				} else if(OH.platformType==MonoGame.platform_PC && isWaitingForPayment) {
					GUI.Box(new Rect(0.35f*ww,0.4f*hh,0.4f*ww,0.08f*hh),"Ждём ответа от сервера...");
				}
				}
			
			GUI.skin = OH.skin;
			GUI.Box(new Rect(0.3f*ww,0.85f*hh,0.4f*ww,0.1f*hh),"");
			// Shortcut to the bank tab, shown on every tab.
			if(GUI.Button(new Rect(0.35f*ww,0.86f*hh,0.3f*ww,0.08f*hh),OH.Lang("Купить","Buy   ")+"           "+OH.Lang("и","and")+"             !"))
			{
				charPagePanelType = 3;
			}
			GUI.DrawTexture(new Rect(0.5f*ww-55,0.88f*hh,40,30),OH.moneyTex);
			GUI.DrawTexture(new Rect(0.5f*ww+50,0.88f*hh,40,30),OH.specMoneyTex);

			// Back returns to the hub from any tab.
			if(GUI.Button(new Rect(0.8f*ww,0.85f*hh,0.15f*ww,0.1f*hh),OH.Lang("Назад","Back")))
			{
				MODE = 0;
				oldMODE = 5;
				menuLerpTime = Time.time;
			}
			}
		} else {
		// Admin screen (mode 7).
		if(MODE==7&&Time.time-menuLerpTime>1)
		{
			GUI.skin = OH.skin;
			if(GUI.Button(new Rect(0.1f*ww,0.2f*hh,0.3f*ww,0.1f*hh),"Архивировать кампанию"))
			{
				// ArhiveCampain is started as a coroutine by name.
				StartCoroutine("ArhiveCampain");
			}
			if(GUI.Button(new Rect(0.45f*ww,0.2f*hh,0.3f*ww,0.1f*hh),"Обновить статистику"))
			{
				RefreshStats();
			}
			
			if(GUI.Button(new Rect(0.75f*ww,0.2f*hh,0.2f*ww,0.1f*hh),"Монеты бесплатно"))
			{
				Screen.fullScreen = false;
				Application.ExternalEval ("var params = {type: \"offers\"};\nVK.callMethod(\"showOrderBox\", params);");
			}
			if(GUI.Button(new Rect(0.75f*ww,0.3f*hh,0.2f*ww,0.1f*hh),"Вип оружий 1"))
			{
				OH.StartVIPWeapon(0);
			}
			if(GUI.Button(new Rect(0.75f*ww,0.4f*hh,0.2f*ww,0.1f*hh),"Вип оружий 2"))
			{
				OH.StartVIPWeapon(1);
			}
			
			string statsText = "";
			string statsText2 = "";
			
			
			if(stats!=null){
				// The stats are split into two columns: entries 0 to 25 first and the rest second.
				// statsName must be at least as long as stats.
				for(int i = 0;i<26;i++)
				{
				if(i<stats.Length){
					statsText += statsName[i]+": "+stats[i]+"\n";
				}
				}
				for(int i = 26;i<stats.Length;i++)
				{
					statsText2 += statsName[i] +": "+ stats[i] +"\n";
				}
			}
			
			GUI.skin = OH.skinSmalerFont;
			GUI.Box(new Rect(0.1f*ww,0.3f*hh,0.3f*ww,0.8f*hh),statsText);
			GUI.Box(new Rect(0.4f*ww,0.3f*hh,0.3f*ww,0.8f*hh),statsText2);
			
			if(GUI.Button(new Rect(0.8f*ww,0.9f*hh,0.15f*ww,0.1f*hh),"Назад"))
			{
				oldMODE = MODE;
				MODE = 0;
				menuLerpTime = Time.time;
			}
		} else 
		if(MODE==8&&Time.time-menuLerpTime>1)
		{
			GUI.skin = OH.skin;
			// Help screen (mode 8). It is reached from the side buttons.
			GUI.Box(new Rect(0.1f*ww,0.2f*hh,0.8f*ww,0.6f*hh),OH.Lang("Как играть?","How to play?"));
			GUI.Label(new Rect(0.15f*ww,0.25f*hh,0.4f*ww,0.05f*hh),OH.Lang("Попробуйте пройти заново ","Try a    "));
			if(GUI.Button(new Rect(0.55f*ww,0.25f*hh,0.15f*ww,0.05f*hh),OH.Lang("Обучение","Re-training")))
			{
				// Retraining leaves Photon, switches to offline mode and loads the InitCharacter
				// scene.
				PhotonNetwork.Disconnect();
				PhotonNetwork.offlineMode = true;
			
				Application.LoadLevel("InitCharacter");
			}
			
			if(OH.platformType==MonoGame.platform_Android){
				GUI.Label(new Rect(0.15f*ww,0.35f*hh,0.2f*ww,0.1f*hh),"Enter your ID: ");
				// Android: the player types an id and gets a code from three rounds of OH.GetMD5,
				// cut to the first 10 characters.
				prizIdStr = GUI.TextField(new Rect(0.35f*ww,0.35f*hh,0.3f*ww,0.1f*hh),prizIdStr,10);
				// After two uses, counted in prizIDnum and stored in PlayerPrefs, the field is
				// cleared on every pass, so no new code can be made.
				if(OH.prizIDnum>=2) prizIdStr = "";
				if(GUI.Button(new Rect(0.65f*ww,0.35f*hh,0.2f*ww,0.1f*hh),"OK")){
					if(prizIdStr.Length!=0)
					prizIdStrCode = OH.GetMD5(OH.GetMD5(OH.GetMD5(prizIdStr))).Substring(0,10);
					// The counter goes up on every OK press, even an empty one.
					OH.prizIDnum ++;
					PlayerPrefs.SetInt("prizidnum",OH.prizIDnum);
				}
				if(prizIdStrCode.Length!=0)
				GUI.Label(new Rect(0.15f*ww,0.45f*hh,0.4f*ww,0.1f*hh),"Your code: "+prizIdStrCode);
			} else if(OH.platformType==MonoGame.platform_PC&&OH.hasAndroidBonus==0){
				// PC: while hasAndroidBonus is 0, the player can enter the code the Android build
				// made from this playerId.
				GUI.Label(new Rect(0.15f*ww,0.35f*hh,0.7f*ww,0.2f*hh),"!!!+10 монет всем!!! Ваш id: "+OH.playerId+". Введите его в Android-версию игры (ищите на Goole Play - Angry Zombies Killers), нажав там вопросительный знак. Полученный код введите сюда: ");
				prizIdStr = GUI.TextField(new Rect(0.35f*ww,0.55f*hh,0.3f*ww,0.1f*hh),prizIdStr,10);
				if(GUI.Button(new Rect(0.65f*ww,0.55f*hh,0.2f*ww,0.1f*hh),"OK")){
					// The expected code comes from the same triple MD5 of the playerId string. A
					// match gives 10 spec money once and hides the section by setting
					// hasAndroidBonus to 1.
					string checkCode = OH.GetMD5(OH.GetMD5(OH.GetMD5("" + (OH.playerId )))).Substring(0,10);
					print(checkCode);
					if(checkCode==prizIdStr) {
					OH.MessagesPrint("Код принят!");
					OH.specMoney +=10;
					OH.hasAndroidBonus = 1;
					OH.SaveCharParams();
					OH.SendAndroidCode();
					}
				}
				// The download button opens the Android store page through the page's OpenUrl
				// function.
				if(GUI.Button(new Rect(0.15f*ww,0.65f*hh,0.6f*ww,0.1f*hh),"Скачать Android-версию игры!")){
					Application.ExternalCall("OpenUrl", "https://store.example/apps/details?id=com.example.zombies");
				}
			}
			
			if(GUI.Button(new Rect(0.8f*ww,0.9f*hh,0.15f*ww,0.1f*hh),OH.Lang("Назад","Back")))
			{
				oldMODE = MODE;
				MODE = 0;
				menuLerpTime = Time.time;
			}
		} else 
		if(MODE==9&&Time.time-menuLerpTime>1)
		{// БОНУС
			GUI.skin = OH.skin;
			// Bonus screen (mode 9): three face-down cards, one pick.
			GUI.Box(new Rect(0.1f*ww,0.1f*hh,0.8f*ww,0.8f*hh),"Бонус каждые 4 часа!");
			for(int i = 0;i<3;i++){
			// The picked card shows the face for its numBonus bucket; the other cards stay face
			// down.
			if(numBonusCardSelected==i){
				if(numBonus>=0 && numBonus<20) GUI.DrawTexture(new Rect(0.1f*ww+i*0.265f*ww,0.2f*hh,211,300),OH.bonusCardOpenMoney[0]);
				if(numBonus>=20 && numBonus<40) GUI.DrawTexture(new Rect(0.1f*ww+i*0.265f*ww,0.2f*hh,211,300),OH.bonusCardOpenMoney[1]);
				if(numBonus>=40 && numBonus<60) GUI.DrawTexture(new Rect(0.1f*ww+i*0.265f*ww,0.2f*hh,211,300),OH.bonusCardOpenMoney[2]);
				if(numBonus>=60 && numBonus<80) GUI.DrawTexture(new Rect(0.1f*ww+i*0.265f*ww,0.2f*hh,211,300),OH.bonusCardOpenMoney[0]);
				if(numBonus>=80 && numBonus<100) GUI.DrawTexture(new Rect(0.1f*ww+i*0.265f*ww,0.2f*hh,211,300),OH.bonusCardOpenSpecMoney[0]);
			} else {
				// A click counts only while no card is picked, so numBonusCardSelected < 0 limits
				// the player to one pick. lastBonusTime is reset on the pick.
				if(GUI.Button(new Rect(0.1f*ww+i*0.265f*ww+10,0.2f*hh+10,211-20,300-20),"")&&numBonusCardSelected<0){
					numBonusCardSelected = i;
					// Random.Range with ints excludes the upper bound, so numBonus is 0 to 84.
					// That gives 20 numbers each for 5, 10, 20 and 40 money and 5 numbers for 1
					// spec money.
					numBonus = Random.Range(0,85);
					OH.lastBonusTime = 0;
				}
				GUI.DrawTexture(new Rect(0.1f*ww+i*0.265f*ww,0.2f*hh,211,300),OH.bonusCardClose);
			}
			}
			if(numBonusCardSelected>=0){
				int bonusAmount = 0;
				// Buckets of 20: 0-19 gives 5, 20-39 gives 10, 40-59 gives 20, 60-79 gives 40
				// money, and 80 and above gives 1 spec money.
				if(numBonus>=0 && numBonus<20) bonusAmount = 5;
				if(numBonus>=20 && numBonus<40) bonusAmount = 10;
				if(numBonus>=40 && numBonus<60) bonusAmount = 20;
				if(numBonus>=60 && numBonus<80) bonusAmount = 40;
				if(numBonus>=80 && numBonus<100) bonusAmount = 1;
				
				GUI.Label(new Rect(0.3f*ww,0.8f*hh,0.3f*ww,0.05f*hh),"Ваш бонус: "+bonusAmount);
				if(numBonus<80) GUI.DrawTexture(new Rect(0.5f*ww,0.8f*hh,40,30),OH.moneyTex);
				else GUI.DrawTexture(new Rect(0.5f*ww,0.8f*hh,25,20),OH.specMoneyTex);
				
				// Claiming credits the same bucket, calls OH.SendBonus and returns to the hub.
				// menuLerpTime is left as it was.
				if(GUI.Button(new Rect(0.6f*ww,0.79f*hh,0.2f*ww,0.07f*hh),"Забрать!")){
					if(numBonus>=0 && numBonus<20) OH.money += 5;
					if(numBonus>=20 && numBonus<40) OH.money += 10;
					if(numBonus>=40 && numBonus<60) OH.money += 20;
					if(numBonus>=60 && numBonus<80) OH.money += 40;
					if(numBonus>=80 && numBonus<100) OH.specMoney ++;
					
					OH.SendBonus();
					MODE = 0;
					oldMODE = 0;
				}
			}
		} else 
		if(MODE==10&&Time.time-menuLerpTime>1)
		{// МОЙ КЛАН
			GUI.skin = OH.skin;
			// clanId -1 means no clan. Creating a clan needs level 15.
			if(OH.clanId==-1){
				if(OH.level>=15){
				if(GUI.Button(new Rect(0.2f*ww,0.2f*hh,0.6f*ww,0.1f*ww),"Создать свой клан"))
				{
					// Mode 11 shows a loading box while CreateClan runs.
					MODE = 11;
					CreateClan();
				}
				} else {
				GUI.Box(new Rect(0.2f*ww,0.2f*hh,0.6f*ww,0.1f*ww),"Вы сможете создать свой клан, когда достигнете 15 уровня.");
				}
				GUI.skin = OH.skinSmalerFont;
				GUI.Box(new Rect(0.2f*ww,0.4f*hh,0.6f*ww,0.1f*ww),"Вы не состоите в клане. Вы можете создать свой клан, или вступить в клан, который можно выбрать во вкладе Кланы - Рейтинг.");
			} else {
				// The page selector is hidden on page 4, the weekly fee, so the player can leave
				// that page only by paying or by going to the menu.
				if(clanPage!=4) clanPage = GUI.SelectionGrid(new Rect(0.01f*ww,0.3f*hh,0.2f*ww,0.4f*hh),clanPage,clanMenu,1);
				
				GUI.Box(new Rect(0.05f*ww,0.15f*hh,0.8f*ww,0.1f*hh),OH.clanName);
				// Summary line: member count against the cap, kills, experience and level.
				string strMemb = "Игроков: "+OH.clanMembersId.Length +"    Максимум: "+ OH.clanMaxMembers+"    Убитых: "+OH.clanKills+"    Опыт: "+OH.clanExp+"    Уровень: "+OH.clanLevel;
				GUI.skin = OH.skinSmalerFont;
				GUI.Label(new Rect(0.15f*ww,0.2f*hh,0.8f*ww,0.1f*hh),strMemb);
				if(OH.clanTexMini!=null){
				GUI.DrawTexture(new Rect(0.06f*ww,0.15f*hh,0.1f*hh,0.1f*hh),OH.clanTexMini);
				}
				
				if(clanPage==0)
				{
					// The chat is refreshed from the server at most every 10 seconds while page 0
					// is open.
					if(Time.time-lastUpdateClanChat>10){
						OH.UpdateClanChat();
						lastUpdateClanChat = Time.time;
					}
					
					// The Enter key is checked before the TextField is drawn, sends the same
					// message the button does, and clears the input.
					if (Event.current.Equals(Event.KeyboardEvent("return"))) {
            			if(chatText.Length!=0)
						OH.SendClanChatMessage(OH.heroName+": "+chatText);
						chatText = "";
        			}
					GUI.skin = OH.skinSmalerFont;
					chatText = GUI.TextField(new Rect(0.35f*ww,0.3f*hh,0.35f*ww,0.05f*hh),chatText,64);
					// Splitting on the forbidden characters and joining the parts drops those
					// characters. Example: "a:b^c" becomes "abc". This runs on every pass, so they
					// vanish as they are typed.
					char[] forbiddenChars = {'^',':','_','%','?','@','/','\\',';','*','\"','|'};
					string[] chatParts = chatText.Split(forbiddenChars);
					chatText = "";
					for (int i = 0;i<chatParts.Length;i++){
								if (i != 0) {chatText += "";}
								chatText += chatParts[i];
					}
					
					if(GUI.Button(new Rect(0.7f*ww,0.3f*hh,0.15f*ww,0.05f*hh),"Чат - Enter"))
					{
						if(chatText.Length!=0)
						OH.SendClanChatMessage(OH.heroName+": "+chatText);
						chatText = "";
					}
					
					
					
					GUI.Box(new Rect(0.35f*ww,0.35f*hh,0.5f*ww,0.5f*hh),"");
					
					string msgs = "";
					// Only type-1 messages with text are shown as chat, one per line.
					for(int i = 0;i<OH.clanMessages.Length;i++)
					if(OH.clanMessagesType[i]==1 && OH.clanMessages[i].Length!=0)
					msgs += OH.clanMessages[i]+"\n";
					GUI.Label(new Rect(0.36f*ww,0.35f*hh,0.5f*ww,0.5f*hh),msgs);
				} else if(clanPage==1)
				{
					// Upgrades appear seven per row, in the order given by clanUpgradesRating.
					int numInRow = 7;
					for(int i = 0;i<OH.clanUpgradesStrs.Length;i++)
					{
						int numInRowI = i%numInRow;
						int numRowI = Mathf.FloorToInt((float)i/(float)numInRow);
						if(GUI.Button(new Rect(0.22f*ww+numInRowI*0.1f*ww,0.27f*hh+numRowI*0.1f*hh,0.1f*ww,0.1f*hh),OH.clanUpgradeTex[OH.clanUpgradesRating[i]]))
						{
							chosenClanUpgrade = OH.clanUpgradesRating[i];
						}
						// Upgrades above the clan level are dimmed with three stacked boxes. They
						// can still be clicked to see their details.
						if(OH.clanLevel<OH.clanUpgradesLevel[OH.clanUpgradesRating[i]])
						{
							GUI.Box(new Rect(0.22f*ww+numInRowI*0.1f*ww,0.27f*hh+numRowI*0.1f*hh,0.1f*ww,0.1f*hh),"");
							GUI.Box(new Rect(0.22f*ww+numInRowI*0.1f*ww,0.27f*hh+numRowI*0.1f*hh,0.1f*ww,0.1f*hh),"");
							GUI.Box(new Rect(0.22f*ww+numInRowI*0.1f*ww,0.27f*hh+numRowI*0.1f*hh,0.1f*ww,0.1f*hh),"");
						}
					}
					if(chosenClanUpgrade>=0){
						GUI.Box(new Rect(0.22f*ww,0.7f*hh,0.25f*ww,0.05f*hh),OH.clanUpgradesName[chosenClanUpgrade]);
						
						GUI.skin = OH.skinSmalerFont;
						// Three states: locked by clan level, still needing coins, or active once
						// the invested amount reaches the price.
						if(OH.clanUpgradesLevel[chosenClanUpgrade]<=OH.clanLevel){
						if((OH.clanUpgradesPrice[chosenClanUpgrade]-OH.clanUpgrades[chosenClanUpgrade])>0){
						GUI.Box(new Rect(0.22f*ww,0.75f*hh,0.4f*ww,0.07f*hh),"Чтобы улучшение задействовало, нужно вложить ещё "+(OH.clanUpgradesPrice[chosenClanUpgrade]-OH.clanUpgrades[chosenClanUpgrade])+" монет");
						if(GUI.Button(new Rect(0.7f*ww,0.7f*hh,0.2f*ww,0.05f*hh),"Вложить 1 монету")&&OH.specMoney>=1){
							OH.specMoney --;
							// BuyClanUpgrade takes the amount plus 100 times the upgrade index.
							// Example: 10 coins into upgrade 3 is sent as 310.
							OH.BuyClanUpgrade(1+100*chosenClanUpgrade);
							OH.SaveCharParams();
						}
						if(GUI.Button(new Rect(0.7f*ww,0.75f*hh,0.2f*ww,0.05f*hh),"Вложить 10 монет")&&OH.specMoney>=10){
							OH.specMoney -= 10;
							OH.BuyClanUpgrade(10+100*chosenClanUpgrade);
							OH.SaveCharParams();
						}
						} else {
						GUI.Box(new Rect(0.22f*ww,0.75f*hh,0.4f*ww,0.05f*hh),"Улучшение действует!");
						}
						} else {
						GUI.Box(new Rect(0.22f*ww,0.75f*hh,0.4f*ww,0.05f*hh),"Улучшение доступно на "+OH.clanUpgradesLevel[chosenClanUpgrade]+" уровне");
						}
					}
				} else if(clanPage==2)
				{
					// Clan level threshold: floor((1.25^(L+1) - 1)*5000/0.25). Example: level 1
					// gives 0.5625*20000 = 11250. It is computed from the level alone, and clanExp
					// is not subtracted.
					int needActToLVL = Mathf.FloorToInt((Mathf.Pow(1.25f,OH.clanLevel+1)-1f)*5000/0.25f);
					string strMembStat = "Игроков: "+OH.clanMembersId.Length +
						"\nМаксимум: "+ OH.clanMaxMembers+
							"\n\nУбитых: "+OH.clanKills+
							"\nОпыт: "+OH.clanExp+
							"\nУровень: "+OH.clanLevel+
								"\n\nДо след. уровня: "+needActToLVL+" опыта";
					// The clan id is added to the text only for the clan head.
					if(OH.playerId==OH.clanHeaderId) strMembStat+="\n\nId клана: "+OH.clanId;
					GUI.skin = OH.skin;
					GUI.Box(new Rect(0.26f*ww,0.29f*hh,0.3f*ww,0.5f*hh),"");
					GUI.Label(new Rect(0.27f*ww,0.3f*hh,0.3f*ww,0.5f*hh),strMembStat);
				} else if(clanPage==3)
				{
					// Page 3 is only for the clan head (clanHeaderId).
					if(OH.playerId==OH.clanHeaderId)
				{
						// Renaming edits OH.clanName live, capped at 20 characters, and strips the
						// same forbidden characters as chat.
						OH.clanName = GUI.TextField(new Rect(0.25f*ww,0.3f*hh,0.4f*ww,0.05f*hh),OH.clanName,20);
						char[] forbiddenChars = {'^',':','_','%','?','@','/','\\',';','*','\"','|'};
						string[] nameParts = OH.clanName.Split(forbiddenChars);
						OH.clanName = "";
						for (int i = 0;i<nameParts.Length;i++){
								if (i != 0) {OH.clanName += "";}
								OH.clanName += nameParts[i];
						}
						GUI.skin = OH.skinSmalerFont;
						if(GUI.Button(new Rect(0.75f*ww,0.3f*hh,0.15f*ww,0.05f*hh),"Применить"))
						{
							// An empty name is replaced with "No Name" before SetClanName.
							if(OH.clanName==string.Empty) OH.clanName = "No Name";
							OH.SetClanName();
						}
						
						GUI.Box(new Rect(0.25f*ww,0.4f*hh,0.65f*ww,0.31f*hh),"Запросы на вступление");
						// Join requests are type-0 messages split on ':'. Field 1 is the player
						// id, field 2 the encoded name and field 3 the level.
						char[] fieldDelimiter = {':'};
						int numMessageRow = 0;
						for (int i = 0;i<OH.clanMessages.Length;i++){
							// At most three requests are shown. Handled ones have their text
							// cleared, which removes them from the list at once.
							if(numMessageRow<3)
							{
								if(OH.clanMessages[i].Length!=0){
									if(OH.clanMessagesType[i]==0)
									{
										string[] requestFields = OH.clanMessages[i].Split(fieldDelimiter);
										GUI.Box(new Rect(0.26f*ww,0.45f*hh+numMessageRow*0.07f*hh,0.4f*ww,0.05f*hh),OH.DecodeRussianName(requestFields[2])+" Уровень:"+System.Convert.ToInt32(requestFields[3]));
									
										// Accept is shown only while the clan has room; Decline is
										// always shown.
										if(OH.clanMembersId.Length<OH.clanMaxMembers && GUI.Button(new Rect(0.67f*ww,0.45f*hh+numMessageRow*0.07f*hh,0.1f*ww,0.05f*hh),"Принять"))
										{
												OH.clanMessages[i] = "";
												OH.AcceptPlayerInClan(System.Convert.ToInt32(requestFields[1]));
										}
										if(GUI.Button(new Rect(0.78f*ww,0.45f*hh+numMessageRow*0.07f*hh,0.1f*ww,0.05f*hh),"Отказать"))
										{
												OH.clanMessages[i] = "";
												OH.DeclinePlayerInClan(System.Convert.ToInt32(requestFields[1]));
										}
										numMessageRow ++;
									}
									
								}
							}
						}
						
						
						if(OH.playerId==OH.clanHeaderId)
						{
							GUI.Box(new Rect(0.25f*ww,0.72f*hh,0.5f*ww,0.12f*hh),"Чтобы поменять иконку клана, оставьте запрос в группе игры, в топике 'Иконки кланов'. Укажите в запросе id клана (в разделе статистика), прикрепите картинку 64х64 png.");
							
							if(GUI.Button(new Rect(0.75f*ww,0.72f*hh,0.15f*ww,0.12f*hh),"К топику"))
							{
								Application.ExternalCall("OpenUrl", "http://social.example/game-group/topic-clan-icons");
							}	
						}
				} else {
				GUI.Box(new Rect(0.3f*ww,0.3f*hh,0.4f*ww,0.1f*hh),"Этот раздел доступен только главе клана");
				}
				} else if(clanPage==4)
				{
					// Weekly fee page: 1 coin goes into an upgrade that is unlocked and not yet
					// fully funded.
					GUI.Box(new Rect(0.1f*ww,0.3f*hh,0.8f*ww,0.45f*hh),"Пришло время еженедельного взноса (1 монета). Выберите клановое улучшение для взноса.");
				
					int numInRow = 7;
					int numUpgr = 0;
					for(int i = 0;i<OH.clanUpgradesStrs.Length;i++)
					{
						// Only eligible upgrades take a grid slot, so numUpgr counts them and lays
						// them out seven per row.
						if((OH.clanLevel>=OH.clanUpgradesLevel[i])&&(OH.clanUpgrades[i]<OH.clanUpgradesPrice[i])){
						int numInRowI = numUpgr%numInRow;
						int numRowI = Mathf.FloorToInt((float)numUpgr/(float)numInRow);
						if(GUI.Button(new Rect(0.12f*ww+numInRowI*0.1f*ww,0.4f*hh+numRowI*0.1f*hh,0.1f*ww,0.1f*hh),OH.clanUpgradeTex[i]))
						{
							chosenClanUpgrade = i;
						}
						numUpgr++;
						}
					}
					
					// With nothing eligible, the coin goes in with whatever chosenClanUpgrade
					// holds.
					if(numUpgr==0){
					GUI.Box(new Rect(0.12f*ww,0.45f*hh,0.45f*ww,0.2f*hh),"Нет доступных улучшений. Чтобы открыть новые улучшения, увеличивайте уровень своего клана в бою!");
					
					GUI.skin = OH.skinSmalerFont;
					
					if(GUI.Button(new Rect(0.6f*ww,0.6f*hh,0.2f*ww,0.07f*hh),"Вложить 1 монету")&&OH.specMoney>=1){
							OH.specMoney -= 1;
							OH.BuyClanUpgrade(1+100*chosenClanUpgrade);
							OH.SaveCharParams();
							OH.UpdateLastClanPayTime();
							clanPage = 0;
					}
					}
					
					// Paying records the pay time and returns to the chat page, which brings the
					// page selector back.
					if(chosenClanUpgrade>=0){
						GUI.Box(new Rect(0.12f*ww,0.6f*hh,0.25f*ww,0.05f*hh),OH.clanUpgradesName[chosenClanUpgrade]);
						
						GUI.skin = OH.skinSmalerFont;
						
						GUI.Box(new Rect(0.12f*ww,0.65f*hh,0.4f*ww,0.07f*hh),"Чтобы улучшение задействовало, нужно вложить ещё "+(OH.clanUpgradesPrice[chosenClanUpgrade]-OH.clanUpgrades[chosenClanUpgrade])+" монет");
						if(GUI.Button(new Rect(0.6f*ww,0.6f*hh,0.2f*ww,0.07f*hh),"Вложить 1 монету")&&OH.specMoney>=1){
							OH.specMoney -= 1;
							OH.BuyClanUpgrade(1+100*chosenClanUpgrade);
							OH.SaveCharParams();
							OH.UpdateLastClanPayTime();
							clanPage = 0;
						}
					}
				}
				
					// The clan member strip uses the friend strip's layout and scrolling, with the
					// clanMembers arrays.
					if(OH.platformType==MonoGame.platform_PC){
					int numFriendsBut = Mathf.FloorToInt((ww-68)/63);
					float dxFriendsBut = (ww - numFriendsBut*63)/2f;
					GUI.skin = OH.leftButFriendsGUI;
					if(GUI.Button (new Rect(dxFriendsBut-36,hh-92,34,92),"")){
						if(friendListDelta>0) friendListDelta--;
					}
					GUI.skin = OH.rightButFriendsGUI;
					if(GUI.Button (new Rect(ww-dxFriendsBut+2,hh-92,34,92),"")){
						if(OH.friendsList.Length-friendListDelta>numFriendsBut-1) friendListDelta++;
					}	
					GUI.skin = OH.skinSmalerFont;
					for(int i = 0;i<numFriendsBut;i++){
						if(i==0){
							// Here slot 0 only draws the invite frame; its click does nothing.
							if(GUI.Button(new Rect(dxFriendsBut+63*i+5,hh-92+2,52,76),"")){
							}
							GUI.DrawTexture(new Rect(dxFriendsBut+63*i+7,hh-92+24,48,48),OH.addFriendTex);
							GUI.DrawTexture(new Rect(dxFriendsBut+63*i,hh-92,63,92),OH.friendsFrame);
							
							
						} else {
						int numInFriends = i-1;
						// The member shown is the slot's position plus the scroll offset, mapped
						// through clanMembersRating.
						if(numInFriends+friendListDelta<OH.clanMembersTex.Length)
						{
							if(GUI.Button(new Rect(dxFriendsBut+63*i+5,hh-92+2,52,76),"")){
								friendInfo = true;
								// The member popup is filled by the GetClanMemberInfo coroutine,
								// started by name. It reuses the friend popup's fields.
								StartCoroutine("GetClanMemberInfo",OH.clanMembersRating[numInFriends+friendListDelta]);
							}
							if(OH.clanMembersTex[numInFriends]!=null)
							GUI.DrawTexture(new Rect(dxFriendsBut+63*i+7,hh-92+24,48,48),OH.clanMembersTex[OH.clanMembersRating[numInFriends+friendListDelta]]);
						}
						GUI.DrawTexture(new Rect(dxFriendsBut+63*i,hh-92,63,92),OH.friendsFrame);
						if(numInFriends+friendListDelta<OH.clanMembersLevel.Length)
						GUI.Label(new Rect(dxFriendsBut+63*i+18,hh-92+66,25,23),""+OH.clanMembersLevel[OH.clanMembersRating[numInFriends+friendListDelta]]);
						}
					}
					}
					
					if(friendInfo){

                        GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                        GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                        GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                        GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "");
                        GUI.Box(new Rect(0.3f * ww, 0.3f * hh, 0.4f * ww, 0.5f * hh), "Ваш друг");

					if(friendInfoTex!=null)
					GUI.DrawTexture(new Rect(0.5f*ww-32,0.35f*hh,64,64),friendInfoTex);
					string infoText = "";
					infoText = infoText + "Имя: " + friendInfoName;
					infoText = infoText + "\nid: " + friendInfoId;
					infoText = infoText + "\n\nУровень: " + friendInfoLevel;
					
					infoText = infoText + "\n\nМакс. здоровье: " + friendInfoMaxHealth;
					infoText = infoText + "\nМакс. защита: " + friendInfoMaxArmor;
					infoText = infoText + "\nСкорость: " + friendInfoSpeed;
					
						GUI.Label(new Rect(0.35f*ww,0.45f*hh,0.4f*ww,0.3f*hh),infoText);
				
						if(GUI.Button(new Rect(0.4f*ww,0.7f*hh,0.2f*ww,0.05f*hh),"Закрыть"))
						{
							friendInfo = false;
						}
                    }
				
				}
				
			GUI.skin = OH.skin;
			// "To menu" is drawn on every clan page.
			if(GUI.Button(new Rect(0.02f*ww,0.75f*hh,0.18f*ww,0.08f*hh),"В МЕНЮ"))
			{
				oldMODE = MODE;
				MODE = 0;
				menuLerpTime = Time.time;
			}
			
		} else 
		if(MODE==11)
		{// СОЗДАНИЕ КЛАНА
			GUI.skin = OH.skin;
			// Clan creation screen: it shows only a loading box and has no way back.
			GUI.Box(new Rect(0.2f*ww,0.3f*hh,0.6f*ww,0.1f*hh),"Подождите, идёт загрузка...");
		} else 
		if(MODE==12&&Time.time-menuLerpTime>1)
		{// РЕЙТИНГ
			// Rating list, or the details of one clan while isShowClan is true.
			if(!isShowClan)
			{
				// Loads the first page of the top list in order 0.
				if(GUI.Button(new Rect(0.01f*ww,0.3f*hh,0.2f*ww,0.1f*hh),"Показать топ кланов")){
					firstClanNum = 0;
					clanListOrder = 0;
					UpdateClanList(clanListOrder,firstClanNum);
				}
				
				if(clanListId!=null)
				{
				// One row per entry except the last in clanListId.
				for(int i = 0;i<clanListId.Length-1;i++)
				{
					// Ranks run on across pages. Example: firstClanNum 8, row 0 is shown as rank
					// 9.
					GUI.Box(new Rect(0.23f*ww,0.2f*hh+0.08f*hh*i,0.06f*ww,0.07f*hh),""+(firstClanNum+i+1));
					if(GUI.Button(new Rect(0.345f*ww,0.2f*hh+0.08f*hh*i,0.6f*ww,0.07f*hh),clanListName[i]+"  "+clanListNumMembers[i]+"/"+clanListMaxMembers[i]+"   Убийств:"+clanListKills[i]))
					{
						showClanNum = i;
						isShowClan = true;
					}
					if(clanListTex[i]!=null)
					GUI.DrawTexture(new Rect(0.29f*ww,0.2f*hh+0.08f*hh*i,0.07f*hh,0.07f*hh),clanListTex[i]);
				}
				// Pages move in steps of 8. "Next" has no upper limit, and "Prev" stops at 0.
				if(GUI.Button(new Rect(0.75f*ww,0.85f*hh,0.1f*ww,0.07f*hh),"След."))
				{
					firstClanNum+=8;
					UpdateClanList(clanListOrder,firstClanNum);
				}
				if(GUI.Button(new Rect(0.45f*ww,0.85f*hh,0.1f*ww,0.07f*hh),"Пред."))
				{
					firstClanNum-=8;
					if(firstClanNum<0)firstClanNum = 0;
					UpdateClanList(clanListOrder,firstClanNum);
				}
				}
			} else {
				// Details of the chosen clan from the list arrays at showClanNum.
				GUI.Box(new Rect(0.2f*ww,0.3f*hh,0.6f*ww,0.5f*hh),clanListName[showClanNum]);
				string infoText = "Участников/максимум: "+clanListNumMembers[showClanNum]+"/"+clanListMaxMembers[showClanNum];
				infoText = infoText + "\nОпыта: " + clanListExp[showClanNum];
				infoText = infoText + "\nУбито: " + clanListKills[showClanNum];
				infoText = infoText + "\nВложено монет: " + clanListMoney[showClanNum];
				GUI.Label(new Rect(0.3f*ww,0.4f*hh,0.4f*ww,0.3f*hh),infoText);
				
				if(GUI.Button(new Rect(0.25f*ww,0.7f*hh,0.18f*ww,0.08f*hh),"Назад"))
				{
					isShowClan = false;
				}
				
				// A join request needs level 5, a clan that is not full and no current clan
				// (clanId < 0).
				if(OH.level>=5)
				{
					if(clanListNumMembers[showClanNum]>=clanListMaxMembers[showClanNum])
					{
					GUI.skin = OH.skinSmalerFont;
					GUI.Box(new Rect(0.47f*ww,0.7f*hh,0.28f*ww,0.08f*hh),"Этот клан заполнен.");
					} else if(OH.clanId<0){
					if(GUI.Button(new Rect(0.47f*ww,0.7f*hh,0.28f*ww,0.08f*hh),"Подать заявку"))
					{
						// Sending a request returns to the list.
						OH.SendClanEnterRequest(clanListId[showClanNum]);
						isShowClan = false;
					}
					} else {
					GUI.skin = OH.skinSmalerFont;
					GUI.Box(new Rect(0.47f*ww,0.7f*hh,0.28f*ww,0.08f*hh),"Вы уже состоите в клане.");
					}
				} else {
					GUI.skin = OH.skinSmalerFont;
					GUI.Box(new Rect(0.47f*ww,0.7f*hh,0.28f*ww,0.08f*hh),"Нужен 5 уровень, чтобы вступить в клан.");
				}
				
			}
			
			
			GUI.skin = OH.skin;
			if(GUI.Button(new Rect(0.02f*ww,0.75f*hh,0.18f*ww,0.08f*hh),"В МЕНЮ"))
			{
				oldMODE = MODE;
				MODE = 0;
				menuLerpTime = Time.time;
			}
			
		}
		}
		
		// Side buttons, drawn in every mode. The photo button (PC only) does nothing when clicked.
		GUI.skin = OH.photoGUI;
		if(OH.platformType==MonoGame.platform_PC)
		if(	GUI.Button(new Rect(0.95f*ww,0.2f*hh,35,35),""))
		{
		}
		
		GUI.skin = OH.soundGUI;
		if(	GUI.Button(new Rect(0.95f*ww,0.27f*hh,35,35),""))
		{
			// The sound button toggles between 0 and 1: volume 1 becomes 0 and 0 becomes 1. A
			// value in between, such as 0.3, becomes 0.7.
			AudioListener.volume = 1-AudioListener.volume;
		}
		// The mute cross is shown below 0.1 volume.
		if(AudioListener.volume<0.1f)
		GUI.DrawTexture(new Rect(0.95f*ww,0.27f*hh,35,35),OH.muteKrest);
		
		
		if(OH.platformType==MonoGame.platform_PC){
		
		GUI.skin = OH.fullScreenGUI;
		// The fullscreen toggle appears only on PC.
		if(	GUI.Button(new Rect(0.95f*ww,0.41f*hh,35,35),""))
		{
			Screen.fullScreen = !Screen.fullScreen;
		}
		}
		
		GUI.skin = OH.questionGUI;
		// The help button sets oldMODE to the current mode, so the camera moves from any screen.
		if(	GUI.Button(new Rect(0.95f*ww,0.34f*hh,35,35),""))
		{
			oldMODE = MODE;
			MODE = 8;
			menuLerpTime = Time.time;
		}
		
		if(OH.platformType==MonoGame.platform_PC){
		GUI.skin = OH.emptySkin;
		// On PC the Android icon also opens the help screen, which holds the Android bonus code
		// entry.
		if(GUI.Button(new Rect(0.945f*ww,0.47f*hh,44,51),OH.androidTex))
		{
			oldMODE = MODE;
			MODE = 8;
			menuLerpTime = Time.time;
		}
		}
		
		
	}	
	
}
