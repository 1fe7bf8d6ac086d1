/*
 * Does all of its work once in Start. It plays an optional sound and casts a ray forward from the
 * bullet. At the hit point it spawns an optional trace and sparkles. It sends damage to a hit
 * player or monster through this client's network objects component. It then pushes bodies near
 * the point.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {
    public DamageMessage dm;
    public float distance = 1000.0f;
    public GameObject sparkles;
    public GameObject sound;
    public GameObject bulletTrace;
    private NetworkObjectsScript NO;

    /// <summary>
    /// Builds a fresh DamageMessage from the given one's damage, killer id and weapon type; team
    /// keeps its default of 0.
    /// </summary>
    private void SetDamageParam(DamageMessage _dm)
    {
        dm = new DamageMessage();
        dm.damage = _dm.damage;
        dm.id_killer = _dm.id_killer;
        dm.weaponType = _dm.weaponType;
    }

	// Use this for initialization
	void Start () {
        if (sound != null)
        {
            Instantiate(sound, transform.position, transform.rotation);
        }

        // Keeps the first NetworkObjectsScript whose photonView is owned here; if none is owned,
        // NO ends as the last one checked, and with no tagged objects it stays null.
        GameObject[] goArr = GameObject.FindGameObjectsWithTag("NetworkObjects");

        for (int i = 0; i < goArr.Length; ++i)
        {
            NO = goArr[i].GetComponent<NetworkObjectsScript>();
            if (NO.photonView.isMine) break;
        }
        Ray ray = new Ray(transform.position, transform.TransformDirection(Vector3.forward));
        Debug.DrawRay(ray.origin, ray.direction * 100);

        RaycastHit rh;
        // The mask covers layers 0, 1, 3 to 7 and 9 to 11, so layer 2, layer 8 and layers 12 and
        // up are never hit.
        if (Physics.Raycast(ray, out rh, distance, 1 << 0 | 1 << 1 | 1 << 3 | 1 << 4 | 1 << 5 | 1 << 6 | 1 << 7 | 1 << 9 | 1 << 10 | 1 << 11))

        {
            if (bulletTrace != null)
            {
                GameObject bt = Instantiate(bulletTrace, transform.position, Quaternion.identity) as GameObject;
                bt.SendMessage("SetBulletTrace", rh.point);
            }
                
            if (sparkles != null)
            {
                Instantiate(sparkles, rh.point, Quaternion.FromToRotation(Vector3.up, rh.normal));
            }

            // Damage is sent only when nonzero; a collider with both a PlayerScript and a
            // MonsterScript would be sent damage twice.
            if (dm.damage != 0)
            {
                if (rh.collider.gameObject.GetComponent<PlayerScript>() != null)
                {//это игрок

                    NO.GetDamageToId(rh.collider.gameObject.GetComponent<PlayerScript>().id, dm);
                }

                if (rh.collider.gameObject.GetComponent<MonsterScript>() != null)
                {//это монстр
                    NO.GetDamageToId(rh.collider.gameObject.GetComponent<MonsterScript>().id, dm);
                }
            }

            //PUSH FROM BULLET
            
            Collider[] cs = Physics.OverlapSphere(rh.point, 0.1f);
            // Each collider within 0.1 of the hit gets an impulse of ten times the damage along
            // the ray and a PushChar of the damage itself; for example, damage 5 gives impulse 50
            // and push 5.
            for (int i = 0; i < cs.Length; ++i)
            {
                if(cs[i].rigidbody != null) cs[i].rigidbody.AddForce(ray.direction.normalized * dm.damage * 10.0f, ForceMode.Impulse);
                cs[i].gameObject.SendMessage("PushChar", ray.direction.normalized * dm.damage, SendMessageOptions.DontRequireReceiver);
            }
        }
	}

    // Update is called once per frame
    void Update () {
	    
	}
}
