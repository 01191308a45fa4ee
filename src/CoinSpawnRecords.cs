/*
 * Plain records used by the coin spawner: the per-wave rule, a placed group with its timeline,
 * per-coin spawn attributes, queued spawn and despawn entries, and the coin multiplier tiers.
 * SpawnedCoinGroup.init fixes a group's padded footprint and its spawn, flash and disappear times.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region CoinSpawner

[Serializable]
public class CoinSpawnRule
{
    /// <summary>
    /// Total coins to place across the wave's groups; groupNumber caps how many groups are placed.
    /// </summary>
    public int coinNumber;
    public int groupNumber;
    /// <summary>
    /// Seconds a group stays after its spawn time before it starts despawning.
    /// </summary>
    public float coinTime;
    /// <summary>
    /// Largest number of groups in a wave whose value-2 cells become garlic.
    /// </summary>
    public int garlicGroupNumber;
}

#endregion

#region SpawnedCoinGroup

public class SpawnedCoinGroup
{
	public CoinPattern	pattern;
	public int X;
	public int Y;
	public bool hasSpawned;
	public bool hasBeginAnimation ;
	public bool hasFlash ;
	public Rect	collisionArea;

	public float timeOfSpawn;
	public float timeOfDisappear;
	public float timeOfAnimation;
	public float timeOfDelete;
	public float timeOfFlash;

	public bool haveMoveIntoDespawnList ;

	public List<GameObject> coins;

    public List<GameObject> garlics;

	public void init(CoinPattern pattern, int x, int y, bool hasSpawned, int colliInterval, float tos, float tod)
	{
		this.pattern = pattern;
		this.X = x;
		this.Y = y;
		this.hasSpawned = hasSpawned;
		// The footprint is the pattern grown by colliInterval on every side. A 3x2 pattern at
		// (10,5) with interval 1 gives Rect(9,4,5,4).
		this.collisionArea = new Rect(x - colliInterval, 
		                              y - colliInterval, 
		                              pattern.width + colliInterval * 2, 
		                              pattern.height + colliInterval * 2);
		this.timeOfSpawn = tos;
		this.timeOfDisappear = tod;
		// timeOfDelete starts equal to the disappear time. DespawnGroupCoinsInSequence later moves
		// it to the end of the staggered despawn.
		this.timeOfDelete = this.timeOfDisappear;
		// Coins start blinking two seconds before their group disappears.
		this.timeOfFlash = timeOfDisappear - 2.0f;
		this.hasBeginAnimation = false;
		this.haveMoveIntoDespawnList = false;
		this.hasFlash = false;
		this.coins = new List<GameObject>();
        this.garlics = new List<GameObject>();
	}
}
#endregion

#region Temprary Coin Storage

public class CoinInitAttribute
{
    public float delay;
    public int x;
    public int y;

    public void CopyFrom(CoinInitAttribute other)
    {
        delay = other.delay;
        x = other.x;
        y = other.y;
    }
}

/// <summary>
/// since we need to appear our coins in sequence of time,
/// we need to store some information before we create it.
/// </summary>
public class SoonSpawnCoin
{
    public int x;
    public int y;
	public float timeOfSpawn;
	public float delay;

	public SpawnedCoinGroup scg;

	public CoinType coinType;
}

public class SoonDespawnCoin
{
    public GameObject obj;
	public float timeOfDespawn;
	public CoinType coinType;
}
#endregion

#region CoinMultiInfo

[System.Serializable]
public class CoinMultiInfo
{
	public int coinMulti;              
	public int killCount;
}
#endregion
