/*
 * Builds one rectangular level panel between two corner points from prefabs held by the
 * ObjectsHolderScript found by tag, and animates its doors, lifts and traps. SetPanel must run
 * before Start, because only SetPanel sets the block size that Start divides by. Start spawns one
 * of two things. Static kinds (wall, background, decor, liquids) get a single stretched cube.
 * Doors, lifts, traps, ladders and switches get one object per block, and the moving blocks are
 * kept in the cubes grid. Start also places editor marker cubes. The Open, Close and Switch
 * methods only set flags, and Update moves the stored blocks toward the targets those flags pick.
 */
using UnityEngine;
using System.Collections;

public class PanelScript : MonoBehaviour {
	/// <summary>
	/// Matched against TriggerScript.targetObjectId in EditorDelete.
	/// </summary>
	public int id;
	/// <summary>
	/// point1 and point2 are opposite corners in world units, in either order.
	/// </summary>
	public Vector2 point1;
	public Vector2 point2;
	/// <summary>
	/// Centre of the top-left block. Open door blocks slide here, and opened trap blocks rise to
	/// its y. Assigning a Vector3 to it keeps only x and y.
	/// </summary>
	public Vector2 doorPoint;
	/// <summary>
	/// Centre y of the bottom row, where lowered lift blocks stop.
	/// </summary>
	private float liftPoint;
	/// <summary>
	/// Kind codes as Start and the trigger methods use them: 0 wall, 1 background, 2 decor, 3 and 4
	/// door, 5 and 6 lift, 7 to 10 liquids, 11 trap, 12 ladder. For switches (panelView 4), 0
	/// starts on and 1 starts off.
	/// </summary>
	public int typePanel;
	/// <summary>
	/// ChangeMat receives panelTex+21*panelView, for example texture 5 in view 2 gives 47. With
	/// views 3 and 4 it indexes the animation and switch prefab arrays instead.
	/// </summary>
	public int panelTex;
	private ObjectsHolderScript OH;
	
	/// <summary>
	/// Column and row of each moving block, counted from the bottom-left. It is filled only for
	/// kinds 3 to 6, 11 and 12, and Update skips empty slots.
	/// </summary>
	private CubeScript[,] cubes;
	/// <summary>
	/// Block size per axis: 1, 2 or 4 for views 0 to 2, or the prefab's scale for views 3 and 4. A
	/// panelView outside 0 to 4 leaves both at zero.
	/// </summary>
	private float objectSizeX;
	private float objectSizeY;
	
	public int panelView;//0 - обычная текстура, 1 - мелкая, 2 - крупная
	
	public GameObject doorOpenSound;
	public GameObject doorCloseSound;
	
	public bool openingDoor;
	
	public bool closingLovuwka;
	
	public bool liftUp;
	
	/// <summary>
	/// pars needs at least six entries in this order: point1, point2, typePanel, panelTex, id,
	/// panelView. A wrong boxed type makes the cast throw.
	/// </summary>
	public void SetPanel(ArrayList pars){
		OH = GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		point1 = (Vector2)pars[0];
		point2 = (Vector2)pars[1];
		typePanel = (int)pars[2];
		panelTex = (int)pars[3];
		id = (int)pars[4];
		panelView = (int)pars[5];
		if(panelView==0){
			objectSizeX = 1;
			objectSizeY = 1;
		}
		if(panelView==1){
			objectSizeX = 2;
			objectSizeY = 2;
		}
		if(panelView==2){
			objectSizeX = 4;
			objectSizeY = 4;
		}
		if(panelView==3){//анимации
			objectSizeX = OH.animatedTexObj[panelTex].transform.localScale.x;
			objectSizeY = OH.animatedTexObj[panelTex].transform.localScale.y;
		}
		if(panelView==4){//выключатели
			objectSizeX = OH.switchGO[panelTex].transform.localScale.x;
			objectSizeY = OH.switchGO[panelTex].transform.localScale.y;
		}
		// The centre of the first block snaps to a grid whose block edges lie on half units.
		// Example: point1.x 3.4 with size 2 gives 3-0.5+1 = 3.5. In y the top edge sits at
		// ceil+0.5, so 2.2 with size 1 gives 3.
		float startX = Mathf.Floor(point1.x)-0.5f+objectSizeX/2;
		float startY = Mathf.Ceil(point1.y)+0.5f-objectSizeY/2;
		// Steps whole blocks toward point2. Example: point1.x 3.4, point2.x 8.4, size 2 gives
		// floor(2.5)*2 = 4, so endX is 7.5 and the blocks sit at 3.5, 5.5 and 7.5.
		float endX = startX+Mathf.Floor((point2.x-point1.x)/objectSizeX)*objectSizeX;
		float endY = startY+Mathf.Floor((point2.y-point1.y)/objectSizeY)*objectSizeY;
		float stX = Mathf.Min(startX, endX);
		float stY = Mathf.Min(startY, endY);
		float endYD = Mathf.Max(startY, endY);
		
		doorPoint = new Vector3(stX, endYD, 0);
		liftPoint = stY;
	}
	
	/// <summary>
	/// Puts doors and lifts back in their starting state: 3 opens, 4 closes, 5 raises and 6 lowers.
	/// Other kinds are left unchanged.
	/// </summary>
	public void ResetPanel(){
		if(typePanel==3){
			OpenDoor();
		}else if(typePanel==4){
			CloseDoor();
		}
		if(typePanel==5){
			LiftUp();
		}else if(typePanel==6){
			LiftDown();
		}
	}
	
	// Use this for initialization
	void Start () {
		OH = GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		
		// Repeats SetPanel's geometry and also derives the right edge and the block counts.
		float startX = Mathf.Floor(point1.x)-0.5f+objectSizeX/2;
		float startY = Mathf.Ceil(point1.y)+0.5f-objectSizeY/2;
		// Block count per axis, including the first block. Example: width 5 with size 2 gives 2 +
		// 1 = 3. When point2 lies left of or below point1 both factors are negative, so the count
		// stays positive.
		float cubesX = Mathf.Sign(point2.x-point1.x)*Mathf.FloorToInt((point2.x-point1.x)/objectSizeX)+1;
		float cubesY = Mathf.Sign(point2.y-point1.y)*Mathf.FloorToInt((point2.y-point1.y)/objectSizeY)+1;

		float endX = startX+Mathf.Floor((point2.x-point1.x)/objectSizeX)*objectSizeX;
		float endY = startY+Mathf.Floor((point2.y-point1.y)/objectSizeY)*objectSizeY;
		float stX = Mathf.Min(startX, endX);
		float stY = Mathf.Min(startY, endY);
		float endXD = Mathf.Max(startX, endX);
		float endYD = Mathf.Max(startY, endY);
		// Sized by block counts so that the index (i-stX)/objectSizeX truncated to int stays in
		// range.
		cubes = new CubeScript[(int)cubesX, (int)cubesY];
		doorPoint = new Vector3(stX, endYD, 0);
		liftPoint = stY;
		// Static kinds with view 0 to 2 get one prefab stretched over the whole area. Texture
		// scale equal to the block counts repeats the texture once per block, for example 3 by 2
		// blocks of size 2 give scale 6 by 4 and tiling 3 by 2.
		if(typePanel==0 && panelView<3){//стены
			GameObject panel = Instantiate(OH.wallCube, new Vector3((stX+endXD)/2,(stY+endYD)/2, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
			panel.transform.parent = transform;
			panel.transform.localScale = new Vector3(objectSizeX*cubesX,objectSizeY*cubesY,2);
			panel.SendMessage("ChangeMat", panelTex+21*panelView, SendMessageOptions.DontRequireReceiver);
			panel.SendMessage("SetType", typePanel, SendMessageOptions.DontRequireReceiver);
			panel.renderer.material.mainTextureScale = new Vector2(cubesX, cubesY);
		}else if(typePanel==1 && panelView<3){//задние фоны
			GameObject panel = Instantiate(OH.cubeBackground, new Vector3((stX+endXD)/2,(stY+endYD)/2, 1), Quaternion.Euler(0, 180, 0)) as GameObject;
			panel.transform.parent = transform;
			panel.transform.localScale = new Vector3(objectSizeX*cubesX,objectSizeY*cubesY,0.01f);
			panel.SendMessage("ChangeMat", panelTex+21*panelView, SendMessageOptions.DontRequireReceiver);
			panel.SendMessage("SetType", typePanel, SendMessageOptions.DontRequireReceiver);
			panel.renderer.material.mainTextureScale = new Vector2(cubesX, cubesY);
		}else if(typePanel==2 && panelView<3){//декор
			GameObject panel = Instantiate(OH.cubeNoCollider, new Vector3((stX+endXD)/2,(stY+endYD)/2, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
			panel.transform.parent = transform;
			panel.transform.localScale = new Vector3(objectSizeX*cubesX, objectSizeY*cubesY,2);
			panel.SendMessage("ChangeMat", panelTex+21*panelView, SendMessageOptions.DontRequireReceiver);
			panel.SendMessage("SetType", typePanel, SendMessageOptions.DontRequireReceiver);
			panel.renderer.material.mainTextureScale = new Vector2(cubesX, cubesY);
		}else if((typePanel==7 || typePanel==8 || typePanel==9 || typePanel==10) && panelView<3){
			//это жидкости!
			GameObject panel = Instantiate(OH.waterCube, new Vector3((stX+endXD)/2,(stY+endYD)/2, -1), Quaternion.Euler(0, 180, 0)) as GameObject;
			panel.transform.parent = transform;
			panel.transform.localScale = new Vector3(objectSizeX*cubesX, objectSizeY*cubesY,2);
			panel.SendMessage("ChangeMat", panelTex+21*panelView, SendMessageOptions.DontRequireReceiver);
			panel.SendMessage("SetType", typePanel, SendMessageOptions.DontRequireReceiver);
			panel.renderer.material.mainTextureScale = new Vector2(cubesX, cubesY);
		}else if(panelView==3){
			//это анимация!
			GameObject panel = Instantiate(OH.animatedTexObj[panelTex], new Vector3(stX+objectSizeX/2,stY-objectSizeY, -1.1f), Quaternion.Euler(0, 180, 0)) as GameObject;
			panel.transform.parent = transform;
		}
		// Float steps stay exact for sizes 1, 2 and 4 on half-unit coordinates, so i reaches endXD
		// exactly and the equality tests below hold.
		for(float i=stX; i<=endXD; i+=objectSizeX){
			for(float j=stY; j<=endYD; j+=objectSizeY){
				// If both spans are under 15 units every block gets a marker, otherwise only the
				// border blocks do. For example, a 20 by 3 panel of size 1 has an x span of 19 and
				// shows only its outline. && binds before ||.
				if(endXD-stX<15 && endYD-stY<15 || i==stX || i==endXD || j==stY || j==endYD){
					GameObject panel = Instantiate(OH.cubeEditor, new Vector3(i,j, -2), Quaternion.Euler(0, 180, 0)) as GameObject;
					panel.transform.parent = transform;
					panel.transform.localScale = new Vector3(objectSizeX,objectSizeY,0.01f);
					// The marker material is chosen by kind, so each kind shows its own marker.
					panel.renderer.material = OH.typeObjMat[typePanel];
				}
				// Switches are checked first, so a switch panel never builds door, lift, trap or
				// ladder blocks even if its kind code matches. Kinds other than 0 and 1 get
				// neither TurnOn nor TurnOff.
				if(panelView==4){//выключатели
					GameObject panel = Instantiate(OH.switchGO[panelTex], new Vector3(i,j, 0.5f), Quaternion.Euler(0, 180, 0)) as GameObject;
					panel.transform.parent = transform;
					panel.SendMessage("SetInitPos", typePanel);
					if(typePanel==0){
						panel.SendMessage("TurnOn");
					}else if(typePanel==1){
						panel.SendMessage("TurnOff");
					}
				}else if(typePanel==3 || typePanel==4 || typePanel==5 || typePanel==6){
					if(typePanel==5 || typePanel==6){
						// Only on the first iteration, so each lift gets exactly one trigger
						// spanning its whole area.
						if(i==stX && j==stY){
							GameObject trigger = Instantiate(OH.liftTrigger, new Vector3((stX+endXD)/2,(stY+endYD)/2, 1), Quaternion.Euler(0, 180, 0)) as GameObject;
							trigger.transform.parent = transform;
							trigger.transform.localScale = new Vector3(objectSizeX*cubesX,objectSizeY*cubesY, 1);
						}
					}
					GameObject panel = Instantiate(OH.wallCube, new Vector3(i,j, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
					panel.transform.parent = transform;
					panel.transform.localScale = new Vector3(objectSizeX,objectSizeY,2);
					// Example: i 5.5, stX 3.5 and size 2 give column 1.
					cubes[(int)((i-stX)/objectSizeX),(int)((j-stY)/objectSizeY)] = panel.GetComponent<CubeScript>();
					panel.SendMessage("ChangeMat", panelTex+21*panelView, SendMessageOptions.DontRequireReceiver);
					panel.SendMessage("SetType", typePanel, SendMessageOptions.DontRequireReceiver);
					panel.SendMessage("SetInitPos", new Vector2(i,j), SendMessageOptions.DontRequireReceiver);
				}else if(typePanel==11){//это ловушка!
					GameObject panel = Instantiate(OH.cubeNoCollider, new Vector3(i,j, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
					panel.transform.parent = transform;
					panel.transform.localScale = new Vector3(objectSizeX, objectSizeY, 2);
					cubes[(int)((i-stX)/objectSizeX),(int)((j-stY)/objectSizeY)] = panel.GetComponent<CubeScript>();
					panel.SendMessage("ChangeMat", panelTex+21*panelView, SendMessageOptions.DontRequireReceiver);
					panel.SendMessage("SetInitPos", new Vector2(i,j), SendMessageOptions.DontRequireReceiver);
					panel.SendMessage("SetType", typePanel, SendMessageOptions.DontRequireReceiver);
				}else if(typePanel==12){//это лестница!
					GameObject panel = Instantiate(OH.ledderCube, new Vector3(i,j, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
					panel.transform.parent = transform;
					panel.transform.localScale = new Vector3(objectSizeX, objectSizeY, 2);
					cubes[(int)((i-stX)/objectSizeX),(int)((j-stY)/objectSizeY)] = panel.GetComponent<CubeScript>();
					panel.SendMessage("ChangeMat", panelTex+21*panelView, SendMessageOptions.DontRequireReceiver);
					panel.SendMessage("SetInitPos", new Vector2(i,j), SendMessageOptions.DontRequireReceiver);
					panel.SendMessage("SetType", typePanel, SendMessageOptions.DontRequireReceiver);
				}
				// Runs once per block, and repeated runs set the same flags.
				ResetPanel();
			}
		}
	}
	
	
	/// <summary>
	/// Calls within the first 5 seconds of a level, such as ResetPanel during Start in a freshly
	/// loaded level, play no sound.
	/// </summary>
	public void OpenDoor(){
		if(doorOpenSound!=null && Time.timeSinceLevelLoad>5){
			Instantiate(doorOpenSound, transform.position, transform.rotation);
		}
		openingDoor = true;
	}
	
	public void CloseDoor(){
		if(doorCloseSound!=null && Time.timeSinceLevelLoad>5){
			Instantiate(doorCloseSound, transform.position, transform.rotation);
		}
		openingDoor = false;
	}
	
	/// <summary>
	/// Goes through OpenDoor or CloseDoor so that the sound plays. SwitchLovuwka and SwitchLift
	/// only flip their flags.
	/// </summary>
	public void SwitchDoor(){
		if(openingDoor){
			CloseDoor();
		}else{
			OpenDoor();
		}
	}
	
	public void CloseLovuwka(){
		closingLovuwka = true;
	}
	
	public void OpenLovuwka(){
		closingLovuwka = false;
	}
	
	public void SwitchLovuwka(){
		closingLovuwka = !closingLovuwka;
	}
	
	public void LiftUp(){
		liftUp = true;
	}
	
	public void LiftDown(){
		liftUp = false;
	}
	
	public void SwitchLift(){
		if(liftUp){
			liftUp = false;
		}else{
			liftUp = true;
		}
	}
	
	/// <summary>
	/// This is not Unity's OnTriggerEnter, so it runs only when something invokes it by name. It
	/// forwards an enter message matching the kind, and kinds 0 to 4 send nothing.
	/// </summary>
	void TriggerEnter(Collider other){
		if(typePanel==5 || typePanel==6){
			other.gameObject.SendMessage("EnterLift", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==7){
			other.gameObject.SendMessage("EnterWater", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==8){
			other.gameObject.SendMessage("EnterLava", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==9){
			other.gameObject.SendMessage("EnterAcid", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==10){
			other.gameObject.SendMessage("EnterStrongAcid", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==11){
			other.gameObject.SendMessage("EnterLovuwka", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==12){
			other.gameObject.SendMessage("EnterLedder", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The exit counterpart of TriggerEnter, with the same kind-to-message mapping.
	/// </summary>
	void TriggerExit(Collider other){
		if(typePanel==5 || typePanel==6){
			other.gameObject.SendMessage("ExitLift", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==7){
			other.gameObject.SendMessage("ExitWater", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==8){
			other.gameObject.SendMessage("ExitLava", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==9){
			other.gameObject.SendMessage("ExitAcid", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==10){
			other.gameObject.SendMessage("ExitStrongAcid", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==11){
			other.gameObject.SendMessage("ExitLovuwka", SendMessageOptions.DontRequireReceiver);
		}
		if(typePanel==12){
			other.gameObject.SendMessage("ExitLedder", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Every object tagged Trigger must carry a TriggerScript, or GetComponent yields null and
	/// reading targetObjectId throws.
	/// </summary>
	public void EditorDelete(){
		// Every trigger aimed at this panel goes with it.
		foreach(GameObject trigger in GameObject.FindGameObjectsWithTag("Trigger")){//все клапаны мира
			//если у клапана в targetObjectId содержится id этого объекта-панели
			TriggerScript ts = trigger.GetComponent<TriggerScript>();
			if(ts.targetObjectId==id){
				ts.gameObject.SendMessage("EditorDelete", SendMessageOptions.DontRequireReceiver);
			}
		}
		foreach(Transform child in transform){//удаление дочерних объектов
			// Destroy is deferred to the end of the frame, so removing children while iterating
			// the transform is allowed.
			Destroy(child.gameObject);
		}
		Destroy(gameObject);//удаление самой этой панели
	}
	
	void Update(){
		// The Lerp factor deltaTime*10 covers about a sixth of the remaining distance per frame at
		// 60 fps. Blocks ease toward the target and never land on it exactly. When open, every
		// door block gathers at doorPoint.
		if(typePanel==3 || typePanel==4){//дверь
			if(!openingDoor){//возвращаем.
				foreach(CubeScript cube in cubes){
					if(cube!=null){
						cube.transform.position = Vector3.Lerp(cube.transform.position, cube.initPos, Time.deltaTime*10);
					}
				}
			}else{
				foreach(CubeScript cube in cubes){
					if(cube!=null){
						cube.transform.position = Vector3.Lerp(cube.transform.position, doorPoint, Time.deltaTime*10);
					}
				}
			}
		}
		if(typePanel==5 || typePanel==6){//лифт
			// Lift blocks move at 5 units per second. Raising caps each at its own starting y, and
			// lowering stops all of them at liftPoint, so they stack on the bottom row.
			if(liftUp){
				foreach(CubeScript cube in cubes){
					if(cube!=null){
						cube.transform.position = new Vector3(cube.transform.position.x, 
							Mathf.Min(cube.transform.position.y+5*Time.deltaTime, cube.initPos.y), cube.transform.position.z);
					}
				}
			}else{
				foreach(CubeScript cube in cubes){
					if(cube!=null){
						cube.transform.position = new Vector3(cube.transform.position.x, 
							Mathf.Max(cube.transform.position.y-5*Time.deltaTime, liftPoint), cube.transform.position.z);
					}
				}
			}
		}
		if(typePanel==11){//ловушка
			// Trap blocks move at 50 units per second. While closing they drop back to their own
			// starting y. Otherwise they rise to the top row's y.
			if(closingLovuwka){
				foreach(CubeScript cube in cubes){
					if(cube!=null){
						cube.transform.position = new Vector3(cube.transform.position.x, 
							Mathf.Max(cube.transform.position.y-50*Time.deltaTime, cube.initPos.y), cube.transform.position.z);
					}
				}
			}else{
				foreach(CubeScript cube in cubes){
					if(cube!=null){
						cube.transform.position = new Vector3(cube.transform.position.x, 
							Mathf.Min(cube.transform.position.y+50*Time.deltaTime, doorPoint.y), cube.transform.position.z);
					}
				}
			}
		}
	}
}
