/*
 * Places a marker over every active enemy of one chosen kind, but only while the tutorial's
 * current step is a feeding step. Start finds the matching spawn slots and builds a pool with
 * spawnObj as its first entry. Update shows or hides the whole pool by tutorial step. When shown,
 * it gives markers in order to all matching enemies, whether on screen or not, at canvas points
 * from WorldToScreenPoint. Nothing is clamped or rotated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IndicatorSpawnerTutorial : MonoBehaviour
{
	public GameObject spawnObj;
	public EnemyWaveSpawner.ENEMY_TYPE indicatorEnemyType = EnemyWaveSpawner.ENEMY_TYPE.FARMER;
	public int preSpawnNumber = 1;
		
	/// <summary>
	/// Indices of spawn-info slots whose prefab matches indicatorEnemyType; the same indices select
	/// lists in ActiveEnemyList.
	/// </summary>
	private List<int> hackedList = new List<int>() ;
	
	private List<GameObject> Indicators = new List<GameObject>();
	// Use this for initialization
	void Start () 
	{
		hackedList.Clear();
		
		if(GameService.Spawner.enemySpawnInfo != null)
		{					
			for(int i = 0; i < GameService.Spawner.enemySpawnInfo.Length; ++ i)
			{				
				if(GameService.Spawner.enemySpawnInfo[i].prefabObject != null)
				{					
					BaseEnemy indicaterEnemyScript = GameService.Spawner.enemySpawnInfo[i].prefabObject.GetComponent<BaseEnemy>();
					if(indicaterEnemyScript != null)
					{
						if(indicatorEnemyType == EnemyWaveSpawner.ENEMY_TYPE.FARMER && indicaterEnemyScript is Farmer)
						{
							hackedList.Add(i);
						}
						else if(indicatorEnemyType == EnemyWaveSpawner.ENEMY_TYPE.PRIEST && indicaterEnemyScript is Priest)
						{
							hackedList.Add(i);
						}
						else if(indicatorEnemyType == EnemyWaveSpawner.ENEMY_TYPE.CIVILIAN && indicaterEnemyScript is Civilian)
						{
							hackedList.Add(i);
						}
						else if(indicatorEnemyType == EnemyWaveSpawner.ENEMY_TYPE.HUNTER && indicaterEnemyScript is Hunter)
						{
							hackedList.Add(i);
						}
						else if(indicatorEnemyType == EnemyWaveSpawner.ENEMY_TYPE.BOSS && indicaterEnemyScript is Boss_Base)
						{
							hackedList.Add(i);
						}
						else if(indicatorEnemyType == EnemyWaveSpawner.ENEMY_TYPE.BASE_ENEMY && indicaterEnemyScript is BaseEnemy && !(indicaterEnemyScript is Boss_Base))
						{
							hackedList.Add(i);
						}						
					}
				}
			}
		}
		
		// Markers are built only if at least one matching kind already has an active enemy list.
		bool anyexist = false;
		for(int i = 0; i < hackedList.Count; i++)
		{
			if(hackedList[i] >= GameService.Spawner.ActiveEnemyList.Length)
				continue;
			
			if(GameService.Spawner.ActiveEnemyList[hackedList[i]] != null)
			{
				anyexist = true;
			}
		}

		if(anyexist)
		{
			Indicators.Add(spawnObj);
			
			SpawnObj(preSpawnNumber * hackedList.Count);
		}
		else
		{
			// Only Update is stopped here; the template is not hidden.
			enabled = false;
		}
	}
	
	void SpawnObj(int num)
	{
		for(int i = 0; i < num; ++ i)
		{
			GameObject newSpawn = Instantiate(spawnObj) as GameObject;
			newSpawn.transform.parent = transform;
			newSpawn.transform.localPosition = Vector3.zero;
			newSpawn.transform.localRotation = Quaternion.identity;
			newSpawn.transform.localScale = spawnObj.transform.localScale;
			
			Indicators.Add(newSpawn);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		bool show = false;
		// Markers show only when tutorials are enabled, a tutorial flow exists, and its current
		// step is FeedEnemy or FeedUntilHealth.
		if(GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow)
		{
			if(GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.FeedEnemy 
				|| GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.FeedUntilHealth)
			{
				show = true;
			}
		}
		
		// The whole pool, the template included, is first set to the show flag, so on other steps
		// every marker hides.
		for(int i = 0; i < Indicators.Count; i++)
		{
			Indicators[i].active = show;
		}
		if(!show)
		{
			return;
		}
					
		if(hackedList.Count == 0)
			return;
		
		// Markers are assigned from index 0 each frame, one for each active matching enemy,
		// whether it is in view or not.
		int indicaterCounter = 0;
		for(int i = 0; i < hackedList.Count; i++)
		{
			if(hackedList[i] >= GameService.Spawner.ActiveEnemyList.Length)
				continue;
			
			List<GameObject> enemies = GameService.Spawner.ActiveEnemyList[hackedList[i]];
			
			if(enemies == null) // the enemy has no active one
				continue;
			
			int enemyNum = enemies.Count;
			for(int j = 0; j < enemyNum; ++ j)
			{
				Vector3 position = WorldToScreenPoint( enemies[j].transform.position );
			   // Uses this object's local z, replacing the zero z returned by WorldToScreenPoint.
			   position.z = this.transform.localPosition.z;
				
				// Grows the pool by preSpawnNumber when there are more enemies than markers.
				if(indicaterCounter >= Indicators.Count)
				{						
					SpawnObj(preSpawnNumber);
				}
				Indicators[indicaterCounter].active = true;
				Indicators[indicaterCounter].transform.localPosition = position;						

				++ indicaterCounter;
			}
		}
		
		// Hides markers left over from frames that had more enemies.
		for(; indicaterCounter < Indicators.Count; indicaterCounter ++)
		{
			Indicators[indicaterCounter].active = false;
		}
	}
	
	
	/// <summary>
	/// Maps a world point to canvas units centred on the screen. The viewport point is shifted by
	/// 0.5 and scaled to a canvas 640 tall whose width is 960 or follows the aspect. Viewport
	/// (0.25, 0.75) on 960x640 gives (-240, 160, 0).
	/// </summary>
	public static Vector3 WorldToScreenPoint(Vector3 worldPoint)
	{
		Vector3 position = Camera.main.WorldToViewportPoint(worldPoint);		
		float screenWidth = GameConfiguration.UseCustomAnchorInNgui ? (640f * Screen.width / Screen.height) : 960f;
        float screenHeight = 640f; 
		Vector3 parentPosition = new Vector3((position.x - 0.5f) * screenWidth, (position.y - 0.5f) * screenHeight, 0.0f);
		
		return parentPosition;
	}
}
