using UnityEngine;

/// <summary>
/// A pick-up of a level, placed by the map loader: itemType 0-3 gives that key, 4 fuel, 5 anti-acid,
/// 6 anti-lava (filled up to the hero's maximum). It goes once a hero touches it.
/// </summary>
public class ItemScript : MonoBehaviour {
	public int itemType;
	
	void OnTriggerEnter(Collider other) {
		PlayerScript ps=other.gameObject.GetComponent<PlayerScript>();
		if (ps==null) return;
		if (itemType<4) ps.keys[itemType]=true;
		else if (itemType==4) ps.fuel=ps.maxFuel;
		else if (itemType==5) ps.antiAcid=ps.maxAntiAcid;
		else if (itemType==6) ps.antiLava=ps.maxAntiLava;
		Destroy(gameObject);
	}
}
