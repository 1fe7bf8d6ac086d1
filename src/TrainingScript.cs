/*
 * Runs a training level. On start it loads the map, spawns the player and the network object, and
 * shows tip 0. Later tips arrive from TipScript through ShowTipNum. A tip appears as a large box
 * whose text is revealed over 2 seconds, collapses to a one-line summary after 10 seconds or when
 * the player clicks Close, and can be reopened.
 */
using UnityEngine;

public class TrainingScript : MonoBehaviour {
	public string trainingMap;
	ObjectsHolderScript OH;
	Camera mainCamera;
	
	int numTip=-1;
	float tipTimeToShow=10;
	bool tipClosed;
	float tipShowTime;
	
	public string[] trainingTips;
	public string[] trainingTipsSmall;
	public string[] trainingTipsEng;
	public string[] trainingTipsSmallEng;
	public GameObject[] trainingSounds;
	GameObject trainingSound;
	// Trigers
	void ShowTipNum(int _numTip) {
		print(_numTip);
		// Tips only advance. A number equal to or lower than the current one is ignored, so
		// walking back through an earlier TipScript trigger does nothing.
		if (numTip<_numTip) {
			tipShowTime=Time.time;
			tipClosed=false;
			numTip=_numTip;
			
			if (trainingSound!=null) Destroy(trainingSound);
			// On PC the previous tip sound is destroyed and the sound whose index matches the new
			// tip is spawned, so trainingSounds needs an entry for every tip number that can be
			// shown.
			if (OH.platformType==MonoGame.platform_PC) trainingSound=Instantiate(trainingSounds[numTip],Vector3.zero,Quaternion.identity) as GameObject;
		}
	}
	
	PlayerScript ps;
	void Start () {
		// ObjectsHolder must exist before anything else runs here, because LoadMap has to place
		// the Respawn, Monster and Fon objects that StartGame searches for.
		OH=GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		OH.LoadMap(trainingMap);
		
		OH.SendStat("begintrain");
		
		mainCamera=GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		
		StartGame();
		ShowTipNum(0);
	}
	
	void Update () {
		// Auto-collapses the open tip once tipTimeToShow (10 seconds) has passed since it was
		// shown or reopened.
		if (!tipClosed && Time.time-tipShowTime>tipTimeToShow) {
			tipClosed=true;	
		}	
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();	
		}
	}
	
	/// <summary>
	/// Reconnects Photon in online mode only on PC, then returns to the main menu whatever exitType
	/// is.
	/// </summary>
	void EndGame(int exitType) {		
		OH.SendStat("endtrain");
		if (OH.platformType==MonoGame.platform_PC) {
			PhotonNetwork.ConnectUsingSettings();
			PhotonNetwork.offlineMode=false;
		}
		Application.LoadLevel("MainMenu");
	}
	
	void StartGame() {
		GameObject _spawn=GameObject.FindGameObjectWithTag("Respawn");
		if (_spawn!=null) {
			print ("Found Respawn!");	
			GameObject _player=PhotonNetwork.Instantiate("MineCraftMan2",_spawn.transform.position,_spawn.transform.rotation,0);
			
			_player.SendMessage("SetInitPos",_spawn.transform.position);
			ps=_player.GetComponent<PlayerScript>();
			mainCamera.gameObject.SendMessage("StartFollow",_player.transform);
		}
		else {
			print ("Not found Respawn!");	
		}
		
		GameObject[] monS=GameObject.FindGameObjectsWithTag("Monster");
		for (int i=0;i<monS.Length;i++) monS[i].SendMessage("StartGame");
		
		GameObject fon=GameObject.FindGameObjectWithTag("Fon");
		// Unlike the Respawn lookup, this has no null check, so the map must contain an object
		// tagged Fon.
		fon.SendMessage("StartGame");	
		
		PhotonNetwork.Instantiate("NetworkObjectsGO",Vector3.zero,Quaternion.identity,0);
	}
	
	void OnGUI () {
		int w=Screen.width;
		int h=Screen.height;
		
		GUI.skin=OH.skin;	
		
		if (!tipClosed && numTip>=0) {
			// scaleTime grows from 0 to 1 over 2 seconds and cuts the tip to that fraction of its
			// length. For example, after 1 second a 40-character tip shows its first 20
			// characters.
			float scaleTime=Mathf.Min(1,(Time.time-tipShowTime)/2.0f);
			string tipText=OH.Lang(trainingTips[numTip],trainingTipsEng[numTip]).Substring(0,(int)(OH.Lang(trainingTips[numTip],trainingTipsEng[numTip]).Length*scaleTime));
			
			GUI.Box(new Rect(0.2f*w,0.05f*h,0.6f*w,0.2f*h),string.Empty);	
			GUI.Label(new Rect(0.22f*w,0.05f*h,0.56f*w,0.2f*h),tipText);
			
			GUI.skin=OH.skinSmalerFont;
			if (GUI.Button(new Rect(0.8f*w,0.05f*h,0.2f*w,0.05f*h),OH.Lang("Свернуть","Close"))) {
				tipClosed=true;
			}
		}
		else if (tipClosed && numTip>=0) {
			GUI.Box(new Rect(0.2f*w,0.05f*h,0.6f*w,0.05f*h),OH.Lang(trainingTipsSmall[numTip],trainingTipsSmallEng[numTip]));
			
			GUI.skin=OH.skinSmalerFont;
			if (GUI.Button(new Rect(0.8f*w,0.05f*h,0.2f*w,0.05f*h),OH.Lang("Развернуть","Open"))) {
				tipClosed=false;
				// Reopening resets tipShowTime, which restarts both the text reveal and the
				// 10-second auto-collapse.
				tipShowTime=Time.time;
			}
		}
	}
	
}
