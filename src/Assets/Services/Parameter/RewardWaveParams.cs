/*
 * Holds one reward wave entry keyed by a string night ID: the chest coin and essence counts as
 * ints and the chest lifetime as a float, with key strings for each field.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class RewardWaveParams
    {
        public string NightID;
        public int ChestCoinNumber;
        public int ChestLiftEssenceNumber;
        public float ChestLifeTime;

        public static class DatabaseField
        {
            public static string Field1_NightID = "NightID";
            public static string Field2_ChestCoinNumber = "ChestCoinNumber";
            public static string Field3_ChestLiftEssenceNumber = "ChestLiftEssenceNumber";
            public static string Field4_ChestLifeTime = "ChestLifeTime";
        }

        /// <summary>
        /// These attribute keys match the DatabaseField keys one for one, and only RootElement and
        /// ElementName are added.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootElement = "RewardWave";
            public static string ElementName = "RewardElement";
            public static string ElementAttr1_NightID = "NightID";
            public static string ElementAttr2_ChestCoinNumber = "ChestCoinNumber";
            public static string ElementAttr3_ChestLiftEssenceNumber = "ChestLiftEssenceNumber";
            public static string ElementAttr4_ChestLifeTime = "ChestLifeTime";
        }
    }
}
