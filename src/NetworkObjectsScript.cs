/*
 * Turns local gameplay events into Photon RPCs sent to all peers, the sender included. On receipt,
 * each RPC resolves the numeric id to a monster, player or trigger in the scene before acting on
 * it. Monsters are cached in an array filled by a tag scan at Awake and rescanned on a miss;
 * players and triggers are found by a fresh tag scan on every call. A missing target makes the RPC
 * do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One per player in a level ("NetworkObjectsGO"). Damage, monster deaths, respawns, shots, hits
/// and trigger switches go through its RPCs so every peer runs them. Players have positive ids,
/// monsters negative; id 0 is the world.
/// </summary>
public class NetworkObjectsScript : Photon.MonoBehaviour {
	public MonsterScript[] monsters = new MonsterScript[0];
	
	void Awake(){
		FindMonsters();
	}
	
	void FindMonsters(){
		GameObject[] ms = GameObject.FindGameObjectsWithTag("Monster");
		List<MonsterScript> list = new List<MonsterScript>();
		for(int i=0; i<ms.Length; i++){
			MonsterScript m = ms[i].GetComponent<MonsterScript>();
			if(m!=null) list.Add(m);
		}
		monsters = list.ToArray();
	}
	
	/// <summary>
	/// Searches the cache, rescans the scene and searches again, so a monster spawned after Awake
	/// is still found; a miss costs two rescans and returns null.
	/// </summary>
	MonsterScript GetMonster(int id){
		for(int k=0; k<2; k++){
			for(int i=0; i<monsters.Length; i++){
				if(monsters[i]!=null && monsters[i].id==id) return monsters[i];
			}
			FindMonsters();
		}
		return null;
	}
	
	GameObject GetPlayer(int id){
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Player")){
			PlayerScript ps = go.GetComponent<PlayerScript>();
			if(ps!=null && ps.id==id) return go;
		}
		return null;
	}
	
	public void GetDamageToId(int id, DamageMessage dm){
		// Damage and weapon type travel as ints and are narrowed back to short on receipt.
		photonView.RPC("_GetDamageToId", PhotonTargets.All, id, (int)dm.damage, dm.id_killer, (int)dm.weaponType);
	}
	
	[RPC]
	void _GetDamageToId(int id, int damage, int id_killer, int weaponType){
		GameObject go = null;
		// Negative ids are monsters and positive ids players; id 0 leaves go null, so damage sent
		// to id 0 is dropped.
		if(id<0){
			MonsterScript ms = GetMonster(id);
			if(ms!=null) go = ms.gameObject;
		}else if(id>0){
			go = GetPlayer(id);
		}
		if(go==null) return;
		DamageMessage dm = new DamageMessage();
		dm.damage = (short)damage;
		dm.id_killer = id_killer;
		dm.weaponType = (short)weaponType;
		go.SendMessage("GetDamage", dm, SendMessageOptions.DontRequireReceiver);
	}
	
	public void MonsterDead(int id, int id_killer){
		photonView.RPC("_MonsterDead", PhotonTargets.All, id, id_killer);
	}
	
	[RPC]
	void _MonsterDead(int id, int id_killer){
		MonsterScript ms = GetMonster(id);
		if(ms!=null) ms._Die(id_killer);
	}
	
	public void MonsterRespawn(int id){
		photonView.RPC("_MonsterRespawn", PhotonTargets.All, id);
	}
	
	[RPC]
	void _MonsterRespawn(int id){
		MonsterScript ms = GetMonster(id);
		if(ms==null) return;
		// Reset runs before StartGame, so the restart begins from the reset state.
		ms.ResetToEditor();
		ms.StartGame();
	}
	
	public void MonsterShot(int id, Vector3 targetPos){
		photonView.RPC("_MonsterShot", PhotonTargets.All, id, targetPos);
	}
	
	// Only the sender's copy of this object is ours, so only its shot carries damage.
	[RPC]
	void _MonsterShot(int id, Vector3 targetPos){
		MonsterScript ms = GetMonster(id);
		if(ms!=null) ms.CreateShot(targetPos, photonView.isMine);
	}
	
	public void MonsterHit(int id, int targetId){
		photonView.RPC("_MonsterHit", PhotonTargets.All, id, targetId);
	}
	
	[RPC]
	void _MonsterHit(int id, int targetId){
		MonsterScript ms = GetMonster(id);
		// Passes the same ownership flag as _MonsterShot.
		if(ms!=null) ms.CreateHit(targetId, photonView.isMine);
	}
	
	public void TriggerSwitch(int id, int playerId){
		photonView.RPC("_TriggerSwitch", PhotonTargets.All, id, playerId);
	}
	
	[RPC]
	void _TriggerSwitch(int id, int playerId){
		// player is null when no player has that id and is still passed on; only the first trigger
		// with the id is switched.
		GameObject player = GetPlayer(playerId);
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Trigger")){
			TriggerScript ts = go.GetComponent<TriggerScript>();
			if(ts!=null && ts.id==id){
				ts._SwitchTrigger(player);
				return;
			}
		}
	}
}
