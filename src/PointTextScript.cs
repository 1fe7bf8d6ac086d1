/*
 * Moves a text label upward at one world unit per second and resets its rotation to zero every
 * frame. This runs in LateUpdate, after the regular updates.
 */
using UnityEngine;

public class PointTextScript : MonoBehaviour {
	public bool flyUp=true;
	public bool saveRotation=true;
	
	void SetText (string text) {
		GetComponent<TextMesh>().text=text;
	}
	
	void Start () {
	
	}
	
	void LateUpdate () {
		if (flyUp) transform.position+=Vector3.up*Time.deltaTime;	
		if (saveRotation) transform.rotation=Quaternion.Euler(0,0,0);
	}
}
