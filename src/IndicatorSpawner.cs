/*
 * Shows an edge-of-screen marker for each enemy of one chosen kind that is outside the main
 * camera's view. Start finds the spawn slots whose prefabs are of that kind and builds a pool of
 * marker objects cloned from spawnObj, with spawnObj as the first entry. Each Update walks the
 * active enemy lists at those slots and hands out markers in order to off-screen enemies. It
 * clamps each marker inside a canvas 640 units tall and lets IndicatorRotation turn and scale it.
 * Markers not handed out are hidden, and the pool only grows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IndicatorSpawner : MonoBehaviour
{
	public GameObject spawnObj;
	/// <summary>
	/// The enemy kind that gets markers; Start matches it against the BaseEnemy component of each
	/// spawn prefab.
	/// </summary>
	public EnemyWaveSpawner.ENEMY_TYPE indicatorEnemyType = EnemyWaveSpawner.ENEMY_TYPE.FARMER;
	public int preSpawnNumber = 1;

    /// <summary>
    /// Margin in canvas units kept between a clamped marker and the canvas edge; only x and y are
    /// used.
    /// </summary>
    private Vector3 spriteDisplayOffset = new Vector3(20, 20, 1);

	/// <summary>
	/// Indices into the spawner's enemySpawnInfo whose prefabs match indicatorEnemyType; the same
	/// indices select lists in ActiveEnemyList.
	/// </summary>
	private List<int> hackedList = new List<int>() ;
	
	/// <summary>
	/// Parallel lists: entry n of IndicatorRotationS is the IndicatorRotation of entry n of
	/// Indicators, possibly null. Start and SpawnObj always add to both together.
	/// </summary>
	private List<GameObject> Indicators = new List<GameObject>();
    private List<IndicatorRotation> IndicatorRotationS = new List<IndicatorRotation>();
	
	/// <summary>
	/// An enemy more than smallScaleViewDistance outside the 0..1 viewport counts as far away, and
	/// this scale is then passed to IndicatorRotation.
	/// </summary>
	public Vector3 smallScaleScale = new Vector3(0.5f, 0.5f, 0.5f);
	public float smallScaleViewDistance = 0.5f;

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
						// Each branch requires a different indicatorEnemyType value, so at most
						// one branch fires and an index is added once; BASE_ENEMY accepts every
						// enemy that is not a boss.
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

		// A null list in ActiveEnemyList means that kind has no active enemies; markers are built
		// only if some matching index has a list.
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
			// The template itself is the first marker, so the pool starts with preSpawnNumber *
			// matches + 1 objects; preSpawnNumber 1 and two matching prefabs give three.
			Indicators.Add(spawnObj);
            IndicatorRotationS.Add(spawnObj.GetComponent<IndicatorRotation>());
			SpawnObj(preSpawnNumber * hackedList.Count);
		}
		else
		{
			// With nothing to track, the template is hidden and this component no longer receives
			// Update.
			spawnObj.SetActive(false);
			enabled = false;
		}

		// All markers start hidden; Update shows only the ones it assigns.
		for(int i = 0; i < Indicators.Count; ++ i)
		{
			Indicators[i].active = false;
		}
	}
	
	/// <summary>
	/// Clones the template under this transform at the local origin with the template's scale. Each
	/// clone and its IndicatorRotation are appended so both lists stay aligned.
	/// </summary>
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
            IndicatorRotationS.Add(newSpawn.GetComponent<IndicatorRotation>());
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(hackedList.Count == 0)
			return;
		
		// Index of the next free marker; markers are reassigned from zero every frame.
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
				// Viewport x and y run 0..1 across the view; values outside that range mean the
				// enemy is off screen.
				Vector3 position = Camera.main.WorldToViewportPoint(enemies[j].transform.position);

                // The canvas is 640 tall, and its width is either 960 or follows the screen
                // aspect; 1920x1080 gives 640*1920/1080, about 1137.8.
                float screenWidth = GameConfiguration.UseCustomAnchorInNgui ? (640f * Screen.width / Screen.height) : 960f;
                float screenHeight = 640f; 

				// Centres the viewport point on the canvas; viewport (1.2, 0.5) on a 960-wide
				// canvas maps to (672, 0).
				Vector3 parentPosition = new Vector3((position.x - 0.5f) * screenWidth, (position.y - 0.5f) * screenHeight, 0.0f);

				Rect spriteRect = new Rect(0, 0, 1, 1);

				// Only enemies whose viewport x or y lies outside 0..1 get a marker.
				if(!spriteRect.Contains(position))
				{
					// When the pool runs out, it grows by preSpawnNumber before the index is used.
					if(indicaterCounter >= Indicators.Count)
					{						
						SpawnObj(preSpawnNumber);						
					}
					Indicators[indicaterCounter].active = true;


					Vector3 spritePosition = parentPosition;
					
                    // With width 960 and margin 20, x is held within -460..460, so (672, 0)
                    // becomes (460, 0); y is held within -300..300.
                    spritePosition.x = Mathf.Clamp(spritePosition.x, -0.5f * screenWidth + spriteDisplayOffset.x, 0.5f * screenWidth - spriteDisplayOffset.x);

                    spritePosition.y = Mathf.Clamp(spritePosition.y, -0.5f * screenHeight + spriteDisplayOffset.y, 0.5f * screenHeight - spriteDisplayOffset.y);

                    spritePosition.z = 0;

					// With smallScaleViewDistance 0.5, an enemy is far if x or y is below -0.5 or
					// above 1.5.
					bool isSmallSize = position.x < -1f * smallScaleViewDistance || position.x > 1f + smallScaleViewDistance || 
                                            position.y < -1f * smallScaleViewDistance || position.y > 1f + smallScaleViewDistance;
                    
                    Indicators[indicaterCounter].transform.localPosition 
                            = spritePosition;

                    // IndicatorRotation receives the unclamped position with the margin and canvas
                    // size; the check skips markers that lack the component.
                    if (IndicatorRotationS[indicaterCounter])
                        IndicatorRotationS[indicaterCounter].SetRotationAndScale(parentPosition, 
                            spriteDisplayOffset, screenWidth, screenHeight, isSmallSize, smallScaleScale);
					
					// In Fog or LimitVisiblity levels, the boss icon on each shown marker is
					// switched off.
					if(WiningConditionManager.IsInLevelEndType(WiningConditionType.Fog) 
						|| WiningConditionManager.IsInLevelEndType(WiningConditionType.LimitVisiblity))
					{
                        if (IndicatorRotationS[indicaterCounter])
                            IndicatorRotationS[indicaterCounter].EnableBossIcon(false);
					}			
					
					++ indicaterCounter;
				}
			}
		}
        
		// Hides every marker that was not handed out this frame.
		for(; indicaterCounter < Indicators.Count; indicaterCounter ++)
		{
			Indicators[indicaterCounter].active = false;
		}
	}
}
