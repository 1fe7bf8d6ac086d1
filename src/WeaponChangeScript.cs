/*
 * Replaces the weapon attached to this object with a prefab picked by a numeric code from three
 * arrays on the tagged objects holder, spawned at this transform and parented to it.
 */
using UnityEngine;

public class WeaponChangeScript : MonoBehaviour {
	private ObjectsHolderScript OH;

	private GameObject curWeapon;


	private void ChangeWeapon(int num){
		if(OH==null){
			// Looked up on the first call only, through the ObjectsHolder tag.
			OH=GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
		}
		if(curWeapon!=null){
			Destroy(curWeapon);
		}
		// Each block of 30 codes selects one array: num 65 gives type 2 and index 5, so
		// weaponsGO3[5]; a type above 2 spawns nothing.
		int type=Mathf.FloorToInt(num/30.0f);
		int weaponNum=num%30;
		print("ChangeWeapon type="+type+" num="+weaponNum);
		if(type==0){
			if(OH.weaponsGO1[weaponNum]!=null){
				curWeapon=Instantiate(OH.weaponsGO1[weaponNum],transform.position,transform.rotation) as GameObject;
			}
		}
		else if(type==1){
			if(OH.weaponsGO2[weaponNum]!=null){
				curWeapon=Instantiate(OH.weaponsGO2[weaponNum],transform.position,transform.rotation) as GameObject;
			}
		}
		else if(type==2){
			if(OH.weaponsGO3[weaponNum]!=null){
				curWeapon=Instantiate(OH.weaponsGO3[weaponNum],transform.position,transform.rotation) as GameObject;
			}
		}
		if(curWeapon!=null){
			curWeapon.transform.parent=transform;
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
