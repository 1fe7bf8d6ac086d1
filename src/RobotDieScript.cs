/*
 * Throws a robot's child rigidbodies apart with random impulses and torques when it starts. It
 * then keeps kicking them every painDeltaTime seconds until DieTime seconds have passed.
 */
using UnityEngine;

public class RobotDieScript : MonoBehaviour {
	public float DieTime=3;
	public float painDeltaTime=0.2f;
	private float startTime,lastPainTime;
	private Rigidbody[] rb;
	
	
	void Start () {
		startTime=Time.time;
		lastPainTime=Time.time;	
		rb=GetComponentsInChildren<Rigidbody>();
		for (int i=0;i<rb.Length;i++) {
			rb[i].AddForce(Random.insideUnitSphere*10,ForceMode.Impulse);	
			rb[i].AddTorque(Random.insideUnitSphere*10,ForceMode.Impulse);
		}
	}
	
	void Update () {
		// With the defaults of 3 s and 0.2 s, a kick fires about every 0.2 s, giving roughly 14
		// more kicks before the bodies are left to physics alone.
		if ((Time.time-startTime<DieTime)) {
			if ((Time.time-lastPainTime>painDeltaTime)){
				for (int i=0;i<rb.Length;i++) {
					rb[i].AddForce(Random.insideUnitSphere*10,ForceMode.Impulse);	
					rb[i].AddTorque(Random.insideUnitSphere*10,ForceMode.Impulse);
				}
				lastPainTime=Time.time;	
			}
		}
	}
}
