/*
 * Holds one upgrade entry: its id, type, name, abbreviation, icon and description text, a
 * multiplier, its level and ability value, coin, LifeEssence and NeedSmile amounts, an unlock
 * level and a server-side id. DatabaseField names each column. ElementAttribute takes every one of
 * its attribute names from those same strings, so the database and XML keys stay identical.
 */
namespace Assets.Services.Parameter
{
	public class FangsAbilitySettingParams
	{
		public FangsAbilitySettingParams ()
		{
		}
		/// <summary>
		/// UpgradeID and ServerUpgradeid are separate integer ids with separate keys.
		/// </summary>
		public int UpgradeID{get;set;}
		public string UpgradeType{get;set;}
		public string UpgradeName{get;set;}
		public string Abbr{get;set;}
		public string Icon{get;set;}
		public string Decription{get;set;}
		public int Multiplier{get;set;}
		public int UpgradeLevel{get;set;}
		/// <summary>
		/// AbilityValue is the only floating-point value, and all other numbers are ints.
		/// </summary>
		public double AbilityValue{get;set;}
		public int UpgradeCoin{get;set;}
		public int LifeEssence{get;set;}
		public int NeedSmile{get;set;}		
		public int UnlockLevel{get;set;}
		/// <summary>
		/// Its key is "server_upgradeid", the only key in snake case and the only one that does not
		/// match its property name.
		/// </summary>
		public int ServerUpgradeid{get;set;}

        /// <summary>
        /// Most strings equal the property names, but the constant names sometimes shorten them.
        /// For example, Field8_Level holds "UpgradeLevel" and Field2_Type holds "UpgradeType".
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_UpgradeID = "UpgradeID";
            public static string Field2_Type = "UpgradeType";
            public static string Field3_Name = "UpgradeName";
            public static string Field4_Abbr = "Abbr";
            public static string Field5_Icon = "Icon";
            public static string Field6_Decription = "Decription";
            public static string Field7_Multiplier = "Multiplier";
            public static string Field8_Level = "UpgradeLevel";
            public static string Field9_AbilityValue = "AbilityValue";
            public static string Field10_UpgradeCoin = "UpgradeCoin";
            public static string Field11_LifeEssence = "LifeEssence";
            public static string Field12_NeedSmile = "NeedSmile";
            public static string Field13_UnlockLevel = "UnlockLevel";
            public static string Field14_server_upgradeid = "server_upgradeid";
        }

        /// <summary>
        /// Each entry reads a DatabaseField static. C# initializes DatabaseField before that first
        /// access, so these fields get the same non-null strings rather than defaults. A change to
        /// a DatabaseField string carries over here.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootElement = "RoleUpgrade";
            public static string ElementName = "UpgradeElement";
            public static string ElementAttr1_UpgradeID = DatabaseField.Field1_UpgradeID;
            public static string ElementAttr2_UpgradeType = DatabaseField.Field2_Type;
            public static string ElementAttr3_UpgradeName = DatabaseField.Field3_Name;
            public static string ElementAttr4_Abbr = DatabaseField.Field4_Abbr;
            public static string ElementAttr5_Icon = DatabaseField.Field5_Icon;
            public static string ElementAttr6_Decription = DatabaseField.Field6_Decription;
            public static string ElementAttr7_Multiplier = DatabaseField.Field7_Multiplier;
            public static string ElementAttr8_UpgradeLevel = DatabaseField.Field8_Level;
            public static string ElementAttr9_AbilityValue = DatabaseField.Field9_AbilityValue;
            public static string ElementAttr10_UpgradeCoin = DatabaseField.Field10_UpgradeCoin;
            public static string ElementAttr11_LifeEssence = DatabaseField.Field11_LifeEssence;
            public static string ElementAttr12_NeedSmile = DatabaseField.Field12_NeedSmile;
            public static string ElementAttr13_UnlockLevel = DatabaseField.Field13_UnlockLevel;
            public static string ElementAttr14_server_upgradeid = DatabaseField.Field14_server_upgradeid;
        }
	}
}
