/*
 * Holds one coin layout. CoinSpawner parses data into patternMap, width, height, CoinCount and
 * valid base cells, then clears data.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinPattern
{
	public string name = string.Empty;
	public string data = string.Empty;
	public byte[,] patternMap;
	[HideInInspector]
	public int width;
	[HideInInspector]
	public int height;
	public int[,] canSpawnBasePositionList;
	public int canSpawnPositionCount;
	public int CoinCount;
	static int baseX = 0;
	static int baseY;
}
