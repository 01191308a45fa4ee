/*
 * Maps each winning condition type to its display names through an inspector list, and falls back
 * to a shared placeholder entry when a type is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class WiningConditionDataBase : MonoBehaviour {
	private WiningConditionDataBase.DataBaseInfo defaultInfo = new WiningConditionDataBase.DataBaseInfo();

	public List<WiningConditionDataBase.DataBaseInfo> infoList = new List<WiningConditionDataBase.DataBaseInfo>();

	/// <summary>
	/// Resets every name on the one shared default object on each read, so edits a caller made to a
	/// previously returned default are overwritten; its type is never set.
	/// </summary>
	private WiningConditionDataBase.DataBaseInfo GetDefaultInfo
	{
		get
		{
		defaultInfo.name = "undefined";
		defaultInfo.CouncilRatingName1 = "undefined";
		defaultInfo.InGameTabName1 = "undefined";
		defaultInfo.CouncilRatingName2 = "undefined";
		defaultInfo.InGameTabName2 = "undefined";
		defaultInfo.CouncilRatingName3 = "undefined";
		defaultInfo.InGameTabName3 = "undefined";
		return defaultInfo;
		}
	}

	/// <summary>
	/// Linear scan that returns the first entry with the given type; a miss yields the placeholder
	/// and false.
	/// </summary>
	public bool GetData(WiningConditionType type, out WiningConditionDataBase.DataBaseInfo outInfo)
	{
		for(int i=0;i<infoList.Count;++i)
		{
			if(infoList[i].type == type)
			{
				outInfo = infoList[i];
				return true;
			}
		}

		outInfo = GetDefaultInfo;

		return false;
	}
	
	[System.Serializable]
	public class DataBaseInfo
	{
		public WiningConditionType type;
		public string name = string.Empty;
		public string CouncilRatingName1 = string.Empty;
		public string InGameTabName1 = string.Empty;
		public string CouncilRatingName2 = string.Empty;
		public string InGameTabName2 = string.Empty;
		public string CouncilRatingName3 = string.Empty;
		public string InGameTabName3 = string.Empty;
	}
}
