/*
 * Runs a level trigger whose behaviour is chosen by triggerType. Type 0 ends the game or stops the
 * editor. Type 1 teleports, types 2 to 4 open, close or toggle a target door, 6 and 7 send
 * SwitchLovuwka, and 9 to 12 drive a lift. Each type that has a target also turns on, turns off or
 * switches any panels within 1 unit. A player fires it by standing inside it (when condition 0 is
 * set) or through PlayerPressed (when condition 2 is set), as long as they hold every key required
 * by the aux conditions. Every type except 0 is passed to NetworkObjectsScript.TriggerSwitch,
 * while _SwitchTrigger carries out the effect. Types 5 and 12 switch their target and then, 5
 * seconds later, switch it back once. Types 6 and 7 do the same after 2 seconds.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour {
	public int triggerType;
	/// <summary>
	/// Only indices 0 and 2 are read: 0 enables firing by standing in the trigger, and 2 enables
	/// firing through PlayerPressed.
	/// </summary>
	public bool[] triggerConditions;
	/// <summary>
	/// Indices 0 to 3 each require the key with the same index in ps.keys, so the array needs at
	/// least four entries.
	/// </summary>
	public bool[] triggerAuxConditions;
	public GameObject targetObject;
	public int targetObjectId;
	
	public Vector2 teleportPos;
	public PanelScript panelScript;
	
	float lastTriggerWork;

	public int id;
	
	public bool triggerSwitch=false;
	
	ObjectsHolderScript OH;
	
	bool initialized;
	
	NetworkObjectsScript NO;
	
	bool isTempDoor;
	bool isTempLift;
	
	bool isLovuwka;
	
	float lastTempTime;
	
		
	// Data
	public void SetTriggerType(int _type) {	
		triggerType=_type;
	}
	
	public void SetTriggerConditions(bool[] _triggerConditions) {
		// Copies the values into a new array, so later changes to the caller's array have no
		// effect here.
		triggerConditions=new bool[_triggerConditions.Length];
		for (int i=0;i<_triggerConditions.Length;i++) {
			triggerConditions[i]=_triggerConditions[i];	
		}
	}
	
	public void SetTriggerAuxConditions(bool[] _triggerAuxConditions) {
		triggerAuxConditions=new bool[_triggerAuxConditions.Length];
		for (int i=0;i<_triggerAuxConditions.Length;i++) {
			triggerAuxConditions[i]=_triggerAuxConditions[i];	
		}
	}
	
	public void SetTriggerTargetObjectId(int _targetObjectId) {
		// The setters call Init because they can run before Start, and the arrow needs
		// OH.cubeArrow.
		Init ();
		targetObjectId=_targetObjectId;
		GameObject[] panelArr=GameObject.FindGameObjectsWithTag("Panel");
		for (int i=0;i<panelArr.Length;i++) {
			PanelScript ps=panelArr[i].GetComponent<PanelScript>();
			if (ps.id==targetObjectId) {
				targetObject=panelArr[i];
				panelScript=ps;
				// The arrow sits halfway between the trigger and the door point, is as long as the
				// distance between them and points along the angle from one to the other. For
				// example, a trigger at (0,0,-4) and a door point at (10,0) give an arrow at
				// (5,0,-4), 10 units long, at 0°. No arrow is drawn for type 0.
				Vector3 arPos=(transform.position+new Vector3(ps.doorPoint.x,ps.doorPoint.y,-4))/2;
				float scaleX=Vector3.Distance(transform.position,ps.doorPoint);
				float ang=Mathf.Atan2(ps.doorPoint.y-transform.position.y,ps.doorPoint.x-transform.position.x);
				if (triggerType!=0) {
					GameObject ar=Instantiate(OH.cubeArrow,arPos,Quaternion.Euler(new Vector3(0,0,ang*Mathf.Rad2Deg))) as GameObject;
					ar.transform.parent=transform;
					ar.transform.localScale=new Vector3(scaleX,1,0.05f);
				}
				break;
			}
		}
	}
	
	public void SetTeleportPos(Vector2 _teleportPos) {
		Init ();
		
		teleportPos=_teleportPos;
		// An x of -10000 means no arrow is drawn.
		if (teleportPos.x!=-10000) {
			Vector3 arPos=(transform.position+new Vector3(teleportPos.x,teleportPos.y,-4))/2;
			float scaleX=Vector3.Distance(transform.position,new Vector3(teleportPos.x,teleportPos.y,-2));
			float ang=Mathf.Atan2(teleportPos.y-transform.position.y,teleportPos.x-transform.position.x);
			GameObject ar=Instantiate(OH.cubeArrow,arPos,Quaternion.Euler(new Vector3(0,0,ang*Mathf.Rad2Deg))) as GameObject;
			print("New Arrow! pos="+teleportPos);
			ar.transform.parent=transform;
			ar.transform.localScale=new Vector3(scaleX,1,0.05f);
		}
	}
	
	void Init() {
		// Runs its body only once, no matter how many times the setters and Start call it.
		if (initialized) return;	
		OH=GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		
		GameObject[] tmpNO=GameObject.FindGameObjectsWithTag("NetworkObjects");
		for (int i=0;i<tmpNO.Length;i++) {
			NO=tmpNO[i].GetComponent<NetworkObjectsScript>();
			if (NO.photonView.isMine) break;	
		}

		initialized=true;
	}
	
	void Start() {
		Init();
	}
	
	void Update () {
		// temp door
		if (isTempDoor && Time.time-lastTempTime>5) {
			triggerType=4;
			_SwitchTrigger(null);
			triggerType=5;
			isTempDoor=false;
		}
		
		// This does the same for a temporary lift, using type 11 for the switch back and then
		// restoring 12.
		if (isTempLift && Time.time-lastTempTime>5) {
			triggerType=11;
			_SwitchTrigger(null);
			triggerType=12;
			isTempLift=false;
		}
		
		if (isLovuwka && Time.time-lastTempTime>2) {
			// isLovuwka is cleared before the call, because _SwitchTrigger returns early for types
			// 6 and 7 while the flag is set. Clearing it lets the call switch the target back, and
			// the call sets the flag again, which the next line clears.
			isLovuwka=false;
			_SwitchTrigger(null);
			isLovuwka=false;
		}
	
	}
	
	public void EditorDelete() {
		foreach (Transform childTr in transform) {
			Destroy(childTr.gameObject);
			}	
		Destroy(gameObject);
	}
	
	// Main function
	void OnTriggerStay (Collider other) {
		// A cooldown of one second stops OnTriggerStay from firing again on every physics step
		// while the player stays inside.
		if (Time.time-lastTriggerWork>1) {
			PlayerScript ps=other.gameObject.GetComponent<PlayerScript>();
			// Only players whose ps.type is 0 can fire the trigger by standing in it.
			if (ps!=null && triggerConditions[0] && (ps.type==0)) {
				bool plKeysAll=true;
				for (int i=0;i<4;i++) {
					if (triggerAuxConditions[i] && !ps.keys[i]) plKeysAll=false;	
				}
				if (plKeysAll) {
					SwitchTrigger(ps.id);
					lastTriggerWork=Time.time;
				}
			}
		}
	}
	
	public void PlayerPressed(GameObject go) {
		// PlayerPressed has no cooldown. It prints a message for each key that is missing, so a
		// player lacking two keys sees two messages.
		if (triggerConditions[2]) {
			PlayerScript ps=go.GetComponent<PlayerScript>();
			bool plKeysAll=true;
			for (int i=0;i<4;i++) {
				if (triggerAuxConditions[i] && !ps.keys[i]) {
					plKeysAll=false;
					string[] keyArr=new string[4]{"красный ключ","зелёный ключ","синий ключ","золотой"};
					OH.MessagesPrint("Нужен "+keyArr[i]);
				}
			}
			if (plKeysAll) {
				SwitchTrigger(ps.id);
			}
		}
	}
	
	void SwitchTrigger(int playerId) {
		if (NO==null) {
			GameObject[] tmpNO=GameObject.FindGameObjectsWithTag("NetworkObjects");
			for (int i=0;i<tmpNO.Length;i++) {
				NO=tmpNO[i].GetComponent<NetworkObjectsScript>();
				if (NO.photonView.isMine) break;	
			}
		}
		
		// Type 0 is handled right here. Every other type is passed to TriggerSwitch along with
		// this trigger's id and the player's id.
		if (triggerType==0) _SwitchTrigger(null);
		else NO.TriggerSwitch(id,playerId);
	}
		
	/// <summary>
	/// The go argument is only used by type 1, which sends Teleport to it. Update calls this method
	/// with null and only for types 4, 6, 7 and 11.
	/// </summary>
	public void _SwitchTrigger(GameObject go) {
		if (triggerType==0) {
			GameObject editor=GameObject.FindGameObjectWithTag("Editor");
			if (editor!=null) {
				editor.SendMessage("StopGame");
			}
			else {
				GameObject gameController=GameObject.FindGameObjectWithTag("GameController");	
				if (gameController!=null) {
					gameController.SendMessage("EndGame",0,SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		if (triggerType==1) {
			go.SendMessage("Teleport",teleportPos,SendMessageOptions.DontRequireReceiver);		
		}
		if (triggerType==2) {
			// Panels within 1 unit of the trigger follow the door state. TextureSwicth reacts to
			// these TurnOn, TurnOff and Switch messages.
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("TurnOn",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("OpenDoor");
			triggerSwitch=!triggerSwitch;
		}
		if (triggerType==3) {
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("TurnOff",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("CloseDoor");
			triggerSwitch=!triggerSwitch;
		}
		
		if (triggerType==4) {
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("Switch",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("SwitchDoor");
			triggerSwitch=!triggerSwitch;
		}
		
		// Temp Door
		if (triggerType==5) {
			// While a temporary door is still open, presses are ignored until Update has switched
			// it back.
			if (isTempDoor) return;
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("Switch",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("SwitchDoor");
			triggerSwitch=!triggerSwitch;
			
			isTempDoor=true;
			lastTempTime=Time.time;
		}
	
		
		if (triggerType==6) {
			// Types 6 and 7 run the same code, including this guard for the 2-second hold.
			if (isLovuwka) return;
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("Switch",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("SwitchLovuwka");
			triggerSwitch=!triggerSwitch;
			isLovuwka=true;
			lastTempTime=Time.time;
		}
		
		if (triggerType==7) {
			if (isLovuwka) return;
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("Switch",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("SwitchLovuwka");
			triggerSwitch=!triggerSwitch;
			isLovuwka=true;
			lastTempTime=Time.time;
		}
		
		
		// Lift
		if (triggerType==9) {
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("TurnOn",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("LiftUp");
			triggerSwitch=!triggerSwitch;
		}
		
		if (triggerType==10) {
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("TurnOff",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("LiftDown");
			triggerSwitch=!triggerSwitch;
		}	
		
		if (triggerType==11) {
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("Switch",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("SwitchLift");
			triggerSwitch=!triggerSwitch;
		}
		if (triggerType==12) {
			// Type 12 is guarded like type 5. Type 11 has no guard and is also what Update uses to
			// switch the lift back.
			if (isTempLift) return;
			Collider[] lightList=Physics.OverlapSphere(transform.position,1.0f);
			for (int i=0;i<lightList.Length;i++) {
				lightList[i].gameObject.SendMessage("Switch",SendMessageOptions.DontRequireReceiver);	
			}	
			targetObject.SendMessage("SwitchLift");
			triggerSwitch=!triggerSwitch;
			isTempLift=true;
			lastTempTime=Time.time;
		}
		
	}	
}
