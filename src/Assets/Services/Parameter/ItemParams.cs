/*
 * Holds one consumable item's values as read from the item table, and keeps beside them the names
 * each value goes by in the table's columns and in its element form. The twelve fields, the twelve
 * column names and the twelve attribute names are in the same order, and the number in each column
 * or attribute name is the position of its field. So Field6_desc and ElementAttr6_Description both
 * belong to description, the sixth field.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// One consumable item: its type (ConsumeItemType), effect, prices and the level that unlocks
    /// it; ServerItemType and ServerValue are the item's id and pack size on the game server.
    /// </summary>
    public class ItemParams
    {
        public int type;
        public int itemNumber;
        public float itemValue;
        public float delayTimer;
        public string name;
        public string description;
        public string icon;
        public int priceCoin;
        public int priceLifeEssence;
        public int unlockAfterLevel;
        public int ServerItemType;
        public int ServerValue;

        /// <summary>
        /// The column headers of the item table, one per field; the header of description is
        /// "desc", not the field's own name.
        /// </summary>
        public static class ExcelField
        {
            public static string Field1_type = "type";
            public static string Field2_itemNumber = "itemNumber";
            public static string Field3_itemValue = "itemValue";
            public static string Field4_delayTimer = "delayTimer";
            public static string Field5_name = "name";
            public static string Field6_desc = "desc";
            public static string Field7_icon = "icon";
            public static string Field8_priceCoin = "priceCoin";
            public static string Field9_priceLifeEssence = "priceLifeEssence";
            public static string Field10_unlockAfterLevel = "unlockAfterLevel";
            public static string Field11_server_item_type = "server_item_type";
            public static string Field12_server_value = "server_value";
        }

        /// <summary>
        /// The root element, the element for one item, and one attribute name per field, in the
        /// same order as the fields.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootElement = "Item";
            public static string ElementName = "ItemElement";
            public static string ElementAttr1_Type = "Type";
            public static string ElementAttr2_Number = "Number";
            public static string ElementAttr3_Value = "Value";
            public static string ElementAttr4_DelayTimer = "DelayTimer";
            public static string ElementAttr5_Name = "Name";
            public static string ElementAttr6_Description = "Description";
            public static string ElementAttr7_Icon = "Icon";
            public static string ElementAttr8_PriceCoin = "PriceCoin";
            public static string ElementAttr9_PriceLifeEssence = "PriceLifeEssence";
            public static string ElementAttr10_UnlockAfterLevel = "UnlockAfterLevel";
            public static string ElementAttr11_ServerItemType = "ServerItemType";
            public static string ElementAttr12_ServerValue = "ServerValue";
        }
    }
}
