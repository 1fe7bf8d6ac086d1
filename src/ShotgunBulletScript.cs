/*
 * Fires numDrobs raycasts in one go when the object starts, each slightly scattered around its
 * forward axis. Each cast that hits something spawns a trace and sparkles, sends a share of the
 * damage through the locally owned NetworkObjectsScript, and pushes nearby bodies. The damage data
 * must be set through SetDamageParam before Start runs, because Start reads dm.damage for every
 * pellet.
 */
using UnityEngine;
using System;



public class ShotgunBulletScript : MonoBehaviour {
	public DamageMessage dm;
	
	public GameObject sparkles;
	public GameObject sound;
	public float distance=1000;
	
	public int numDrobs=5;
	public float accur=0.01f;

	public GameObject bulletTrace;
	
	NetworkObjectsScript NO;

	void SetDamageParam(DamageMessage _dm) {
		dm=new DamageMessage();		
		// Splits the damage evenly across the pellets and truncates each share to a short. For
		// example, 100 damage over 5 pellets gives 20 each, and 7 damage over 5 gives 1.
		dm.damage=(short)((float)_dm.damage/numDrobs);
		dm.id_killer=_dm.id_killer;
		dm.weaponType=_dm.weaponType;
	}
	
	void Start () {
		if (sound!=null) Instantiate(sound,transform.position,transform.rotation);			
				
		// Picks the first NetworkObjects component whose photonView is owned locally. If none is
		// owned, NO is left on the last one checked.
		GameObject[] tmpNO=GameObject.FindGameObjectsWithTag("NetworkObjects");
		for (int i=0;i<tmpNO.Length;i++) {
			NO=tmpNO[i].GetComponent<NetworkObjectsScript>();
			if (NO.photonView.isMine) break;	
		}

		for (int kk=0;kk<numDrobs;kk++) {
			// Adds a random unit vector scaled by accur to the local forward axis before turning
			// it into world space. With accur at 0.01, each pellet strays by only a fraction of a
			// degree.
			Ray ray=new Ray(transform.position,transform.TransformDirection(Vector3.forward+UnityEngine.Random.onUnitSphere*accur));
			RaycastHit hit;
			// The cast is limited to distance and to the layer mask 3835.
			if (Physics.Raycast(ray,out hit,distance,3835)) {
				if (bulletTrace!=null) {
					GameObject _bulletTrace= Instantiate(bulletTrace,transform.position,Quaternion.identity) as GameObject;
					_bulletTrace.SendMessage("SetBulletTrace",hit.point);
				}
				
				if (sparkles!=null) {
					Instantiate(sparkles,hit.point,Quaternion.FromToRotation(Vector3.up,hit.normal));
				}
				
				// A damage share of zero skips the damage calls, but the push below still runs,
				// with zero force.
				if (dm.damage!=0) {
					PlayerScript ps=hit.collider.gameObject.GetComponent<PlayerScript>();
					if (ps!=null) {
						NO.GetDamageToId(ps.id,dm);
					}
					
					MonsterScript monS=hit.collider.gameObject.GetComponent<MonsterScript>();
							if (monS!=null) {
								NO.GetDamageToId(monS.id,dm);
							}
				}
				
				// Every collider within 0.1 units of the hit point gets an impulse of damage × 5
				// along the shot. It also gets a PushChar message carrying damage along the shot,
				// which objects may ignore.
				Collider[] enObj=Physics.OverlapSphere(hit.point,0.1f);
				for (int i=0;i<enObj.Length;i++) {
					if (enObj[i].rigidbody!=null) enObj[i].rigidbody.AddForce(ray.direction.normalized*dm.damage*5,ForceMode.Impulse);	
					
					enObj[i].gameObject.SendMessage("PushChar",ray.direction.normalized*dm.damage,SendMessageOptions.DontRequireReceiver);
				}				
			}
		}
	}
	
	void Update () {
	
	}
}
