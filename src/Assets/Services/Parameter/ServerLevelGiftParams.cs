/*
 * Holds one level-gift row, which pairs a level with an item and a count, along with its database
 * and XML names. The XML attribute names are copied from DatabaseField.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// A gift the game server gives for a level: item_number of the item item_id.
    /// </summary>
    public class ServerLevelGiftParams
    {
        public int level_id;
        public int item_id;
        public int item_number;

        public static class DatabaseField
        {
            public static string Field1_level_id = "level_id";
            public static string Field2_item_id = "item_id";
            public static string Field3_item_number = "item_number";
        }

        /// <summary>
        /// A ServerLevelGift root with one GiftElement per gift row.
        /// </summary>
        public static class XMLField
        {
            public static string RootName = "ServerLevelGift";
            public static string NodeName = "GiftElement";
            public static string Attr1_level_id = DatabaseField.Field1_level_id;
            public static string Attr2_item_id = DatabaseField.Field2_item_id;
            public static string Attr3_item_number = DatabaseField.Field3_item_number;
        }
    }
}
