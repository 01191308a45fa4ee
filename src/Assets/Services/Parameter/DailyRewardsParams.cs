/*
 * Describes one daily reward entry as public fields, with the database column names and XML
 * element and attribute names that key each field. The derived VIP type adds no data. It only
 * declares its own ElementAttribute class, so the same field layout can be read from a different
 * XML root.
 */
using UnityEngine;
using System.Xml.Serialization;


namespace Assets.Services.Parameter
{
    public class DailyRewardsParams
    {
        public int Count;
        public int Day;
        public string Description;
        public string RewardTypeIconName;
        public int RewardType;
        /// <summary>
        /// The numeric prefixes follow a fixed key order, not the order in which the fields above
        /// are declared. For example, Field2_Type maps to RewardType, the last declared field.
        /// </summary>
        public static class  DatabaseField
        {
            public static string Field1_Day = "Day";
            public static string Field2_Type = "RewardType";
            public static string Field3_Count = "Count";
            public static string Field4_RewardTypeIconName = "RewardTypeIconName";
            public static string Field5_Description = "Description";

        }

        public static class ElementAttribute
        {
            public static string RootParentElement = "DailyRewards";
            public static string RootElement = "DefaultReward";
            public static string ElementName = "Element";
            public static string ElementAttr1_Day = "Day";
            public static string ElementAttr2_Type = "RewardType";
            public static string ElementAttr3_Count = "Count";
            public static string ElementAttr4_RewardTypeIconName = "RewardTypeIconName";
            public static string ElementAttr5_Description = "Description";
        }
    }
    /// <summary>
    /// Inherits every field unchanged. Its nested ElementAttribute hides the base class's nested
    /// class of the same name, so VipDailyRewardsParams.ElementAttribute resolves here. There the
    /// root is "VipReward" under the same "DailyRewards" parent, and every other name is identical.
    /// </summary>
    public class VipDailyRewardsParams : DailyRewardsParams
    {
        public static class ElementAttribute
        {
            public static string RootParentElement = "DailyRewards";
            public static string RootElement = "VipReward";
            public static string ElementName = "Element";
            public static string ElementAttr1_Day = "Day";
            public static string ElementAttr2_Type = "RewardType";
            public static string ElementAttr3_Count = "Count";
            public static string ElementAttr4_RewardTypeIconName = "RewardTypeIconName";
            public static string ElementAttr5_Description = "Description";
        }
    }
}
