/*
 * Serializable record of one reward: amount, description, icon name and item type.
 */
using UnityEngine;

[System.Serializable]
public class RewardInfo
{
	public int Count;
	public string Description;
	public string IconName;
	public ConsumeItemType RewardType;
}
