/*
 * When a collider tagged Player enters this trigger, it sends tipNum to the GameController's
 * ShowTipNum. RequireReceiver makes Unity report an error if nothing there handles that message.
 */
using UnityEngine;

public class TipScript : MonoBehaviour {
	public int tipNum;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	// Main function
	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag=="Player") {		
			GameObject.FindGameObjectWithTag("GameController").SendMessage("ShowTipNum",tipNum,SendMessageOptions.RequireReceiver);
		}
	}	
}
