namespace Assets.Services.Parameter
{
    /// <summary>
    /// One row of a survival reward: arena ArenaID (from 1), reward stage RewardID (from 1) reached
    /// at ScoreCriteria, what it gives, and its item ItemID (from 1; 0 when the row has no item).
    /// The server_ columns are the ids and amounts on the game server.
    /// </summary>
    public class SurvivalRewardParams
    {
        public int ArenaID;
        public int RewardID;
        public int ScoreCriteria;
        public int Vitae;
        public int Gem;
        public int ItemID;
        public int ItemType;
        public int ItemNum;
        public double ItemProbablity;
        public int ServerSurvivalID;
        public int ServerRedGem;
        public int ServerGreenGem;
        public int ServerItemID;

        public static class DatabaseField
        {
            public static string Field1_ArenaID = "ArenaID";
            public static string Field2_RewardID = "RewardID";
            public static string Field3_ScoreCriteria = "ScoreCriteria";
            public static string Field4_Vitae = "Vitae";
            public static string Field5_Gem = "Gem";
            public static string Field6_ItemID = "ItemID";
            public static string Field7_ItemType = "ItemType";
            public static string Field8_ItemNum = "ItemNum";
            public static string Field9_ItemProbablity = "ItemProbablity";
            public static string Field10_server_survival_id = "server_survival_id";
            public static string Field11_server_red_gem = "server_red_gem";
            public static string Field12_server_green_gem = "server_green_gem";
            public static string Field13_server_item_id = "server_item_id";
        }

        /// <summary>
        /// The attribute names are the column names, so a query may name a field by either.
        /// </summary>
        public static class XMLField
        {
            public static string RootName = "SurvivalReward";
            public static string NodeName = "RewardElement";
            public static string Attr1_ArenaID = DatabaseField.Field1_ArenaID;
            public static string Attr2_RewardID = DatabaseField.Field2_RewardID;
            public static string Attr3_ScoreCriteria = DatabaseField.Field3_ScoreCriteria;
            public static string Attr4_Vitae = DatabaseField.Field4_Vitae;
            public static string Attr5_Gem = DatabaseField.Field5_Gem;
            public static string Attr6_ItemID = DatabaseField.Field6_ItemID;
            public static string Attr7_ItemType = DatabaseField.Field7_ItemType;
            public static string Attr8_ItemNum = DatabaseField.Field8_ItemNum;
            public static string Attr9_ItemProbablity = DatabaseField.Field9_ItemProbablity;
            public static string Attr10_server_survival_id = DatabaseField.Field10_server_survival_id;
            public static string Attr11_server_red_gem = DatabaseField.Field11_server_red_gem;
            public static string Attr12_server_green_gem = DatabaseField.Field12_server_green_gem;
            public static string Attr13_server_item_id = DatabaseField.Field13_server_item_id;
        }
    }
}
