/*
 * When an object on layer 13 enters this trigger, alerts every spawned enemy within radius of this
 * object, skipping those whose state machine is fed, killed, disappearing, on fire, throwing up or
 * idle. Each spawner list is copied into an array before the distance check.
 */
using UnityEngine;
using System.Collections.Generic;
public class AlarmCube : MonoBehaviour {
	public float radius = 10f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.layer == 13)
			TriggerEffect(other.gameObject);
	}
	void TriggerEffect(GameObject trigger){
		// A radius of zero or less turns the alert off.
		if(radius > 0)
			AlertOtherFarmersInScope(radius);
	}
	void AlertOtherFarmersInScope(float alertRadius){
		List<GameObject>[] enemiesLists = GameService.Spawner.ActiveEnemyList;
		foreach(List<GameObject> eList in enemiesLists){
			AlertEnemies(eList,alertRadius);
		}
	}
	void AlertEnemies(List<GameObject> enemies,float alertRadius){
		if(enemies.Count <= 0) return;
		GameObject[] enemy = new GameObject[enemies.Count];
		for(int i=0;i<enemies.Count;i++){
			enemy[i] = enemies[i];
		}
		AlertEnemies(enemy,alertRadius);
	}
	void AlertEnemies(GameObject[] enemies,float alertRadius){
		float sqrDis = 0;
		BaseEnemy en;
		foreach(GameObject eny in enemies){
			en = eny.GetComponent<BaseEnemy>();
			// Squared distances are compared, so radius 10 accepts enemies under 100 squared units
			// away without a square root.
			sqrDis = (transform.position - eny.transform.position).sqrMagnitude;
			if(eny.transform != transform 
				&& sqrDis < alertRadius * alertRadius 
				&& en.FSM.CurrentStateID != StateID.BE_FED
				&& en.FSM.CurrentStateID != StateID.BE_KILLED
				&& en.FSM.CurrentStateID != StateID.DISAPPEAR
				&& en.FSM.CurrentStateID != StateID.ON_FIRE
				&& en.FSM.CurrentStateID != StateID.THROWUP
				&& en.FSM.CurrentStateID != StateID.IDLE)
			{
				en.FarmerAlert(transform);
			}
		}
	}
}
