/*
 * Places a marker over each non-boss enemy during the combo-system tutorial's feeding steps. Start
 * gathers spawn slots whose prefab has a non-boss BaseEnemy and builds a pool from spawnObj. It
 * then deactivates the whole object if no ComboSystemTutorial exists. Update shows the pool only
 * while that tutorial runs with the ComboSystem_FeedFirst or ComboSystem_FeedAny filter active.
 * Under FeedFirst, enemies that ComboSystemTutorial rejects are skipped, and positions come
 * unclamped from WorldToScreenPoint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IndicatorSpawner_ComboTutorial : MonoBehaviour
{
	public GameObject spawnObj;
	/// <summary>
	/// This field is private, so the inspector cannot change it, and Start only ever takes the
	/// BASE_ENEMY branch, which accepts every enemy that is not a boss.
	/// </summary>
	private EnemyWaveSpawner.ENEMY_TYPE indicatorEnemyType = EnemyWaveSpawner.ENEMY_TYPE.BASE_ENEMY; // change it to base enemy, for tutorial purpose
	public int preSpawnNumber = 1;
			
	/// <summary>
	/// Indices into the spawner's enemySpawnInfo, and so into ActiveEnemyList, for prefabs that
	/// match.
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
		
		// A null list in ActiveEnemyList means no active enemies of that kind; markers are built
		// only if some matching kind has a list.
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
			// The template becomes the first marker, so the pool holds preSpawnNumber * matches +
			// 1 objects.
			Indicators.Add(spawnObj);
			
			SpawnObj(preSpawnNumber * hackedList.Count);
		}
		else
		{
			enabled = false;
		}
		
		// This check runs after the pool is built, so the clones exist even when the object is
		// then deactivated.
		if(ComboSystemTutorial.Instance == null)
		{
			this.gameObject.SetActive(false);			
			return;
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
		// Shown only while the combo tutorial instance exists, reports IsInTutorial, and one of
		// the two feeding filters is active.
		if(ComboSystemTutorial.Instance && ComboSystemTutorial.Instance.IsInTutorial)
		{
			if(GameConfiguration.CheckIsInInputFilter( FE_MainMap.InputFilterType.ComboSystem_FeedFirst )
				|| GameConfiguration.CheckIsInInputFilter( FE_MainMap.InputFilterType.ComboSystem_FeedAny ))
			{
				show = true;
			}
		}
		
		// Read separately because FeedFirst also narrows which enemies get markers in the loop
		// below.
		bool feedFirst= GameConfiguration.CheckIsInInputFilter( FE_MainMap.InputFilterType.ComboSystem_FeedFirst);
		
		// Every marker is set to the show flag up front, so all of them hide when not shown.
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
				// A skipped enemy does not advance the counter, so it takes no marker.
				if( feedFirst && !ComboSystemTutorial.Instance.CheckCanFeedTargerInUseItemTutorial( enemies[j].transform ) )
				{
					// only spawn indicater for target in current combo
					continue;
				}
				Vector3 position = WorldToScreenPoint( enemies[j].transform.position );
			    // Uses this object's local z in place of the zero z of the canvas point.
			    position.z = this.transform.localPosition.z;
				
				// Grows the pool on demand by preSpawnNumber.
				if(indicaterCounter >= Indicators.Count)
				{						
					SpawnObj(preSpawnNumber);
				}
				Indicators[indicaterCounter].active = true;
				Indicators[indicaterCounter].transform.localPosition = position;						

				++ indicaterCounter;
			}
		}
		
		// Hides markers not assigned this frame, including any freed by skipped enemies.
		for(; indicaterCounter < Indicators.Count; indicaterCounter ++)
		{
			Indicators[indicaterCounter].active = false;
		}
	}
		
	
	/// <summary>
	/// The viewport point minus 0.5, scaled by the canvas width (960 or 640 times the aspect) and
	/// the height 640.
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
