/*
 * Runs the game at half speed. The A key asks FilmManager to play MenuScene, and the Vertical axis
 * moves the main camera forward.
 */
using UnityEngine;

public class trailerMenu : MonoBehaviour {
	GameObject mainCam;
	
	void Start () {
		Time.timeScale=0.5f;
		mainCam=GameObject.FindGameObjectWithTag("MainCamera");
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.A)) {
			print ("A");
			GameObject.FindGameObjectWithTag("FilmManager").SendMessage("PlayScene","MenuScene");	
		}
		
		if (Input.GetAxis("Vertical")>0.1f) {
			// The camera's forward direction is scaled by 10 and flattened onto the ground plane,
			// so it moves horizontally only. Because deltaTime is scaled by the 0.5 timeScale, it
			// covers about 5 units per real second, and only when Vertical is above 0.1.
			mainCam.transform.Translate(new Vector3(mainCam.transform.TransformDirection(Vector3.forward*10).x*Time.deltaTime,0,mainCam.transform.TransformDirection(Vector3.forward*10).z*Time.deltaTime),Space.World);	
		}
		
	}
}
