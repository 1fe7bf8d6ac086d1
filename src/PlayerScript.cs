/*
 * Drives one player character in a Photon-networked side-on game. The same component runs either
 * as the locally controlled player (type 0, also used in offline mode) or as a remote copy (type
 * 1) that only follows synced state. Init loads stats, weapons and ammo from OH and runs again on
 * every respawn. Update turns keyboard or touch flags into movement, hazard ticks and shots for
 * the local player, and interpolates remote copies. Shots, chat, skins and deaths use paired
 * methods: the public one sends an RPC to all clients when in a room, and otherwise calls the
 * underscore RPC body directly. OnPhotonSerializeView streams position, facing, aim and weapon,
 * and OnGUI draws the HUD and the touch buttons whose rectangles the touch handlers test.
 */
using UnityEngine;
using System.Collections;

public class PlayerScript : Photon.MonoBehaviour {

	/// <summary>
	/// Synced player state. posX and posY hold world coordinates times 60 as shorts, so x = 1.5 is
	/// sent as 90. aimAngle holds whole degrees.
	/// </summary>
	public struct PlayerProps {
		public short health;
		public short armor;
		public short posX;
		public short posY;
		public bool isRight;
		public short aimAngle;
		public bool isMoving;
		public bool isInvisible;
	}

	/// <summary>
	/// Four ammo counters, one per ammo type index 0 to 3. Each slot stores 1 minus the value and
	/// the getter returns 1 minus the stored value, so a read returns what was written. A slot that
	/// was never written reads as 1.
	/// </summary>
	public class Bullets {

		int[] _bullets = new int[4];
		
        public Bullets() {

        }

		public int this[int index] 
		{
			get 
			{
				return -_bullets[index] + 1;
			}
			set 
			{
				_bullets[index] = 1 - value;
			}	  
		}
	}

	/// <summary>
	/// 0 for the locally controlled or offline player, 1 for a remote copy; Update and OnGUI branch
	/// on it.
	/// </summary>
	public int type = 0;
	ObjectsHolderScript OH;
	/// <summary>
	/// While true, Update skips everything after the chat and pain upkeep. _Die sets it, and the
	/// Init call in RespawnInMoment clears it.
	/// </summary>
	bool dead = true;
	
    public float speed = 5.0f;
    public float jumpSpeed = 10.0f;
	
    /// <summary>
    /// Set each frame from the CharacterController's Below collision flag and checked for jumping
    /// on the next frame.
    /// </summary>
    bool grounded = false;

    private CharacterController controller;
    /// <summary>
    /// Velocity carried between frames. x eases toward the input speed; y accumulates gravity and
    /// is replaced by the controller's actual velocity after each move.
    /// </summary>
    Vector3 moveDirection = Vector3.zero;
	public GameObject weapon;
	public GameObject rightHand;
	public GameObject shootPoint;

	public Bullets bullets = new Bullets();
	
	/// <summary>
	/// Respawn point outside "OL" games, taken from the spawn position in Start and replaceable
	/// through SetInitPos.
	/// </summary>
	Vector3 initPos;
	/// <summary>
	/// Caret-joined skin, head, body and legs item numbers, passed to ChangeSkinPlayer on the
	/// ragdoll at death.
	/// </summary>
	string skinStr = "0^0^0^0";
	int numSkin = 0;

	public int kills = 0;
	public int points = 0;
	public int deadTimes = 0;

	Vector3 correctPlayerPos = new Vector3(-10000, -10000, 0);

	public GameObject teleportSound;

	public GameObject pointsTextGO;
	public GameObject chatMessageGO;

	/// <summary>
	/// True while the chat field is open. Update then ignores weapon, jump, fire and aim input and
	/// keeps the horizontal target speed at zero.
	/// </summary>
	public bool noControl = false;

    public PlayerProps playerProps;

	public bool[] isWeapon;
	/// <summary>
	/// Per-slot time of the last fire attempt, compared with OH.weaponShotDeltaTime to enforce each
	/// weapon's fire interval.
	/// </summary>
	float[] lastShotTime;

	/// <summary>
	/// Weapon slot, the weapon number modulo 30. numWeapon keeps the full number, including the
	/// level part.
	/// </summary>
	public int activeWeapon = 0;
    /// <summary>
    /// Seconds of damage immunity after GetInvulnerability; GetDamage zeroes damage inside this
    /// window.
    /// </summary>
    public float invulnerabilityTime = 30f;
    public float invisibilityTime = 30f;

	//Фиксированные параметры
	public short maxHealth;
	public short maxArmor;
	public float air = 30f;
	public float maxAir;
	public float antiAcid = 0;
	public float maxAntiAcid;
	public float antiLava = 0;
	public float maxAntiLava;
	public float fuel;
	public float maxFuel;

	/// <summary>
	/// Four key flags shown in the HUD; Init clears them on every spawn.
	/// </summary>
	public bool[] keys;

	/// <summary>
	/// Arm pitch in degrees: -90 level, -135 aiming up, -45 aiming down. LateUpdate applies it to
	/// the right hand, and _CreateShot applies it to the projectile.
	/// </summary>
	float aimAngle = 0;
	public int id;
	public GameObject ragdoll;
	public int[] maxBullets;
	float lastTickTime = 0;

	/// <summary>
	/// Points given to the killer: 2 plus twice OH.level, so level 3 is worth 8.
	/// </summary>
	int pointsForKillMe = 0;

	string chatMessage = string.Empty;

	/// <summary>
	/// Time when the shown chat text is cleared; 0 means nothing is pending.
	/// </summary>
	float timeOfEndChatMessage = 0f;

	int numWeapon;

	Texture clanTex = null;
	Camera mainCamera;

	/// <summary>
	/// Touch button areas in GUI coordinates, with y pointing down. OnGUI rebuilds them every frame
	/// for the local player, and the touch handlers test against them. They stay zero-sized until
	/// the first OnGUI call.
	/// </summary>
	Rect tapJumpRect;
	Rect tapFireRect;
	Rect tapOpenRect;
	Rect tapPrewWeaponRect;
	Rect tapNextWeaponRect;

	float moveDirectionX = 0;

	/// <summary>
	/// Input state shared between the keyboard reading in Update and the EasyTouch handlers. Jump,
	/// weapon switch and open are one-shot flags that Update clears once it has used them.
	/// </summary>
	float horizontalMove = 0;
	float verticalMove = 0;
	bool jumpMove = false;
	bool weaponPrewMove = false;
	bool weaponNextMove = false;
	bool fireMove = false;
	bool openMove = false;
	Vector2 moveTapPos;

	/// <summary>
	/// Counts of overlapping zones of each kind that the player is inside. The Enter methods raise
	/// them and the Exit methods lower them. An effect applies while its count is above zero, so
	/// two overlapping water volumes need two exits.
	/// </summary>
	int enterWater = 0;
	int enterLava = 0;
	int enterAcid = 0;
	int enterStrongAcid = 0;
	int enterLedder = 0;
	int enterLovuwka = 0;
	int enterLift = 0;

	/// <summary>
	/// Strength of the red damage overlay. GetDamage raises it, Update decays it by 0.5 per second
	/// and clamps it to 0..3, and OnGUI draws it with alpha capped at 1.
	/// </summary>
	float painAlpha = 0;

	/// <summary>
	/// Time of the last full property send, so id, skin and clan go out at most every 5 seconds.
	/// </summary>
	float lastSendProps = 0;
	float lastSendCoords = 0;

	float lastInvulnerabilityStart;
	float lastInvisibilityStart;

	/// <summary>
	/// When the pending respawn happens; drives the death countdown in OnGUI.
	/// </summary>
	float timeOfRespawn = 0;

	/// <summary>
	/// -1 means no clan; any other value lets the clan icon be drawn over the player.
	/// </summary>
	int playerClanId = -1;

	void Start()
	{
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

		// Puts both attack clips on layer 1 and limits them to the Spine2 bone and its children.
		// They then play over the run and idle clips on the upper body only.
		animation["attack-axe"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2"));
		animation["attack-axe"].layer = 1;
		animation["attack-lightSword"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2"));
		animation["attack-lightSword"].layer = 1;
		
		// Recorded before Init so RespawnInMoment can return the player here.
		initPos = transform.position;

		Init();

		// Init has just cleared dead, but the local player still starts hidden, frozen and dead.
		// It enters play through RespawnInMoment after the normal respawn delay.
		if(PhotonNetwork.offlineMode || photonView.isMine)
		{
			dead = true;
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].enabled = false;
			}
			
			controller.enabled = false;
			StartCoroutine("RespawnInMoment");

			// Local clan data is taken straight from OH, unlike remote copies, which download
			// their icon through LoadClanTex.
			if(OH.clanId != -1)
			{
				playerClanId = OH.clanId;
				clanTex = OH.clanTexMini;
			}
		}
	}

	/// <summary>
	/// Downloads the clan icon PNG for playerClanId. Any download error falls back to OH.noClanTex,
	/// so an icon is still drawn. Started from OnPhotonSerializeView when clan data arrives.
	/// </summary>
	IEnumerator LoadClanTex()
	{
		WWW clanTexWWW = new WWW("http://games.example/MinecraftBattles/clanTex/" + playerClanId + ".png");
		
		yield return clanTexWWW;

		if(clanTexWWW.error == null)
		{
			clanTex = clanTexWWW.texture;
		}
		else{
			clanTex = OH.noClanTex;
		}
	}
	
	/// <summary>
	/// Replaces the point RespawnInMoment uses outside "OL" games.
	/// </summary>
	void SetInitPos(Vector3 _initPos)
	{
		initPos = _initPos;
	}

	//Инициализация
	void Init()
	{
		// Rebuilds all per-life state from OH. It runs from Start and again at the end of every
		// respawn, so anything set here resets on each life.
		OH = GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();

		pointsForKillMe = 2 + OH.level*2;

		controller = gameObject.GetComponent<CharacterController>();
		isWeapon = new bool[OH.weaponParams.Length];

		// Shop entries weapon_axe through weapon_crossbow map to isWeapon slots 0 upward; any shop
		// level above 0 means the weapon is owned.
		for(int i=MonoGame.weapon_axe;i<=MonoGame.weapon_crossbow;i++)
		{
			if(OH.shop[i] > 0) isWeapon[i-MonoGame.weapon_axe] = true;
			else isWeapon[i-MonoGame.weapon_axe] = false;
		}

		lastShotTime = new float[OH.weaponParams.Length];

		maxBullets = new int[4];
		for(int i=0;i<4;i++)
		{
			bullets[i] = 0;
			maxBullets[i] = OH.maxBullets[i];
		}

		//Патроны
		for(int i=0;i<4;i++)
		{
			// Starting ammo doubles with each shop level: initBullets 10 at level 3 gives 10*2^2 =
			// 40, and level 0 gives none.
			if(OH.shop[i] < 1) bullets[i] = 0;
			else bullets[i] = OH.initBullets[i]*(int)Mathf.Pow(2, OH.shop[i]-1);
		}

		// On PC, an active weapon VIP grants a fixed weapon set and overrides the shop-based ammo.
		// Type 0 sets ammo types 0 and 1 to twice initBullets; type 1 sets all four to four times
		// initBullets.
		if(OH.platformType == MonoGame.platform_PC && OH.weaponVIPEndTime - Time.time > 0)
		{
			if(OH.weaponVIPtype == 0)
			{
				isWeapon[0] = true;
				isWeapon[MonoGame.weapon_pistol-MonoGame.weapon_axe] = true;
				isWeapon[MonoGame.weapon_doubleShotgun-MonoGame.weapon_axe] = true;
				isWeapon[MonoGame.weapon_rifle-MonoGame.weapon_axe] = true;
				bullets[0] = OH.initBullets[0]*2;
				bullets[1] = OH.initBullets[1]*2;
			}
			else if(OH.weaponVIPtype == 1)
			{	
				isWeapon[0] = true;
				isWeapon[MonoGame.weapon_pistol-MonoGame.weapon_axe] = true;
				isWeapon[MonoGame.weapon_doubleShotgun-MonoGame.weapon_axe] = true;
				isWeapon[MonoGame.weapon_rifle-MonoGame.weapon_axe] = true;
				isWeapon[MonoGame.weapon_twoMachinegun-MonoGame.weapon_axe] = true;
				isWeapon[MonoGame.weapon_machinegun-MonoGame.weapon_axe] = true;
				isWeapon[MonoGame.weapon_minigun-MonoGame.weapon_axe] = true;
				bullets[0] = OH.initBullets[0]*4;
				bullets[1] = OH.initBullets[1]*4;
				bullets[2] = OH.initBullets[2]*4;
				bullets[3] = OH.initBullets[3]*4;
			}
		}	
		//Параметры игрока
		playerProps.health = (short)(OH.maxHealth + OH.clanHealthBonus);
		// Health was just set to maxHealth plus the clan bonus, and armor starts empty each life.
		playerProps.armor = 0;

		keys = new bool[4];
		for(int i=0;i<keys.Length;i++){
			keys[i] = false;
		}

		maxHealth = (short)(OH.maxHealth + OH.clanHealthBonus);
		maxArmor = (short)(OH.maxArmor + OH.clanArmorBonus);
		maxAir = OH.maxAir;
		maxAntiAcid = OH.maxAntiAcid;
		maxAntiLava = OH.maxAntiLava;
		maxFuel = OH.maxFuel;

		speed = OH.speed + OH.clanSpeedBonus;

		air = 30f;
		antiAcid = 0;
		antiLava = 0;

		// Remote copies become type 1, but offline mode forces type 0 even when photonView.isMine
		// is false.
		if(photonView.isMine){
			type = 0;
		}
		else{
			type = 1;
		}

		if(PhotonNetwork.offlineMode){
			type = 0;
		}
		
		animation.CrossFade("idle", 0.3f);
		// Same yaw that remote copies use when isRight is true.
		transform.rotation = Quaternion.Euler(0, 270, 0);
		id = OH.playerId;

		// Cleared here, then set again by Start for the local player's first spawn.
		dead = false;

		// Every life starts with weapon number 1.
		TakeWeapon(1);

		enterAcid = enterLava = enterStrongAcid = enterWater = enterLovuwka = 0;

		// Moves the last invulnerability start 60 seconds into the past. With the default
		// 30-second invulnerabilityTime, a new life starts unprotected.
		lastInvulnerabilityStart = Time.time - 60;

		// Only the local player broadcasts its skin; remote copies get theirs through
		// OnPhotonSerializeView.
		if(type == 0)
		{
			skinStr = OH.playerItemNumSkin + "^" + OH.playerItemNumHead + "^" + OH.playerItemNumBody + "^" + OH.playerItemNumLegs;
			SetSkin();
		}
	}

	/// <summary>
	/// Sends the skin string to every client when in a room, or applies it locally when there is no
	/// room.
	/// </summary>
	public void SetSkin()
	{
		if(PhotonNetwork.room != null){
			photonView.RPC("_SetSkin", PhotonTargets.All, (OH.playerItemNumSkin + "^" + OH.playerItemNumHead + "^" + OH.playerItemNumBody + "^" + OH.playerItemNumLegs));		
		}else{
			_SetSkin((OH.playerItemNumSkin + "^" + OH.playerItemNumHead + "^" + OH.playerItemNumBody + "^" + OH.playerItemNumLegs), null);
		}
	}

	[RPC]
	void _SetSkin(string itemsStr, PhotonMessageInfo info)
	{
		// Any component that answers ChangeSkinPlayer applies the skin, and the active weapon is
		// then taken again.
		gameObject.SendMessage("ChangeSkinPlayer", itemsStr, SendMessageOptions.DontRequireReceiver);

		TakeWeapon(activeWeapon);
	}

	/// <summary>
	/// Broadcasts the typed chat text the same way SetSkin broadcasts skins.
	/// </summary>
	public void ChatMessage()
	{
		if(PhotonNetwork.room != null){
			photonView.RPC("_ChatMessage", PhotonTargets.All, chatMessage);		
		}else{
			_ChatMessage(chatMessage, null);
		}
	}

	[RPC]
	void _ChatMessage(string _chatMessage, PhotonMessageInfo info)
	{
		chatMessageGO.SendMessage("SetText", _chatMessage);
		// The text stays for 5 seconds; Update clears it once this time passes.
		timeOfEndChatMessage = Time.time + 5f;
	}

	/// <summary>
	/// Requests spoken audio for the message text over WWW and stores it in the AudioSource clip
	/// without playing it.
	/// </summary>
	IEnumerator VoiceMessage(string _chatMessage)
	{
		WWW www = new WWW("http://translate.google.ru/translate_tts?ie=UTF-8&q=" + _chatMessage + "&tl=ru&total=3&idx=1&textlen=" + _chatMessage.Length + "&prev=input");
		yield return www;
		audio.clip = www.GetAudioClip(false, false, AudioType.MPEG);
	}
	//Взять оружие
	public void TakeWeapon(int _numWeapon)
	{
		print("TakeWeapon " + _numWeapon);
		// OH may still be unset if this runs before Init, so it is looked up here. The weapon
		// object is only told to switch when OH is found.
		if(OH == null)
		{
			OH = GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		}
		if(OH != null)
		{
			weapon.SendMessage("ChangeWeapon", _numWeapon);
		}

		// A weapon number is the slot plus 30 times the level index from OH.weaponLevelToNum. Slot
		// 3 at level index 2 is 63: activeWeapon becomes 3, and numWeapon keeps 63 for the stream
		// and for shots.
		activeWeapon = _numWeapon % 30;
		numWeapon = _numWeapon;
	}

	/// <summary>
	/// Re-applies the stored full weapon number.
	/// </summary>
	void _TakeWeapon()
	{
		TakeWeapon(numWeapon);
	}

	/// <summary>
	/// Adds a horizontal push; Update's lerp then eases moveDirection.x back toward the input
	/// speed.
	/// </summary>
	void PushChar(Vector3 pushDir)
	{
		moveDirection.x += pushDir.x;
	}

	void Update()
	{
		// Reset each frame. It stays 0 unless control is allowed, so the player stops while
		// chatting.
		moveDirectionX = 0;

		painAlpha -= 0.5f*Time.deltaTime;

		if(painAlpha < 0) painAlpha = 0;
		if(painAlpha > 3f) painAlpha = 3f;

		// Chat expiry and pain decay run before the dead check, so they continue while dead.
		if(timeOfEndChatMessage != 0f && Time.time > timeOfEndChatMessage)
		{
			timeOfEndChatMessage = 0;
			chatMessageGO.SendMessage("SetText", string.Empty);
		}

		if(dead) return;

		// Invisibility ends automatically invisibilityTime seconds after GetInvisibility.
		if(playerProps.isInvisible && Time.time - lastInvisibilityStart > invisibilityTime) LostInvisibility();

		if(type == 0)
		{
			// On other platforms, the input fields keep whatever the touch handlers set.
			if(OH.platformType == MonoGame.platform_PC)
			{
				horizontalMove = Input.GetAxis("Horizontal");
				verticalMove = Input.GetAxis("Vertical");
				jumpMove = Input.GetButton("Jump");
				weaponPrewMove = Input.GetKeyDown(KeyCode.Comma);
				weaponNextMove = Input.GetKeyDown(KeyCode.Period);

				if(Input.GetAxis("Fire1") > 0) fireMove = true;
				else fireMove = false;
				
				openMove = Input.GetKeyDown(KeyCode.Z);
			}

			if(!noControl)
			{		
				// Previous and next scan from the current slot toward slot 0 or the last slot, and
				// take the first owned weapon with its level-encoded number. Nothing changes if
				// none is found.
				if(weaponPrewMove)
				{
					for(int i=activeWeapon-1;i>=0;i--){
						if(isWeapon[i]){
							TakeWeapon(i+OH.weaponLevelToNum[OH.shop[i+MonoGame.weapon_axe]]*30);	
							break;
						}
					}
					
					weaponPrewMove = false;
				}else if(weaponNextMove)
				{
					for(int i=activeWeapon+1;i<isWeapon.Length;i++){
						if(isWeapon[i]){
							TakeWeapon(i+OH.weaponLevelToNum[OH.shop[i+MonoGame.weapon_axe]]*30);
							break;
						}
					}
					
					weaponNextMove = false;
				}

				// Number keys 1 to 9 and 0 select slots 0 to 9 directly if owned, reading the
				// level from the matching shop entry.
				if(Input.GetKeyDown(KeyCode.Alpha1) && isWeapon[0])
				{
					TakeWeapon(0+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_axe]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha2) && isWeapon[1])
				{
					TakeWeapon(1+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_staff]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha3) && isWeapon[2])
				{
					TakeWeapon(2+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_pistol]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha4) && isWeapon[3])
				{
					TakeWeapon(3+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_doubleShotgun]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha5) && isWeapon[4])
				{
					TakeWeapon(4+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_rifle]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha6) && isWeapon[5])
				{
					TakeWeapon(5+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_twoMachinegun]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha7) && isWeapon[6])
				{
					TakeWeapon(6+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_machinegun]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha8) && isWeapon[7])
				{
					TakeWeapon(7+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_minigun]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha9) && isWeapon[8])
				{
					TakeWeapon(8+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_sniper]]*30);
				}
				if(Input.GetKeyDown(KeyCode.Alpha0) && isWeapon[9])
				{
					TakeWeapon(9+OH.weaponLevelToNum[OH.shop[MonoGame.weapon_crossbow]]*30);
				}

				// Sends PlayerPressed, with this player as the argument, to every collider within
				// 1 unit of a point 1 unit above the player's origin.
				if(openMove)
				{
					Collider[] hitColliders = Physics.OverlapSphere(transform.position + Vector3.up, 1f);
					
					for (int i = 0; i < hitColliders.Length; i++) {
						hitColliders[i].gameObject.SendMessage("PlayerPressed", gameObject, SendMessageOptions.DontRequireReceiver);
					}
					
					openMove = false;
				}

				// A full jump is allowed on the ground, on ladders, and in water, acid, strong
				// acid or lava zones. In the air, holding jump spends fuel at 1 per second for a
				// half-strength lift each frame.
				if (grounded || enterLedder > 0 || enterWater > 0 || enterAcid > 0 || enterStrongAcid > 0 || enterLava > 0){
		            if(jumpMove){
		                moveDirection.y = jumpSpeed;
		                jumpMove = false;
					}
				}
				else if(jumpMove && fuel > 0)
				{
					moveDirection.y = jumpSpeed*0.5f;
					fuel -= Time.deltaTime;
					jumpMove = false;
				}
			}
			else{
				if(Input.GetKeyDown(KeyCode.Return))
				{
					print("yes");
				}
			}

			// While enterLovuwka is above zero, 100 damage is applied every frame.
			if(enterLovuwka > 0)
			{
				DamageMessage dm = new DamageMessage();
				dm.id_killer = -1;
				dm.weaponType = 100;
				dm.damage = 100;
				GetDamage(dm);
			}

			// Hazards act in ticks of 0.25 s. Out of water, air refills 0.5 per tick up to 30. In
			// water it drains 1 per second, so 30 air lasts 30 s before 1 damage per tick begins.
			if(Time.time - lastTickTime > 0.25f)
			{
				DamageMessage dm = new DamageMessage();
				dm.id_killer = -1;
				dm.weaponType = 100;

				if(enterWater <= 0 && air < 30f) air += 0.5f;
				if(enterWater > 0)
				{
					if(air > 0){
						air -= 0.25f;
					}
					else{
						dm.damage = 1;
						GetDamage(dm);
					}
				}
				// Acid drains antiAcid by 0.25 per tick, otherwise it deals 3 damage. Strong acid
				// needs antiAcid above 2 and drains 0.75 per tick, otherwise it deals 6. Lava
				// drains antiLava, otherwise it deals 4.
				if(enterAcid > 0)
				{
					if(antiAcid > 0){
						antiAcid -= 0.25f;
					}
					else{
						dm.damage = 3;
						GetDamage(dm);
					}
				}
				if(enterStrongAcid > 0)
				{
					if(antiAcid > 2){
						antiAcid -= 0.75f;
					}
					else{
						dm.damage = 6;
						GetDamage(dm);
					}
				}
				if(enterLava > 0)
				{
					if(antiLava > 0){
						antiLava -= 0.25f;
					}
					else{
						dm.damage = 4;
						GetDamage(dm);
					}
				}
				
				lastTickTime = Time.time;
			}

			// Input in -1..1 becomes a speed. The run clip plays at that fraction of full speed,
			// and the model turns to face the x direction. Values within ±0.03 count as standing.
			if(!noControl) moveDirectionX = horizontalMove;
			moveDirectionX *= speed;

            if(moveDirectionX > 0.03f || moveDirectionX < -0.03f){
                animation.CrossFade("run", 0.3f);
                animation["run"].speed = Mathf.Abs(moveDirectionX/speed);
                transform.rotation = Quaternion.LookRotation(new Vector3(moveDirectionX, 0, 0));
                playerProps.isMoving = true;
            }
            else{
                animation.CrossFade("idle", 0.3f);
                playerProps.isMoving = false;
            }
			
            // Gravity accumulates into vertical velocity, while horizontal velocity eases toward
            // the target speed at rate 5 per second.
            moveDirection += Physics.gravity * Time.deltaTime;
			moveDirection.x = Mathf.Lerp(moveDirection.x, moveDirectionX, Time.deltaTime*5f);

			// Inside a lift, the controller is moved up and then back down by 0.25 units each
			// frame before the main move.
			if(enterLift > 0){
				controller.Move(Vector3.up * 0.25f);
				controller.Move(-Vector3.up * 0.25f);
			}

			// In water, acid, strong acid or lava zones, horizontal speed is capped at 60% of
			// speed and vertical speed at 5 in either direction.
			if(enterWater > 0 || enterAcid > 0 || enterStrongAcid > 0 || enterLava > 0)
			{
				if(Mathf.Abs(moveDirection.x) > speed*0.6f){
					moveDirection.x = Mathf.Sign(moveDirection.x)*speed*0.6f;
				}

				if(Mathf.Abs(moveDirection.y) > 5f){
					moveDirection.y = Mathf.Sign(moveDirection.y)*5f;
				}
			}
			// Ladders cancel falling but keep upward speed from jumps.
			if(enterLedder > 0 && moveDirection.y < 0)
			{
				moveDirection.y = 0;	
			}
			
            // Movement stays in the z = 0 plane. Vertical velocity is then replaced by what the
            // controller actually achieved, so landing or hitting a ceiling stops vertical motion.
            CollisionFlags flags = controller.Move(moveDirection * Time.deltaTime);

            transform.position = new Vector3(transform.position.x, transform.position.y, 0);

			moveDirection.y = controller.velocity.y;
			grounded = ((flags & CollisionFlags.Below) != 0);

			if(!noControl)
			{
				if(verticalMove > 0.1f) aimAngle = -135;
				else if(verticalMove < -0.1f) aimAngle = -45f;
	            else aimAngle = -90f;
			}
			
			// The fire time is recorded even when ammo is short. A shot needs every ammo type to
			// cover OH.weaponUsedBullets for the slot. Its damage is OH.weaponDamage times the
			// strength for the weapon's shop level, and the full weapon number is sent with it.
			if(fireMove && Time.time - lastShotTime[activeWeapon] > OH.weaponShotDeltaTime[activeWeapon] && !noControl)
			{
				lastShotTime[activeWeapon] = Time.time;

				bool enoughBullets = true;

				for(int i=0;i<4;i++)
				{
					if(bullets[i] < OH.weaponUsedBullets[activeWeapon,i])
					{
						enoughBullets = false;
						break;
					}
				}

				if(enoughBullets)
				{
					CreateShot((short)(OH.weaponDamage[activeWeapon]*OH.weaponStrengthLevel[OH.shop[activeWeapon+MonoGame.weapon_axe]]), id, (short)numWeapon);

					for(int i=0;i<4;i++)
					{
						bullets[i] -= OH.weaponUsedBullets[activeWeapon,i];
					}
				}
			}

			// Position is packed for the stream at 60 units per world unit, so y = 2.5 becomes
			// posY 150.
			playerProps.posX = (short)(transform.position.x*60);
			playerProps.posY = (short)(transform.position.y*60);
			
			// Facing right means a yaw above 180 degrees, matching the 270-degree yaw remote
			// copies use for isRight.
			if(Mathf.Sign(transform.rotation.eulerAngles.y - 180) > 0) playerProps.isRight = true;
			else playerProps.isRight = false;

			playerProps.aimAngle = (short)aimAngle;

			// Leaving the vertical range ±256 deals 100 damage credited to killer id 0.
			if(Mathf.Abs(transform.position.y) > 256){
				DamageMessage dm = new DamageMessage();
				dm.damage = 100;
				dm.id_killer = 0;
				dm.weaponType = 100;
				GetDamage(dm);
			}

			//Начинаем сообщение
			if(!noControl && Input.GetKeyDown(KeyCode.Return))
			{
				// Return opens the chat field; OnGUI sends the text and gives control back.
				chatMessage = string.Empty;
				noControl = true;
			}
		}
		else if(type == 1) //Non-local player
		{
			// Remote copies ease toward the last received packed position, divided back by 60, at
			// rate 5 per second. Facing, aim and the run or idle clip come straight from the
			// stream.
			transform.position = Vector3.Lerp(transform.position, new Vector3((float)playerProps.posX/60f, (float)playerProps.posY/60f, 0), Time.deltaTime*5f);
			if(playerProps.isRight)	transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
			else transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));

			aimAngle = playerProps.aimAngle;

			if(playerProps.isMoving){
				animation.CrossFade("run", 0.3f);
			}else{
				animation.CrossFade("idle", 0.3f);
			}
		}
	}
	
	//Управление для Android
	void OnEnable()
	{
		// The EasyTouch events are static, so OnDisable and OnDestroy both remove these handlers.
		// That stops the static delegates from calling into this component after it is disabled or
		// destroyed. Removing handlers that are already gone has no effect.
		EasyTouch.On_TouchDown += On_TouchDown;
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_Swipe += On_Swipe;
	}
	
	//Отключение обработчика событий
	void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent()
	{
		EasyTouch.On_TouchDown -= On_TouchDown;
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_Swipe -= On_Swipe;
	}

	/// <summary>
	/// Touch positions count y from the bottom while GUI rectangles count from the top, so y is
	/// flipped with Screen.height before the bounds test. Points on an edge count as inside.
	/// </summary>
	bool isInRect(Vector2 vec, Rect rect)
	{
		if(vec.x >= rect.xMin && vec.x <= rect.xMax && Screen.height - vec.y >= rect.yMin && Screen.height - vec.y <= rect.yMax)
			return true;
		return false;
	}

	/// <summary>
	/// The left half of the screen is a virtual stick anchored where the touch began. The right
	/// half sets jump and fire from the button rectangles.
	/// </summary>
	void On_TouchDown(Gesture gesture)
	{
		if(gesture.position.x < Screen.width/2)
		{
			moveTapPos = gesture.startPosition;
			// Screen.width/50 is integer division. On a 1000-pixel screen it is 20: a 30-pixel
			// drag gives 1.5, clamped to 1, and a 15-pixel drag gives 0.75, under the 0.9 dead
			// zone, so 0.
			horizontalMove = (gesture.position.x-gesture.startPosition.x)/(Screen.width/50);
			if(Mathf.Abs(horizontalMove) < 0.9f) horizontalMove = 0;
			if(horizontalMove < -1) horizontalMove = -1;
			else if(horizontalMove > 1) horizontalMove = 1;

			// Vertical aim divides by Screen.width/20. On 1000 pixels, a 30-pixel upward drag
			// gives 0.6, above 0.5, so verticalMove becomes 1.
			float k = (gesture.position.y-gesture.startPosition.y)/(Screen.width/20);
			verticalMove = 0;
			if(k > 0.5f) verticalMove = 1;
			else if(k < -0.5f) verticalMove = -1;
		}else{
			// Both flags are cleared first, so sliding off a button stops the action.
			fireMove = false;
			jumpMove = false;

			if(isInRect(gesture.position, tapJumpRect))
			{
				jumpMove = true;
			}

			if(isInRect(gesture.position, tapFireRect))
			{
				fireMove = true;
			}
		}
	}

	/// <summary>
	/// Releasing on the left resets the stick and hides its marker; releasing on the right clears
	/// every button flag.
	/// </summary>
	void On_TouchUp(Gesture gesture)
	{
		if(gesture.position.x < Screen.width/2){
			moveTapPos = Vector2.zero;
			horizontalMove = 0;
			verticalMove = 0;
		}else{
			fireMove = false;
			jumpMove = false;

			openMove = false;
			weaponNextMove = false;
			weaponPrewMove = false;
		}
	}

	void On_Swipe(Gesture gesture)
	{
	}

	/// <summary>
	/// Open and weapon switching trigger once per new touch, while jump and fire follow held
	/// touches in On_TouchDown.
	/// </summary>
	void On_TouchStart(Gesture gesture){

		if(isInRect(gesture.position, tapOpenRect))
		{
			openMove = true;
		}
		if(isInRect(gesture.position, tapNextWeaponRect))
		{
			weaponNextMove = true;
		}
		if(isInRect(gesture.position, tapPrewWeaponRect))
		{
			weaponPrewMove = true;
		}
	}
	
	void CreateShot(short damage, int _id, short _weapon)
	{
		if(PhotonNetwork.room != null){
			photonView.RPC("_CreateShot", PhotonTargets.All, damage, _id, _weapon);		
		}else{
			_CreateShot(damage, _id, _weapon, null);
		}
	}
	
	[RPC]
	void _CreateShot(short damage, int _id, short _weapon, PhotonMessageInfo info)
	{
		// Online, only the owner's copy carries damage, so damage comes only from the projectile
		// spawned on the owner's client.
		if(!PhotonNetwork.offlineMode)
		{
			if(!photonView.isMine)
			{
				damage = 0;
			}
		}

		// The prefab is chosen by slot (number modulo 30). Pitch is -aimAngle+90: level aim gives
		// 180, up 225, down 135. Yaw is +90 when facing right (yaw 270) and -90 when facing left.
		GameObject ball = Instantiate(OH.bullets[_weapon%30], new Vector3(shootPoint.transform.position.x, shootPoint.transform.position.y, 0), Quaternion.Euler(-aimAngle+90, 90*Mathf.Sign(transform.rotation.eulerAngles.y - 180), 0)) as GameObject;

		DamageMessage dm = new DamageMessage();
		dm.damage = damage;
		dm.id_killer = _id;
		dm.weaponType = _weapon;
		
		// The projectile receives damage, shooter id and weapon number through SetDamageParam, if
		// it handles that message.
		ball.SendMessage("SetDamageParam", dm, SendMessageOptions.DontRequireReceiver);

		// The listed weapon numbers trigger the layered attack clips set up in Start.
		if(_weapon == 0 || _weapon == 11 || _weapon == 41 || _weapon == 71)
		{
			animation.Play("attack-axe");
		}else if(_weapon == 30)
		{
			animation.Play("attack-axe");
		}else if(_weapon == 60)
		{
			animation.Play("attack-lightSword");
		}
	}

	void LateUpdate()
	{
		// Runs after animation, so the pitch from aimAngle overrides the animated arm pose every
		// frame.
		rightHand.transform.localRotation = Quaternion.Euler(aimAngle, rightHand.transform.localRotation.eulerAngles.y, rightHand.transform.localRotation.eulerAngles.z);
	}

	public void Teleport(Vector2 pos)
	{
		// No teleport sound plays during the first 2 seconds after a level load; z is kept.
		if(teleportSound != null && Time.timeSinceLevelLoad > 2)
		{
			Instantiate(teleportSound, transform.position, Quaternion.identity);
		}

		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}

	void EnterLift()
	{
		enterLift++;
	}

	void EnterWater()
	{
		enterWater++;
	}

	void EnterLava()
	{
		enterLava++;
	}

	void EnterAcid()
	{
		enterAcid++;
	}

	void EnterStrongAcid()
	{
		enterStrongAcid++;
	}

	void EnterLedder()
	{
		enterLedder++;
	}

	void EnterLovuwka()
	{
		enterLovuwka++;
	}

	void ExitLift()
	{
		enterLift--;
	}

	void ExitWater()
	{
		enterWater--;
	}

	void ExitLava()
	{
		enterLava--;
	}

	void ExitAcid()
	{
		enterAcid--;
	}

	void ExitStrongAcid()
	{
		enterStrongAcid--;
	}

	void ExitLedder()
	{
		enterLedder--;
	}

	/// <summary>
	/// Only this counter is clamped at zero.
	/// </summary>
	void ExitLovuwka()
	{
		enterLovuwka--;
		if(enterLovuwka < 0) enterLovuwka = 0;
	}

	void OnGUI()
	{
		// All GUI is rebuilt every frame. The local branch also recomputes the touch rectangles,
		// sized from screen width, near the right edge.
		float scrW = Screen.width;
		float scrH = Screen.height;

		if(type == 0)
		{
			tapJumpRect = new Rect(scrW*0.87f, scrH - scrW*0.3f, scrW*0.09f, scrW*0.09f);
			tapFireRect = new Rect(scrW*0.87f, scrH - scrW*0.2f, scrW*0.09f, scrW*0.09f);
			tapOpenRect = new Rect(scrW*0.87f, scrH - scrW*0.1f, scrW*0.09f, scrW*0.09f);
			tapPrewWeaponRect = new Rect(scrW*0.65f, scrH - 60 - scrW*0.1f, scrW*0.09f, scrW*0.09f);
			tapNextWeaponRect = new Rect(scrW*0.75f, scrH - 60 - scrW*0.1f, scrW*0.09f, scrW*0.09f);

			GUI.skin = OH.skin;

			// The HUD strip is 420 by 55 pixels, starting 200 pixels left of centre at the bottom.
			// It shows weapon slot markers 31 pixels apart with activeWeapon highlighted, then
			// health, armor, four ammo counts, four keys and four resource bars.
			Vector2 hudPos = new Vector2(scrW*0.5f-200, scrH - 42);

			GUI.Box(new Rect(hudPos.x, hudPos.y-5, 420, 55), string.Empty);

			for(int i=0;i<isWeapon.Length;i++)
			{
				if(activeWeapon == i){
					GUI.DrawTexture(new Rect(hudPos.x + 31*i + 8, hudPos.y-4, 27, 4), OH.chosenWeaponTex);
				}else{
					if(isWeapon[i]) GUI.DrawTexture(new Rect(hudPos.x + 31*i + 8, hudPos.y-4, 27, 4), OH.isWeaponTex);
					else GUI.DrawTexture(new Rect(hudPos.x + 31*i + 8, hudPos.y-4, 27, 4), OH.noWeaponTex);
				}
			}
		
			GUI.DrawTexture(new Rect(hudPos.x + 5, hudPos.y + 5, 32, 32), OH.healthTex);
			GUI.Label(new Rect(hudPos.x + 37, hudPos.y + 5, 48, 32), string.Empty + playerProps.health);

			GUI.DrawTexture(new Rect(hudPos.x + 85, hudPos.y + 5, 32, 32), OH.armorTex);
			GUI.Label(new Rect(hudPos.x + 117, hudPos.y + 5, 48, 32), string.Empty + playerProps.armor);

			GUI.skin = OH.skinSmalerFont;
			GUI.DrawTexture(new Rect(hudPos.x + 165, hudPos.y + 1, 25, 17), OH.bulletsTex[0]);
			GUI.Label(new Rect(hudPos.x + 165 + 32, hudPos.y, 32, 32), string.Empty + bullets[0]);
		
			GUI.DrawTexture(new Rect(hudPos.x + 165 + 56, hudPos.y + 1, 25, 17), OH.bulletsTex[1]);
			GUI.Label(new Rect(hudPos.x + 165 + 56 + 32, hudPos.y, 32, 32), string.Empty + bullets[1]);

			GUI.DrawTexture(new Rect(hudPos.x + 165, hudPos.y + 22, 25, 17), OH.bulletsTex[2]);
			GUI.Label(new Rect(hudPos.x + 165 + 32, hudPos.y + 22, 32, 32), string.Empty + bullets[2]);
			
			GUI.DrawTexture(new Rect(hudPos.x + 165 + 56, hudPos.y + 22, 25, 17), OH.bulletsTex[3]);
			GUI.Label(new Rect(hudPos.x + 165 + 56 + 32, hudPos.y + 22, 32, 32), string.Empty + bullets[3]);

			// keysTex[4] is drawn for any key not held.
			if(keys[0]) GUI.DrawTexture(new Rect(hudPos.x + 283, hudPos.y + 3, 25, 17), OH.keysTex[0]);
			else GUI.DrawTexture(new Rect(hudPos.x + 283, hudPos.y + 3, 25, 17), OH.keysTex[4]);

			if(keys[1]) GUI.DrawTexture(new Rect(hudPos.x + 315, hudPos.y + 3, 25, 17), OH.keysTex[1]);
			else GUI.DrawTexture(new Rect(hudPos.x + 315, hudPos.y + 3, 25, 17), OH.keysTex[4]);

			if(keys[2]) GUI.DrawTexture(new Rect(hudPos.x + 283, hudPos.y + 22, 25, 17), OH.keysTex[2]);
			else GUI.DrawTexture(new Rect(hudPos.x + 283, hudPos.y + 22, 25, 17), OH.keysTex[4]);

			if(keys[3]) GUI.DrawTexture(new Rect(hudPos.x + 315, hudPos.y + 22, 25, 17), OH.keysTex[3]);
			else GUI.DrawTexture(new Rect(hudPos.x + 315, hudPos.y + 22, 25, 17), OH.keysTex[4]);

			// Each bar is 64 pixels at full and scales with current over maximum, so air at 15 of
			// 30 draws 32 pixels.
			float airProgress = air/maxAir;
			float antiAcidProgress = antiAcid/maxAntiAcid;
			float antiLavaProgress = antiLava/maxAntiLava;
			float fuelProgress = fuel/maxFuel;

			GUI.DrawTexture(new Rect(hudPos.x + 350, hudPos.y + 2, 64f*airProgress, 9), OH.airLevel);
			GUI.DrawTexture(new Rect(hudPos.x + 350, hudPos.y + 12, 64f*antiAcidProgress, 9), OH.antiAcidLevel);
			GUI.DrawTexture(new Rect(hudPos.x + 350, hudPos.y + 22, 64f*antiLavaProgress, 9), OH.antiLavaLevel);
			GUI.DrawTexture(new Rect(hudPos.x + 350, hudPos.y + 32, 64f*fuelProgress, 9), OH.fuelLevel);

			// While chatting, Return or the Enter button sends the text and gives control back.
			// The field takes up to 64 characters and keeps focus.
			if(noControl){
				GUI.SetNextControlName("chatMessage");

				if(Event.current.Equals(Event.KeyboardEvent("return"))){
					ChatMessage();
					noControl = false;
				}

				chatMessage = GUI.TextField(new Rect(0.2f*scrW, 0.2f*scrH, 0.6f*scrW, 0.08f*scrH), chatMessage, 64);
				GUI.FocusControl("chatMessage");

				if(GUI.Button(new Rect(0.8f*scrW, 0.2f*scrH, 0.1f*scrW, 0.08f*scrH), "Enter")){
					ChatMessage();
					noControl = false;
				}
			}
			if(dead)
			{
				// Countdown to timeOfRespawn in whole seconds. In low-energy mode, the button
				// leaves through OH.SaveLevelDoneAndToMainMenu.
				GUI.Box(new Rect(0.3f*scrW, 0.1f*scrH, 0.4f*scrW, 0.05f*scrH), OH.Lang("Респаун в течении", "Respawn in") + " " + (int)(timeOfRespawn - Time.time) + OH.Lang(" сек", " sec"));
				if(OH.isLowEnergy && GUI.Button(new Rect(0.3f*scrW, 0.15f*scrH, 0.4f*scrW, 0.05f*scrH), "Увеличить энергию и не ждать"))
				{
					OH.SaveLevelDoneAndToMainMenu(5, 1);
				}
			}

			// WorldToScreenPoint counts y from the bottom, so y is flipped for GUI, and the icon
			// is drawn 0.17 of the screen height above the player's origin.
			Vector3 screenPos = mainCamera.WorldToScreenPoint(transform.position);
			if(playerClanId != -1 && clanTex != null) GUI.DrawTexture(new Rect(screenPos.x - 8, scrH - screenPos.y - 0.17f*scrH, 16, 16), clanTex);

			//Управление
			if(OH.platformType == MonoGame.platform_Android)
			{
				if(moveTapPos != Vector2.zero) GUI.DrawTexture(new Rect(moveTapPos.x - 0.07f*scrW, scrH - (moveTapPos.y + 0.07f*scrW), 0.14f*scrW, 0.14f*scrW), OH.moveTapTex);

				GUI.DrawTexture(tapJumpRect, OH.tapJumpRect);
				GUI.DrawTexture(tapFireRect, OH.tapFireRect);
				GUI.DrawTexture(tapOpenRect, OH.tapOpenRect);
				GUI.DrawTexture(tapPrewWeaponRect, OH.tapPrewWeaponRect);
				GUI.DrawTexture(tapNextWeaponRect, OH.tapNextWeaponRect);
			}

			// Alpha is painAlpha capped at 1, so values above 1 only lengthen the full overlay:
			// from 3, it takes 4 seconds to fall below 1.
			GUI.color = new Color(1, 0, 0, Mathf.Max(0, Mathf.Min(painAlpha, 1)));
			GUI.DrawTexture(new Rect(0, 0, scrW, scrH), OH.darkness);

		}
		else if(type == 1)
		{
			Vector3 screenPos = mainCamera.WorldToScreenPoint(transform.position);
			if(playerClanId != -1 && clanTex != null) GUI.DrawTexture(new Rect(screenPos.x - 8, scrH - screenPos.y - 0.17f*scrH, 16, 16), clanTex);
		}
	}

	/// <summary>
	/// Writer and reader must keep the same order. First a flag, then id, skin string and clanId
	/// when the flag is true, then posX, posY, isRight, isMoving, aimAngle and the weapon number as
	/// a short.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
        if (PhotonNetwork.connected)
        {
            if (stream.isWriting)
            {
				// Full properties go out at most once every 5 seconds; other updates send false
				// and only the movement fields.
				if(Time.time - lastSendProps > 5)
				{
					stream.SendNext(true);
					
					stream.SendNext(id);
					
		            stream.SendNext(OH.playerItemNumSkin + "^" + OH.playerItemNumHead + "^" + OH.playerItemNumBody + "^" + OH.playerItemNumLegs);

					stream.SendNext(OH.clanId);

					lastSendProps = Time.time;
				}else{
					stream.SendNext(false);
				}

	            stream.SendNext(playerProps.posX);
	            stream.SendNext(playerProps.posY);
	            stream.SendNext(playerProps.isRight);
	            stream.SendNext(playerProps.isMoving);
	            stream.SendNext(playerProps.aimAngle);

				stream.SendNext((short)numWeapon);
				lastSendCoords = Time.time;
            }
            else
            {
				bool isProps = (bool)stream.ReceiveNext();

				if(isProps)
				{
					// Remote copies show photonView.owner as text in pointsTextGO and apply the
					// received skin. They start the clan icon download when a clan id other than 0
					// arrives and no icon is loaded yet.
					id = (int)stream.ReceiveNext();
		            if (!photonView.isMine){
		                pointsTextGO.SendMessage("SetText", photonView.owner.ToString());
		            }

					string receivedSkin = (string)stream.ReceiveNext();
					if(type == 1)
					{
						skinStr = receivedSkin;
						_SetSkin(receivedSkin, null);
					}

					playerClanId = (int)stream.ReceiveNext();

					if(playerClanId != 0 && clanTex == null)
					{
						StartCoroutine("LoadClanTex");
					}
				}

	            playerProps.posX = (short)stream.ReceiveNext();
	            playerProps.posY = (short)stream.ReceiveNext();
	            playerProps.isRight = (bool)stream.ReceiveNext();
	            playerProps.isMoving = (bool)stream.ReceiveNext();
	            playerProps.aimAngle = (short)stream.ReceiveNext();

				short receivedWeapon = (short)stream.ReceiveNext(); 
				// Only a changed weapon number calls TakeWeapon, so repeated packets do not resend
				// ChangeWeapon.
				if(receivedWeapon != numWeapon){
					TakeWeapon(receivedWeapon);
				}
            }
        }
	}

	/// <summary>
	/// Starts the invulnerabilityTime window checked in GetDamage.
	/// </summary>
	public void GetInvulnerability()
	{
		lastInvulnerabilityStart = Time.time;
	}

	/// <summary>
	/// Hides all child renderers and starts the invisibility window; Update calls LostInvisibility
	/// once it ends.
	/// </summary>
	public void GetInvisibility()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i){
			renderers[i].enabled = false;
		}
		
		lastInvisibilityStart = Time.time;

		playerProps.isInvisible = true;
	}

	public void LostInvisibility()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i) renderers[i].enabled = true;

		playerProps.isInvisible = false;
	}

	/// <summary>
	/// Damage, zeroed during invulnerability, is reduced by OH.reduceDamage percent and taken from
	/// armor first, with the overflow going to health. With reduceDamage 20 and damage 10, armor
	/// drops by 8; armor 5 becomes -3, so health loses 3 and armor is set to 0. Ignored while dead.
	/// </summary>
	void GetDamage(DamageMessage dm){
		if(dead) return;

		if(Time.time - lastInvulnerabilityStart < invulnerabilityTime) dm.damage = 0;

		playerProps.armor -= (short)(dm.damage*(1 - OH.reduceDamage/100f));

		if(playerProps.armor < 0){
			playerProps.health += playerProps.armor;
			playerProps.armor = 0;
		}

		// Only the owning or offline client shows pain and triggers death; other copies only track
		// health.
		if(photonView.isMine || PhotonNetwork.offlineMode) painAlpha += 0.02f*dm.damage;

		if(playerProps.health <= 0)
		{
			if(photonView.isMine || PhotonNetwork.offlineMode)
			{
				painAlpha += 0.05f*dm.damage;
				Die(dm.id_killer, pointsForKillMe);
			}
		}
	}

	/// <summary>
	/// Death is broadcast, so every client runs _Die.
	/// </summary>
	void Die(int id_killer, int myPoints)
	{
		if(PhotonNetwork.room != null){
			photonView.RPC("_Die", PhotonTargets.All, id_killer, myPoints);		
		}else{
			_Die(id_killer, myPoints, null);
		}
	}

	[RPC]
	void _Die(int id_killer, int myPoints, PhotonMessageInfo info)
	{
		// The dead check makes any repeat death message for the same life do nothing.
		if(dead) return;
		
		dead = true;

		// The ragdoll copies the current bone pose and skin. The player itself stays hidden, with
		// its controller disabled, until RespawnInMoment finishes.
		GameObject ragdollGO = Instantiate(ragdoll, transform.position, transform.rotation) as GameObject;
		CopyTransformsRecurse(transform, ragdollGO.transform);
		ragdollGO.SendMessage("ChangeSkinPlayer", skinStr);

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i) renderers[i].enabled = false;
		
		controller.enabled = false;
		StartCoroutine("RespawnInMoment");

		deadTimes++;
		
		// The player whose id matches the killer receives the points through YouKilledMe; a
		// self-kill credits nobody.
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		for(int i=0;i<players.Length;i++)
		{
			PlayerScript ps = players[i].GetComponent<PlayerScript>();
			
			if(ps.id == id_killer && id_killer != id)
			{
				players[i].SendMessage("YouKilledMe", myPoints);
				break;
			}
		}

		// On the master client or offline, monsters targeting this player are set inactive.
		if(PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)
		{
			GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
			for(int i=0;i<monsters.Length;i++){
				MonsterScript ms = monsters[i].GetComponent<MonsterScript>();
				if(ms.monsterInfo.targetId == id){
					ms.SetActive(false);
				}
			}
		}

		// Only the killer's client shows the floating points text.
		if(OH.playerId == id_killer)
		{
			GameObject pointsText = Instantiate(OH.pointsText, transform.position + Vector3.up*2, Quaternion.identity) as GameObject;
			pointsText.SendMessage("SetText", "+" + myPoints);
		}

		// A local non-VIP PC player loses 3 energy per death, floored at 0. At 0, the game ends
		// unless low-energy mode is on.
		if(PhotonNetwork.offlineMode || photonView.isMine)
		{	
			if(!OH.isVIP && OH.platformType == MonoGame.platform_PC)
			{
				OH.energy -= 3;
				if(OH.energy < 0) OH.energy = 0;
				OH.UpdateEnergy();

				if(OH.energy == 0)
				{
					GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
					if(gameController != null && !OH.isLowEnergy) gameController.SendMessage("EndGame", 2, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Respawn waits 2 seconds, or 120 in either low-energy mode; timeOfRespawn feeds the countdown
	/// in OnGUI.
	/// </summary>
	IEnumerator RespawnInMoment() {
		float numSecToRespawn = 2f;
		if(OH.isLowEnergy || OH.isLowEnergySoft) numSecToRespawn = 120f;

		timeOfRespawn = Time.time + numSecToRespawn;

		yield return new WaitForSeconds(numSecToRespawn);
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i) renderers[i].enabled = true;
		
		controller.enabled = true;

		// "OL" games pick a random object tagged dmRespawn, and the position is kept if there are
		// none. Other games return to initPos.
		if(OH.gameType == "OL")
		{
			GameObject[] dmRespawns = GameObject.FindGameObjectsWithTag("dmRespawn");
			if(dmRespawns.Length > 0)
			{
				int numRespawn = Random.Range(0, dmRespawns.Length);
				transform.position = dmRespawns[numRespawn].transform.position;	
			}
		}else{
			transform.position = initPos;
		}
		// Zone counters are zeroed before Init, so the new life starts outside every hazard,
		// ladder and lift; Init then clears dead.
		enterAcid = enterLava = enterLedder = enterStrongAcid = enterWater = enterLift = 0;
		Init();
	}
	
	/// <summary>
	/// Walks the ragdoll hierarchy, copying world position and rotation from the same-named direct
	/// child of the source at each level. Children with no match keep their own pose.
	/// </summary>
	static void CopyTransformsRecurse(Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;

        foreach (Transform child in dst)
        {
            Transform curSrc = src.Find(child.name);
            if (curSrc)
            {
                CopyTransformsRecurse (curSrc, child);
            }
        }
    }

	/// <summary>
	/// Called through SendMessage from _Die on the killer's object.
	/// </summary>
	void YouKilledMe(int _points)
	{
		kills++;
		points += _points;
	}
}
