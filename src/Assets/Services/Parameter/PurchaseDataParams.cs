/*
 * Describes one shop pack row together with the names its columns carry in the database and in
 * XML. Every XML attribute name is copied from the matching DatabaseField name, so renaming a
 * DatabaseField entry also renames the XML attribute, and both stores always spell a column alike.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// One shop pack: TAType names a PurchaseInfo.TransactionType (Purchase or Exchange), Cost is
    /// its price and the Reward columns what it gives (in general and in the Apple stores).
    /// </summary>
    public class PurchaseDataParams
    {
        public string TAType;
        public double Cost;
        public double Reward;
        public double RewardAppleCn;
        public double RewardAppleAu;
        public double RewardAppleEnterprise;

        /// <summary>
        /// Database column names, one for each field of the class.
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_TAType = "TAType";
            public static string Field2_Cost = "Cost";
            public static string Field3_Reward = "Reward";
            public static string Field4_RewardAppleCn = "RewardAppleCn";
            public static string Field5_RewardAppleAu = "RewardAppleAu";
            public static string Field6_RewardAppleEnterprise = "RewardAppleEnterprise";
        }

        /// <summary>
        /// XML layout: a PurchaseData root holding one PurchaseElement per pack, with one attribute
        /// per column.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootElement = "PurchaseData";
            public static string ElementName = "PurchaseElement";
            public static string ElementAttr1_TAType = DatabaseField.Field1_TAType;
            public static string ElementAttr2_Cost = DatabaseField.Field2_Cost;
            public static string ElementAttr3_Reward = DatabaseField.Field3_Reward;
            public static string ElementAttr4_RewardAppleCn = DatabaseField.Field4_RewardAppleCn;
            public static string ElementAttr5_RewardAppleAu = DatabaseField.Field5_RewardAppleAu;
            public static string ElementAttr6_RewardAppleEnterprise = DatabaseField.Field6_RewardAppleEnterprise;
        }
    }
}
