/*
 * Spins the object around its z axis at 180 degrees per second, which is half a turn every second.
 */
using UnityEngine;

public class UFOrotate : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
		transform.Rotate(0,0,180*Time.deltaTime);	
	}
}
