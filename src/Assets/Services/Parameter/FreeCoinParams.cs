/*
 * Describes one free-coin reward as five public values plus two nested tables of key strings,
 * DatabaseField and ElementAttribute, that give the name each value is stored under in each of two
 * sources. The classes hold names only, and nothing here reads or writes data.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class FreeCoinParams
    {
        public string FreeCoinType;
        public int Count;
        public string Description;
        public string IconName;
        public string RewardType;

        public static class DatabaseField
        {
            public static string Field1_FreeCoinType = "FreeCoinType";
            public static string Field2_RewardType = "RewardType";
            public static string Field3_IconName = "IconName";
            public static string Field4_Description = "Description";
            /// <summary>
            /// The Count field is keyed "RewardCount" here but "Count" in ElementAttribute, so
            /// renaming it means changing both tables.
            /// </summary>
            public static string Field5_RewardCount = "RewardCount";
        }

        public static class ElementAttribute
        {
            public static string RootElement = "FreeCoins";
            public static string ElementName = "Element";
            public static string ElementAttr1_FreeCoinType = "Type";
            public static string ElementAttr2_RewardType = "Reward";
            public static string ElementAttr3_IconName = "Icon";
            public static string ElementAttr4_Description = "Description";
            public static string ElementAttr5_RewardCount = "Count";
        }
    }
}
