/*
 * Drops item boxes at placeholder points on a timer. The spawner registers with GameService while
 * it exists. Start gathers the placeholders under "CubePlaceHolders", and ResetAttribute supplies
 * the spawn list and the random weights. Update then counts time, and when the counter reaches an
 * entry's delayTime it takes a RandomBox from the GameService pool above a random placeholder
 * other than the previous one, gives it the real item type and restarts the counter. The Trigger
 * methods start the card slot roll found under the main camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropItemSpawner : MonoBehaviour
{
    public GameObject itemBoxPrefab;

    public bool enableDropItem = true;

    /// <summary>
    /// Weighted table for entries flagged isRandom. When it is null or empty, GetRandomType returns
    /// Garlic.
    /// </summary>
    private List<DropItemInfo> randomItemSettings;

    private List<Transform> placeList = new List<Transform>();

    /// <summary>
    /// Null means dropping is stopped: Update returns at once.
    /// </summary>
    private ItemSpawnInfo[] itemsToSpawn;

    private DropItemCard cardRoll;
    

    public AudioClip clipItemAppear;
    public AudioClip clipItemBatAppear;

    private int itemIndexCounter;
    /// <summary>
    /// Excluded from the next pick so two boxes in a row never land on the same placeholder.
    /// </summary>
    private Transform lastPlaceSpawn;
    /// <summary>
    /// A single counter shared by every entry and reset after any spawn, so each delayTime is
    /// measured from the previous spawn. For example, with one entry of delay 4, a box appears
    /// about every 4 s.
    /// </summary>
    private float timeCounter;

    [System.Serializable]
    public class DropItemInfo
    {
        public DropItem.DropItemType itemType;
        public int itemSpawnWeight;
    }

    [System.Serializable]
    public class ItemSpawnInfo
    {
        public DropItem.DropItemType itemType;
        public Transform spawnPoint;
        public int delayTime;
        public bool isRandom;
        public bool needConsumeUnlock;
        [HideInInspector]
        public bool bHasSpawned; //for check use
		
    }   

    /// <summary>
    /// Paired with the unregistration in OnDestroy, so GameService never keeps a destroyed spawner.
    /// </summary>
    private void Awake()
    {
        GameService.RegistDropItemSpawner(this);
    }

    private void OnDestroy()
    {
        GameService.UnregistDropItemSpawner(this);
    }

    // Use this for initialization
    private void Start()
    {
        cardRoll = Camera.mainCamera.transform.FindChild("PickUpCard/Card").GetComponent<DropItemCard>();
        // GetComponentsInChildren also returns the parent's own Transform, which is why the parent
        // is removed on the next line.
        placeList = new List<Transform>(transform.FindChild("CubePlaceHolders").GetComponentsInChildren<Transform>());
        
        placeList.Remove(transform.FindChild("CubePlaceHolders"));
        timeCounter = 0;
    }

    //for try again
    private void ReplayReset()
    {
        // Clears the spawn flags, empties the item pool and zeroes the counter, so a retry starts
        // every delay from scratch.
        if (itemsToSpawn != null)
        {
            foreach (ItemSpawnInfo spawnInfo in itemsToSpawn)
            {
                spawnInfo.bHasSpawned = false;
            }
        }

        GameService.Spawner.ResetItemPool();
        timeCounter = 0;
    }

    /// <param name="itemInfoList">IF null of it's size is 0 , we stop dropitem</param>
    private void ResetItemsToSpawn(ItemSpawnInfo[] itemInfoList)
    {
        // A missing itemBoxPrefab also stops dropping, even when a valid list is supplied.
        if (itemInfoList == null || itemInfoList.Length == 0 || itemBoxPrefab == null)
        {
            itemsToSpawn = null;
            timeCounter = 0;
            return;
        }

        // The counter is not reset on this path, so time already counted carries over into the new
        // list.
        itemsToSpawn = itemInfoList;
        GameService.Spawner.ResetItemPool();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!enableDropItem || itemsToSpawn == null)
        {
            return;
        }

        timeCounter += Time.deltaTime;

        for (int i = 0; i < itemsToSpawn.Length; i++)
        {
            // Entries flagged needConsumeUnlock are skipped until the player owns a SpeedItem
            // consume item.
            if (itemsToSpawn[i].needConsumeUnlock && !SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.HasConsumeItem(ConsumeItemType.SpeedItem))
            {
                continue;
            }

            if (timeCounter >= itemsToSpawn[i].delayTime)
            {
                GameObject itemInstance = null;
                // Copied so that dropping lastPlaceSpawn does not shrink placeList itself.
                List<Transform> place = new List<Transform>(placeList);
                // dont spawn on same place consecutive
                if (lastPlaceSpawn != null)
                {
                    place.Remove(lastPlaceSpawn);
                }

                // With only one placeholder, the list is empty after its first use, so every later
                // spawn is skipped here.
                if (place.Count <= 0)
                {
                    continue;
                }

                // Random place
                int randPlace = UnityEngine.Random.Range(0, place.Count);
                Transform itemPlace = place[randPlace];

                if (itemPlace == null)
                {
                    continue;
                }

                // Turns the placeholder toward Fang. Its yaw is passed to ResetState below, so the
                // box faces the player.
                itemPlace.LookAt(GameService.FangTransform);

                DropItem.DropItemType itemType = itemsToSpawn[i].itemType;
                if (itemsToSpawn[i].isRandom)
                {
                    itemType = this.GetRandomType();
                }

                // The counter is not reset here, so this entry is tried again on the next frame.
                if (itemType == DropItem.DropItemType.None)
                {
                    continue;
                }

                Vector3 spawnPos = itemPlace.position;
                // The box starts 100 units above the placeholder. The placeholder is then handed
                // to SetLandCube as its landing point.
                spawnPos.y += 100;

                // The pool always supplies the RandomBox object. The real type is written into its
                // DropItem afterwards.
                itemInstance = GameService.Spawner.GetItem(DropItem.DropItemType.RandomBox, spawnPos);

                if (itemInstance != null)
                {
                    DropItem item = itemInstance.GetComponent<DropItem>();
                    item.itemType = itemType;
                    item.ResetState(itemPlace.rotation.eulerAngles.y);
                    item.SetLandCube(itemPlace);
                }

                lastPlaceSpawn = itemPlace;

                timeCounter = 0;
            }
        }
    }

    /// <summary>
    /// Deactivates the whole hierarchy before returning it to the pool, so a released item is not
    /// left visible.
    /// </summary>
    private void DespawnCallback(GameObject obj)
    {
        obj.SetActiveRecursively(false);
        GameService.Spawner.ReleaseItem(obj);
    }

    // Roll
    public void TriggerItemSlotRoll(DropItem.DropItemType itemType)
    {   
        // Both Trigger methods show the slot object and start the roll. The bool only chooses
        // whether the roll animation runs.
        cardRoll.slotRollObj.SetActiveRecursively(true);
        cardRoll.StartSlotRoll(itemType, true);
    }

    //No roll
    public void TriggerItemSlotNoRoll(DropItem.DropItemType itemType)
    {
        cardRoll.slotRollObj.SetActiveRecursively(true);
        cardRoll.StartSlotRoll(itemType, false);
    }

    /// <summary>
    /// Weighted pick. Weights Garlic 2 and SleepPotion 3 give a sum of 5 and a draw of 1 to 5 from
    /// Next(1, 6). A draw of 1 or 2 returns Garlic, and 3 to 5 returns SleepPotion.
    /// </summary>
    public DropItem.DropItemType GetRandomType()
    {
        if (randomItemSettings == null || randomItemSettings.Count == 0)
        {
            return DropItem.DropItemType.Garlic;
        }

        System.Random rd = new System.Random((int)DateTime.Now.Ticks);

        int weightValSum = 0;
        for (int i = 0; i < randomItemSettings.Count; i++)
        {
            // Negative weights are written back as 0 in the shared settings list, so they also
            // count as 0 on later calls.
            if (randomItemSettings[i].itemSpawnWeight < 0)
                randomItemSettings[i].itemSpawnWeight = 0;
            else
                weightValSum += randomItemSettings[i].itemSpawnWeight;
        }

        int weightRandomVal = rd.Next(1, weightValSum + 1);
        int tempWeightSum = 0;
        for (int i = 0; i < randomItemSettings.Count; i++)
        {
            tempWeightSum += randomItemSettings[i].itemSpawnWeight;
            if (weightRandomVal <= tempWeightSum)
            {
                return randomItemSettings[i].itemType;
            }
        }

        // Reached only when no running sum covers the draw.
        return DropItem.DropItemType.Garlic;
    }

    public void ResetAttribute(bool enableDrop, ItemSpawnInfo[] itemInfoList, List<DropItemInfo> randomSetting)
    {
        enableDropItem = enableDrop;
        ResetItemsToSpawn(itemInfoList);
        randomItemSettings = randomSetting;
    }
}
