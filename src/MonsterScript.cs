/*
 * Runs one networked monster in a side-view level whose play plane is z = 0. On the Photon master
 * client, Update finds a player by line of sight and moves by typeMonster: walking, flying or
 * darting. It sends shots, melee hits, deaths and respawns through the locally owned
 * NetworkObjectsScript (NO) and packs position, facing and action flags into monsterInfo. On other
 * clients, Update only eases toward the position in monsterInfo and plays the matching animations.
 * Update does nothing until StartGame is called, and ResetToEditor restores the spawn state and
 * stops it again.
 */
using UnityEngine;

public class MonsterScript : MonoBehaviour {
	/// <summary>
	/// Compact state snapshot. Positions are stored as shorts in sixtieths of a unit, so x = 12.5
	/// becomes 750, and the short range limits positions to about ±546 units.
	/// </summary>
	public struct publicInfo{
		public short health;
		public bool active;
		public bool isRight;
		public int targetId; 
		public short posX;
		public short posY;
		public bool isMoving;
		public bool isShooting;
		public bool isFighting;
		public bool isDead;
		
	}
	/// <summary>
	/// Selects the AI branch in Update: 0 walks under gravity and jumps, 1 flies straight at the
	/// target, 2 darts and drifts. Any other value runs no AI, only the shared movement code.
	/// </summary>
	public int typeMonster;
	
	public publicInfo monsterInfo = new publicInfo();
	//Public

	public GameObject awakeSound=null;
	public GameObject deadSound=null;
	public GameObject hitSound=null;

	private Vector2 initCoords;
	public bool initRight;
	/// <summary>
	/// Distinct from typeMonster. Here it only matters that values 0 and 4 pick a random zombie
	/// skin, which the ragdoll also gets.
	/// </summary>
	public int monsterType;
	public int monsterPoints;

	public GameObject shootGO = null;
	public Transform shootPoint = null;
	

	/// <summary>
	/// Each timer picks mean + Random.Range(-mean/2, mean), so a mean of 1 gives durations from 0.5
	/// to 2 seconds.
	/// </summary>
	public float meanShootTime=1f;	
	public float meanNoShootTime=2f;	
	public float meanJumpTime=3f;	
	public float meanPikTime=3f;	
	public float meanNoPikTime=3f;		
	public float meanDeltaDreifTime=1f;	
	float endShootTime;
	float endNoShootTime;

	float lastHitTime=0f; 
	float lastShotTime=0f; 
	/// <summary>
	/// Minimum seconds between shots within a burst; hitDeltaTime is the minimum gap between melee
	/// hits.
	/// </summary>
	public float shotDeltaTime;
	public float hitDeltaTime;


	
	

	public float damage;
	
	public float hitDamage;
	
	public float speed;
	public float jumpSpeed;
	public float initHealth;

    public int id;
    private int type;


	float lastSeekTarget=0;	
	float lastReSeekTarget=0;	
	float nextTimeCanJump=0;
	float endPikTime=0;
	float endNoPikTime=0;
	float endDreifTime=0;
	Vector3 dreifVec;
	bool isPiking;
	GameObject target;


	
	private CharacterController controller;
	private Vector3 moveDirection=Vector3.zero;	
	

	public string runAnimation;
	public string idleAnimation;
	public string hitAnimation;
	public string shootAnimation;
	public string hurtedAnimation;

	private bool grounded;
	
	
	
	public Vector2 initEditorCoords;
	
	
	
	
	
	public bool dead=false;
	float deadTime=0;
	float timeToRespawn;

	public int props;
	
	public GameObject ragdoll;
	
	bool shooting=false;
	bool fighting=false;
	
	public float hitDist;

	public Vector3 correctPos;

	//Private
	
	
	
	NetworkObjectsScript NO;
	
	
	
	float moveDirectionX=0;	
	float moveDirectionY=0;	




	public Material[] zombiSkins;
	private int zombiSkin;
	private ObjectsHolderScript OH;

	/// <summary>
	/// These are counters, not flags. Overlapping zones each add one on Enter and subtract one on
	/// Exit, so leaving one of two overlapping water volumes still counts as being in water.
	/// </summary>
	private int enterWater=0;
	private int enterLava=0;
	private int enterAcid=0;
	private int enterStrongAcid=0;
	private int enterLedder=0;
	private int enterLift=0;     

	/// <summary>
	/// Update returns at once while this is true. StartGame clears it and ResetToEditor sets it
	/// again.
	/// </summary>
	bool editorStopped = true;
	
	void SetInitCoords(Vector2 coords){
		initCoords=coords;
	}
	void SetInitEditorCoords(Vector2 _vec){
		initEditorCoords=_vec;
	}

	/// <summary>
	/// A dir of 0 faces right; any other value faces left.
	/// </summary>
	void SetInitDir(int dir){
		if(dir==0){
			initRight=true;
		}else{
			initRight=false;
		}
	}

	void SetId(int _id){	id=_id;	}

	/// <summary>
	/// Respawn delays in seconds: 0→3600, 1→120, 2→30, 3→1. Any other value leaves timeToRespawn
	/// unchanged.
	/// </summary>
	void SetProps(int _props){
		props = _props;
		if(props == 0){
			timeToRespawn=3600;
		}else if(props == 1){
			timeToRespawn=120;
		}else if(props == 2){
			timeToRespawn=30;
		}else if (props == 3){
			timeToRespawn=1;
		}
	}
	/// <summary>
	/// The loop keeps the first NetworkObjectsScript whose photonView is local. If none is local,
	/// NO ends as the last one found; if none exist, NO stays null and Update retries the search.
	/// </summary>
	void Start () {
		OH = GameObject.FindGameObjectWithTag ("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		controller = gameObject.GetComponent<CharacterController>();
		GameObject[] NOGO = GameObject.FindGameObjectsWithTag("NetworkObjects");
		for(int i =0; i<NOGO.Length; i++){
			NO = NOGO[i].GetComponent<NetworkObjectsScript>();
			if( NO.photonView.isMine == true){
				break;
			}
		}

		if(monsterType == 0 || monsterType == 4){
			// The skin index is kept in zombiSkin so that _Die can give the ragdoll the same skin.
			zombiSkin=Random.Range(0, zombiSkins.Length);
			SendMessage("ChangeZombiSkin", zombiSkins[zombiSkin]);
		}
	}

	/// <summary>
	/// Health drops on every client, but only the master client calls Die. Example: health 30 hit
	/// for 100 becomes -70, which triggers Die with the attacker's id.
	/// </summary>
	void GetDamage(DamageMessage dm){
		if(dead)
			return;
		 if(monsterInfo.active == false){
		     if(PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode == true){
				// An idle monster hit by a player wakes up and targets that player. The wake-up
				// happens only on the master or offline, and only for a positive killer id that
				// matches a PlayerScript id.
				if(dm.id_killer > 0){
					foreach(GameObject go in GameObject.FindGameObjectsWithTag("Player")){
						PlayerScript pl = go.GetComponent<PlayerScript>();
						if(dm.id_killer == pl.id ){
							monsterInfo.active = true;
							target=go;
							monsterInfo.targetId = pl.id;
							break;
						}
					}
				}
			}
		 }
		
		monsterInfo.health-=dm.damage;
		if(monsterInfo.health <= 0 && PhotonNetwork.isMasterClient)
			Die( dm.id_killer );
	}
	
	/// <summary>
	/// Only reports the kill to NO. The visible death is done by _Die.
	/// </summary>
	void Die(int id_killer){
		NO.MonsterDead(id, id_killer);
	}
	/// <summary>
	/// Hides the renderers and disables the controller instead of destroying the object, so
	/// ResetToEditor can turn them back on. deadTime starts the respawn countdown checked in
	/// Update.
	/// </summary>
	public void _Die(int id_killer){
		if(deadSound!=null)
			Instantiate (deadSound, transform.position, transform.rotation);
		
		monsterInfo.isDead=dead=true;
		deadTime=Time.time;
		
		foreach(Renderer r in GetComponentsInChildren<Renderer>()){
			r.enabled=false;
		}
		
		controller.enabled=false;
		GameObject rag = Instantiate(ragdoll, transform.position, transform.rotation)as GameObject;
		
		// Gives the ragdoll the monster's current pose.
		CopyTransformsRecurse(transform, rag.transform);
	
		if(monsterType == 0 || monsterType == 4){
			rag.SendMessage("ChangeZombiSkin", zombiSkins[zombiSkin]);
		}
		// The killing player receives monsterPoints through YouKilledMe. If the local player is
		// the killer, floating "+points" text also appears 2 units above the body.
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Player")){
			PlayerScript pl = go.GetComponent<PlayerScript>();
			if(pl.id == id_killer)
				go.SendMessage("YouKilledMe", monsterPoints);
		}

		if(OH.playerId == id_killer){
			GameObject goPointsText = Instantiate (OH.pointsText, transform.position+Vector3.up*2, Quaternion.identity)as GameObject;
			goPointsText.SendMessage("SetText","+"+monsterPoints);
		}
		
	}
	
	/// <summary>
	/// Adds an impulse to the velocity, ignoring z. Gravity and the per-frame Lerp then wear it
	/// off.
	/// </summary>
	void PushChar(Vector3 pushDir){
		moveDirection.x+=pushDir.x;
		moveDirection.y+=pushDir.y;
	}
	/// <summary>
	/// Only a false argument does anything: the monster loses its awake state, goes idle and
	/// resumes seeking a target in Update.
	/// </summary>
	public void SetActive(bool _active){
		if(_active == false){
			monsterInfo.active=false ;
			if(idleAnimation.Length>0)
				animation.CrossFade(idleAnimation, 0.3f);
			monsterInfo.isMoving=false;
		}
	}
	void Update () {
		// Desired velocities start at zero each frame, so a branch that sets nothing makes the
		// monster slow to a stop.
		moveDirectionX= 0;
		moveDirectionY= 0;
		if(editorStopped == true)
			return;
		
		//MasterCliet!!!
		if(PhotonNetwork.isMasterClient == true){
			// The role is recomputed every frame because the master client can change during a
			// session.
			type =0;
		}else{
			type=1;
		}
		
		if(NO == null){
			GameObject[] NOGO = GameObject.FindGameObjectsWithTag("NetworkObjects");
			for(int i = 0; i<NOGO.Length; i++){
				NO = NOGO[i].GetComponent<NetworkObjectsScript>();
				if( NO.photonView.isMine == true){
					break;
				}
			}
		}
		
		// Checked before the dead return below, so NO.MonsterRespawn is called on every frame
		// while the monster is dead and past its delay.
		if(dead && Time.time-deadTime>timeToRespawn){
			NO.MonsterRespawn(id);
		}
		
		if(dead)
			return;
		
		if(type == 0){ //Masterclient
			
			//If dont know target
			if(monsterInfo.active == false){
				// Throttles the search to twice a second. Rays go from chest height toward each
				// player's chest, only for players within 60° of facing, up to 500 units with
				// layer mask 1275. The first collider hit must carry a PlayerScript, so anything
				// in between blocks sight.
				if(Time.time-lastSeekTarget>0.5f){
					foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
						
						
						
						Ray r = new Ray(transform.position+Vector3.up*1.1f+Vector3.forward*0.1f,(p.transform.position+Vector3.up*1f)-(transform.position+Vector3.up*1f));
						Vector3 fwd = transform.TransformDirection(Vector3.forward);
						RaycastHit hit;
						if(Vector3.Angle(fwd,r.direction)<60){
							if(Physics.Raycast(r, out hit, 500, 1275)){
								PlayerScript ps = hit.collider.gameObject.GetComponent<PlayerScript>();
								if(ps != null){
									monsterInfo.targetId=ps.id;
									target=ps.gameObject;
									monsterInfo.active=true;
									if(awakeSound!=null)
										Instantiate (awakeSound, transform.position, transform.rotation);
									break;
								}
								
							}
						}
					}
					lastSeekTarget=Time.time;
				}
			
			}else{ // knows target
			
				// Example with meanJumpTime 3: after a jump, the next one is allowed 1.5 to 6
				// seconds later. The monster jumps only when grounded and the target is more than
				// 0.5 units higher.
				if(typeMonster == 0){ // ladnmob
		
					if(target != null){				
					
						if(shooting==false && fighting == false ){
							if(grounded==true){
								if(Time.time-nextTimeCanJump>0){
									if(target.transform.position.y-transform.position.y>0.5f){
										moveDirection.y=jumpSpeed;
										nextTimeCanJump = Time.time+meanJumpTime+Random.Range(-meanJumpTime/2,meanJumpTime);
									}
								}
								
							}else if(enterLedder > 0 || enterWater > 0 || enterAcid > 0 || enterStrongAcid > 0 || enterLava > 0){
								// When not grounded but inside a ladder or liquid, it pushes
								// upward every frame while the target is more than 0.2 units
								// higher.
								if(target.transform.position.y-transform.position.y>0.2f){
									moveDirection.y=jumpSpeed;
								}	
							}
							
							if(target.transform.position.x<transform.position.x){
								moveDirectionX=-speed;
							}
							if(target.transform.position.x>transform.position.x){
								moveDirectionX=speed;
							}
						}else{
							moveDirectionX=0;
						}
						// Dead zone of 0.03. Here moveDirectionX is ±speed or 0, so the run
						// animation plays at speed 1 whenever the monster moves.
						if(moveDirectionX>0.03f || moveDirectionX < -0.03f){
							monsterInfo.isMoving=true;
							if(runAnimation.Length>0)
								animation.CrossFade(runAnimation, 0.3f);
							if(runAnimation.Length>0)
								animation[runAnimation].speed = Mathf.Abs(moveDirectionX/speed);
							transform.rotation = Quaternion.LookRotation(new Vector3(moveDirectionX, 0,0));
						}else{
							monsterInfo.isMoving=false;
							if(idleAnimation.Length>0)
								animation.CrossFade(idleAnimation, 0.3f);
						}
						
						
						// Being in melee range stops any shooting burst right away. No pause is set,
						// so out of range shooting starts again once the last pause has ended.
						if(Vector3.Distance(transform.position, target.transform.position)<hitDist){
							fighting=true;	
							shooting=false;
						}else{
							fighting=false;	
						}
						
						// Alternates bursts and pauses; with means of 1 and 2, bursts last 0.5–2 s
						// and pauses 1–4 s. During a burst, a shot goes to NO every shotDeltaTime
						// after the monster turns toward the target.
						if(shootGO!=null && fighting == false){
							if(shooting == false){
								if(Time.time-endNoShootTime>0){
									monsterInfo.isShooting = true;
									shooting=true;
									endShootTime=Time.time+meanShootTime+Random.Range(-meanShootTime/2,meanShootTime);
								}
							}else{
								if(Time.time-endShootTime>0){	
									monsterInfo.isShooting = false;
									shooting=false;
									endNoShootTime=Time.time+meanNoShootTime+Random.Range(-meanNoShootTime/2,meanNoShootTime);
								}else if(Time.time-lastShotTime>shotDeltaTime){
									transform.rotation = Quaternion.LookRotation(new Vector3(target.transform.position.x-transform.position.x , 0,0));
									lastShotTime=Time.time;
									NO.MonsterShot(id, target.transform.position);
								}
							}
							
						}	
							
						// While in range, it plays the hit animation and asks NO for a melee hit
						// on targetId at most once every hitDeltaTime.
						if(fighting){
							
							monsterInfo.isFighting=true;
							if(hitAnimation.Length>0)
								animation.CrossFade(hitAnimation, 0.3f);
							if(Time.time-lastHitTime>hitDeltaTime){
								
								
								transform.rotation = Quaternion.LookRotation(new Vector3(target.transform.position.x-transform.position.x , 0,0));
							
								NO.MonsterHit(id, monsterInfo.targetId);
								lastHitTime=Time.time;
							}
						}else{
							monsterInfo.isFighting=false;
						}
						
					
					}else{
						// The target object is gone, so the monster drops back to seeking.
						monsterInfo.active=false;
					}
				
				}else if(typeMonster == 1){ // flyingmon
				
				
					if(target != null){				
					
						if(shooting==false && fighting == false ){
							
							
							// Moves straight at the target in x and y at full speed. The y part is
							// later eased in by the Lerp, since no gravity applies.
							Vector2 dir = new Vector2(target.transform.position.x-transform.position.x , target.transform.position.y-transform.position.y).normalized*speed;
							moveDirectionX=dir.x;
							moveDirectionY=dir.y;
							
						}else{
							moveDirectionX=0;
							moveDirectionY=0;
						}
						if(moveDirectionX>0.03f || moveDirectionX < -0.03f ||  moveDirectionY>0.03f || moveDirectionY < -0.03f ){
							monsterInfo.isMoving=true;
							if(runAnimation.Length>0)
								animation.CrossFade(runAnimation, 0.3f);
							transform.rotation = Quaternion.LookRotation(new Vector3(moveDirectionX, 0,0));
						}else{
							monsterInfo.isMoving=false;
							if(idleAnimation.Length>0)
								animation.CrossFade(idleAnimation, 0.3f);
						}
						
						
						
						if(Vector3.Distance(transform.position, target.transform.position)<hitDist){
							fighting=true;	
							shooting=false;
						}else{
							fighting=false;	
						}
						
						if(shootGO!=null && fighting == false){
							if(shooting == false){
								if(Time.time-endNoShootTime>0){
									monsterInfo.isShooting = true;
									shooting=true;
									endShootTime=Time.time+meanShootTime+Random.Range(-meanShootTime/2,meanShootTime);
								}
							}else{
								if(Time.time-endShootTime>0){	
									monsterInfo.isShooting = false;
									shooting=false;
									endNoShootTime=Time.time+meanNoShootTime+Random.Range(-meanNoShootTime/2,meanNoShootTime);
								}else if(Time.time-lastShotTime>shotDeltaTime){
									lastShotTime=Time.time;
									NO.MonsterShot(id, target.transform.position);
								}
							}
							
						}	
							
						if(fighting){
							
							monsterInfo.isFighting=true;
							if(hitAnimation.Length>0)
								animation.CrossFade(hitAnimation, 0.3f);
							if(Time.time-lastHitTime>hitDeltaTime){
								
								
								
							
								NO.MonsterHit(id, monsterInfo.targetId);
								lastHitTime=Time.time;
							}
						}else{
							monsterInfo.isFighting=false;
						}
						
					
					}else{
						monsterInfo.active=false;
					}
				
				}else if(typeMonster == 2){ // rude People - ziffed Pik nemnogo
				
					// The dart cycle starts a new attack once the pause time has passed; the attack
					// ends at its first hit or when its time is up.
					if(!isPiking && Time.time-endNoPikTime>0){
						isPiking=true;
						endPikTime = Time.time+meanPikTime+Random.Range(-meanPikTime/2,meanPikTime);
					}
					

						
					if(target != null){
						if(isPiking){
							// Within 2.5 units, the attack counts as a hit: the pause timer and a
							// drift direction are chosen at once. The chase step below still runs
							// in the same frame.
							if(Vector3.Distance(transform.position, target.transform.position) < 2.5){
								print ("Hit! "+id+" "+monsterInfo.targetId);
								isPiking=false;
								NO.MonsterHit(id, monsterInfo.targetId);
								endNoPikTime=Time.time+meanNoPikTime+Random.Range(-meanNoPikTime/2,meanNoPikTime);
								// Drift is a random direction scaled to speed/5, flattened to z =
								// 0, with y forced non-negative. The monster drifts sideways or
								// up, never down, and the direction is re-rolled after each drift
								// period.
								dreifVec=Random.onUnitSphere*speed/5;
								dreifVec.z=0;
								dreifVec.y=Mathf.Abs(dreifVec.y);
								endDreifTime = Time.time+meanDeltaDreifTime+Random.Range(-meanDeltaDreifTime/2,meanDeltaDreifTime);
							}
							Vector2 dir = new Vector2(target.transform.position.x-transform.position.x , target.transform.position.y-transform.position.y).normalized*speed;
							moveDirectionX=dir.x;
							moveDirectionY=dir.y;
							transform.rotation = Quaternion.LookRotation(new Vector3(moveDirectionX, 0,0));
							
						}else{
							if(Time.time-endDreifTime>0){
								dreifVec=Random.onUnitSphere*speed/5;
								dreifVec.z=0;
								dreifVec.y=Mathf.Abs(dreifVec.y);
								endDreifTime = Time.time+meanDeltaDreifTime+Random.Range(-meanDeltaDreifTime/2,meanDeltaDreifTime);
							}
							moveDirectionX = dreifVec.x;
							moveDirectionY = dreifVec.y;
						}

						// The attack's time ran out without a hit, so it switches to a pause and a
						// drift just as a hit would.
						if(isPiking && Time.time-endPikTime>0){
								isPiking=false;
								endNoPikTime=Time.time+meanNoPikTime+Random.Range(-meanNoPikTime/2,meanNoPikTime);
								dreifVec=Random.onUnitSphere*speed/5;
								dreifVec.z=0;
								dreifVec.y=Mathf.Abs(dreifVec.y);
								endDreifTime = Time.time+meanDeltaDreifTime+Random.Range(-meanDeltaDreifTime/2,meanDeltaDreifTime);
						}
					}else{
						monsterInfo.active=false;
					}
				
				}
				
				
				
				
			}
			
		 
		 
			
			// Gravity applies only to walkers. X velocity eases toward the desired value by
			// 5·deltaTime per frame; at 60 fps that closes about 8% of the gap each frame.
			if(typeMonster == 0)
				moveDirection+=Physics.gravity*Time.deltaTime;
			
			moveDirection.x=Mathf.Lerp(moveDirection.x,moveDirectionX,Time.deltaTime*5);
			if(typeMonster == 1 || typeMonster == 2)
				moveDirection.y=Mathf.Lerp(moveDirection.y,moveDirectionY,Time.deltaTime*5);
			
			if(enterLift > 0){
				// The up and down moves cancel out unless one of them is blocked.
				controller.Move(Vector3.up*0.1f);	
				controller.Move(-Vector3.up*0.1f);	
			}
			
			
			// Liquids cap horizontal speed at 60% of speed and vertical speed at 5.
			if(enterWater > 0 || enterAcid > 0 || enterStrongAcid > 0 || enterLava > 0){
				if(Mathf.Abs(moveDirection.x)> speed*0.6f)
					moveDirection.x=Mathf.Sign(moveDirection.x)*speed*0.6f;
				if(Mathf.Abs(moveDirection.y)> 5f)
					moveDirection.y=Mathf.Sign(moveDirection.y)*5;
			}
			// On a ladder, a flyer cannot move downward.
			if(enterLedder > 0 && typeMonster == 1){
				if(moveDirection.y<0)
					moveDirection.y=0;
			}
			
			CollisionFlags flags = controller.Move(moveDirection*Time.deltaTime);
			// Forces the object back onto the z = 0 plane after the move.
			transform.position = new Vector3(transform.position.x, transform.position.y,0);
			
				// Vertical speed is replaced by the controller's actual velocity, so landing or
				// hitting a ceiling cancels it. grounded feeds the jump check on the next frame.
				moveDirection.y=controller.velocity.y;
				grounded = (flags & CollisionFlags.CollidedBelow) != 0;
			monsterInfo.posX = (short)(transform.position.x*60f);
			monsterInfo.posY = (short)(transform.position.y*60f);
			// A yaw above 180 (such as 270) sets isRight. Mathf.Sign(0) returns 1, so a yaw of
			// exactly 180 also counts as right.
			if(Mathf.Sign(transform.rotation.eulerAngles.y - 180 ) > 0){
				monsterInfo.isRight = true;
			}else{
				monsterInfo.isRight = false;
			}

			// Beyond 256 units up or down, the monster takes 100 damage with killer id 0, so no
			// player is credited and the wake-up branch is skipped.
			if(Mathf.Abs(transform.position.y)-256 > 0){
				DamageMessage dm = new DamageMessage();
				dm.damage = 100;
				dm.id_killer = 0;
				dm.weaponType = 100;
				GetDamage(dm);
			}

		}else if(type == 1){ // client
		
			// Eases toward the decoded position (posX/60, posY/60) and snaps facing to 270 for
			// right or 90 for left.
			transform.position = Vector3.Lerp(transform.position,new Vector3(monsterInfo.posX/60f,monsterInfo.posY/60f, 0),Time.deltaTime*5);
			if(monsterInfo.isRight){
				transform.rotation = Quaternion.Euler(new Vector3(0,270,0));
			}else{
				transform.rotation = Quaternion.Euler(new Vector3(0,90,0));
			}
			
			if(monsterInfo.isMoving){
				if(runAnimation.Length>0)
					animation.CrossFade(runAnimation, 0.3f);
			}else{
				if(idleAnimation.Length>0)
					animation.CrossFade(idleAnimation, 0.3f);
			}
			
			if(monsterInfo.isFighting){
				if(hitAnimation.Length > 0)
					animation.CrossFade(hitAnimation, 0.3f);
			}
			
			
		}
	
	}
	
	
	/// <summary>
	/// Spawns the projectile at shootPoint on z = 0, aimed at the target with a 3-unit upward
	/// offset. Only a copy created with isMine true carries damage; other copies carry 0.
	/// </summary>
	public void CreateShot(Vector3 targetPos, bool isMine){
		GameObject go = Instantiate(shootGO, new Vector3(shootPoint.position.x, shootPoint.position.y,0),  Quaternion.LookRotation(targetPos+Vector3.up*0-shootPoint.position+Vector3.up*3)) as GameObject;
		DamageMessage dm = new DamageMessage();
		if(isMine == true){
			dm.damage = (short)damage;
		}else{
			dm.damage = 0;
		}
		dm.id_killer = id;
		dm.weaponType = 0;
		go.SendMessage("SetDamageParam", dm, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// A negative targetId means a monster in NO.monsters, otherwise a player. Monster targets take
	/// hitDamage only on the master client, while player targets get hitDamage on every client. The
	/// sound plays only when the target is found.
	/// </summary>
	public void CreateHit(int targetId, bool isMine){
		if (targetId < 0){
			GameObject goM = null;
			for(int i =0; i< NO.monsters.Length ; i++){
				if(NO.monsters[i].id == targetId){
					goM = NO.monsters[i].gameObject;
				   break;
				}
			}
			if(goM != null){
				if(hitSound!=null)
					Instantiate (hitSound, transform.position, transform.rotation);
				DamageMessage dm = new DamageMessage();
				if(PhotonNetwork.isMasterClient){
					dm.damage = (short)hitDamage;
				}else{
					dm.damage = 0;
				}
				dm.id_killer = id;
				dm.weaponType = 10;
				goM.SendMessage("GetDamage", dm);
			}
		}else{
			GameObject goP = null;
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("Player")){
				PlayerScript pl = go.GetComponent<PlayerScript>();
				if(pl.id == targetId ){
					goP = go;
					break;
				}
			}
			if(goP != null){
				if(hitSound!=null)
					Instantiate (hitSound, transform.position, transform.rotation);
				DamageMessage dm = new DamageMessage();
				dm.damage =(short) hitDamage;
				dm.id_killer = id;
				dm.weaponType = 10;
				if(goP != null)
					goP.SendMessage("GetDamage", dm, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void StartGame(){
		editorStopped = false;
	}
	/// <summary>
	/// Restores the spawn state: initCoords, facing from initRight, full initHealth, no target and
	/// idle. It leaves Update stopped until StartGame is called.
	/// </summary>
	public void ResetToEditor(){
		if(controller == null)
			controller = gameObject.GetComponent<CharacterController>();
		editorStopped = true;
		monsterInfo.isDead=dead=false;
		foreach(Renderer r in GetComponentsInChildren<Renderer>()){
			r.enabled=true;
		}
		controller.enabled=true;
		transform.position = new Vector3(initCoords.x, initCoords.y, 0);
		if(initRight == true){
			transform.rotation = Quaternion.Euler(Vector3.up*90);
		}else{
			transform.rotation = Quaternion.Euler(-Vector3.up*90);
		}
		monsterInfo.active = false;
		moveDirection = Vector3.zero;
		monsterInfo.health = (short)initHealth;
		target = null;
		// Zeroed so that zones the monster was in before the reset no longer count.
		enterAcid=enterLava=enterLedder=enterWater=enterStrongAcid=enterLift=0;
		if(idleAnimation.Length>0)
			animation.CrossFade(idleAnimation, 0.3f);
	}
	
	void EnterLift(){
		enterLift++;
	}	
	void EnterWater(){
		enterWater++;
	}		
	void EnterLava(){
		enterLava++;
	}	
	void EnterAcid(){
		enterAcid++;
	}
	void EnterStrongAcid(){
		enterStrongAcid++;
	}
	void EnterLedder(){
		enterLedder++;
	}
	void ExitLift(){
		enterLift--;
	}	
	void ExitWater(){
		enterWater--;
	}		
	void ExitLava(){
		enterLava--;
	}	
	void ExitAcid(){
		enterAcid--;
	}
	void ExitStrongAcid(){
		enterStrongAcid--;
	}
	void ExitLedder(){
		enterLedder--;
	}
	
	/// <summary>
	/// Copies world position and rotation, then recurses into each dst child that has a direct src
	/// child of the same name. Unmatched children keep their pose.
	/// </summary>
	static void CopyTransformsRecurse(Transform src, Transform dst) {
		dst.position = src.position;
		dst.rotation = src.rotation;
		foreach (Transform child in dst) {
			// Match the transform with the same name
			var curSrc = src.Find(child.name);
			if (curSrc) CopyTransformsRecurse(curSrc, child);
		}
	}

	/// <summary>
	/// Removes the whole monster object.
	/// </summary>
	void EditorDelete(){
		Destroy(gameObject);
	}
}
