/*
 * Shows a two-state panel by sliding its texture: an offset of 0.5 is on and 0 is off. Switch
 * reads the current offset to decide which way to flip. TriggerScript drives this panel by sending
 * TurnOn, TurnOff and Switch to colliders near it.
 */
using UnityEngine;

public class TextureSwicth : MonoBehaviour {
	bool initPos;
	public GameObject onSound;
	public GameObject offSound;
	
	
	/// <summary>
	/// Zero stores the off state and any other value stores on; ResetPanel later restores that
	/// state.
	/// </summary>
	void SetInitPos(int _initPos) {
		if (_initPos==0) {
			initPos=false;	
		}
		else {
			initPos=true;	
		}
	}
	
	void ResetPanel () {
		if (initPos) {
			TurnOn();	
		}
		else {
			TurnOff();	
		}
	}
	
	void TurnOn(){
		// The sound is held back during the first 2 seconds after a level loads, so the initial
		// ResetPanel calls stay silent.
		if (onSound!=null && Time.timeSinceLevelLoad>2) Instantiate(onSound,transform.position,Quaternion.identity);	
		GetComponent<Renderer>().material.mainTextureOffset=new Vector2(0.5f,0);
	}
	
	void TurnOff(){
		if (offSound!=null && Time.timeSinceLevelLoad>2) Instantiate(offSound,transform.position,Quaternion.identity);	
		GetComponent<Renderer>().material.mainTextureOffset=new Vector2(0,0);	
	}
	
	void Switch() {
		if (GetComponent<Renderer>().material.mainTextureOffset.x==0) TurnOn(); else TurnOff();
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// Forwards the deletion to the parent. When the parent holds a TriggerScript, that call
	/// destroys the parent and all of its children.
	/// </summary>
	public void EditorDelete() {
		transform.parent.gameObject.SendMessage("EditorDelete");	
	}
}
