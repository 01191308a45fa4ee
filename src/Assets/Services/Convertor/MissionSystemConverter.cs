/*
 * Copies mission task definitions between TaskInfo objects and flat MissionSystemParams rows, one
 * row per task in list order. Task type travels as its enum name, while category and reward type
 * travel as their integer values. The nested reward is flattened into four columns and rebuilt on
 * the way back. ToParam appends to the caller's list, but ToComponent clears its target first, so
 * only the reverse direction replaces existing contents.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Services.Parameter;
using System.Linq;

namespace Assets.Services.Convertor{
	public static class MissionSystemConverter {
	
		public static void ToParam (ref List<TaskInfo> tasks, ref List<MissionSystemParams> paramList) {

			// Appends without clearing, so calling this twice on the same paramList leaves each
			// task in it twice.
			paramList.AddRange(tasks.Select(taskInfo => new MissionSystemParams(){ 
				                       TaskID = taskInfo.TaskID, 
				                       TaskType = taskInfo.TaskType.ToString (), 
				                       UnlockLevel = taskInfo.MinimumLevelForUnLockTask,
				                       TaskValue = taskInfo.ThresholdValueForFinish,
				                       Category = (int)taskInfo.TaskCategory,
				                       RewardType = (int)taskInfo.Reward.RewardType,
				                       RewardValue = taskInfo.Reward.Count,
				                       Description = taskInfo.Reward.Description,
				                       IconName = taskInfo.Reward.IconName
			                       }));
		}

		public static void ToComponent (ref List<MissionSystemParams> paramList, ref List<TaskInfo> tasks)
		{
			// Cleared first so the result holds exactly the rows of paramList, in the same order.
			tasks.Clear();
		
			tasks.AddRange(paramList.Select(taskSystemParamse => new TaskInfo() { 
				                       TaskID = taskSystemParamse.TaskID, 
				                       TaskType = (ETASKTYPE)System.Enum.Parse(typeof(ETASKTYPE), taskSystemParamse.TaskType),
				                       MinimumLevelForUnLockTask = taskSystemParamse.UnlockLevel,
				                       ThresholdValueForFinish = taskSystemParamse.TaskValue,
				                       TaskCategory = (TaskInfo.Categories)taskSystemParamse.Category,
				                       Reward = new RewardInfo(){
					                       RewardType  = (ConsumeItemType)taskSystemParamse.RewardType,
					                       Count = taskSystemParamse.RewardValue,
					                       Description = taskSystemParamse.Description,
					                       IconName = taskSystemParamse.IconName
				                       }
			                       }));
		}
	}
}
