/*
 * Describes one mission task: its ID, the level that unlocks it, its category, task type and
 * target value, its reward type and amount, and its display text and icon, with key strings for
 * each field in two sources. DatabaseField keys are lower camel case while ElementAttribute uses
 * shorter capitalised names, so each numbered pair differs, for example "taskValue" against
 * "Value".
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class MissionSystemParams
    {
        public int TaskID { get; set; }
        public int UnlockLevel { get; set; }
        public int Category { get; set; }
        /// <summary>
        /// TaskType is the only string among the classifying fields, while Category and RewardType
        /// are ints.
        /// </summary>
        public string TaskType { get; set; }
        public int TaskValue { get; set; }
        public int RewardType { get; set; }
        public int RewardValue { get; set; }
        public string Description { get; set; }
        public string IconName { get; set; }

        public static class DatabaseField
        {
            public static string Field1_TaskID = "taskID";
            public static string Field2_UnlockLevel = "unlockLevel";
            public static string Field3_TaskCategory = "taskCategory";
            public static string Field4_TaskType = "taskType";
            public static string Field5_TaskValue = "taskValue";
            public static string Field6_RewardType = "rewardType";
            public static string Field7_RewardValue = "rewardValue";
            public static string Field8_Description = "description";
            /// <summary>
            /// The icon field is keyed "icon" here but "IconName" in ElementAttribute.
            /// </summary>
            public static string Field9_IconName = "icon";
        }

        public static class ElementAttribute
        {
            public static string RootElement = "Task";
            public static string ElementName = "TaskElement";
            public static string ElementAttr1_TaskID = "ID";
            public static string ElementAttr2_UnlockLevel = "UnlockLevel";
            public static string ElementAttr3_TaskCategory = "Category";
            public static string ElementAttr4_TaskType = "Type";
            public static string ElementAttr5_TaskValue = "Value";
            public static string ElementAttr6_RewardType = "RewardType";
            public static string ElementAttr7_RewardValue = "RewardValue";
            public static string ElementAttr8_Description = "Description";
            public static string ElementAttr9_IconName = "IconName";
        }
    }
}
