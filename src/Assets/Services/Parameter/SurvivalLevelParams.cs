/*
 * Holds one survival level row together with the column names used to read it from a spreadsheet
 * and to write or read it as XML. Unlike the other parameter classes here, the XML names are
 * separate literals rather than copies of the spreadsheet names. The two sets therefore do not
 * change together, and the unlock column already differs between them: UnlockLv in the spreadsheet
 * and Unlock in XML.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// One survival (arena) level: its scene, game mode with the mode's settings, and the story
    /// level that unlocks it.
    /// </summary>
    public class SurvivalLevelParams
    {
        public int id;
        public string name;
        public string scene;
        /// <summary>
        /// Read from the UnlockLv column in the spreadsheet and from the Unlock attribute in XML.
        /// </summary>
        public int unlockAfterLv;
        public EGAMEMODE Mode;
        /// <summary>
        /// Settings for the modes, grouped by the mode they name; this class fills all of them for
        /// every level, whatever Mode holds.
        /// </summary>
        public float PoisonDamage;
        public int PoisonReward;
        public int LimitedHp;
        public int LimitedHpReward;
        public float LighteningCD;
        public float LighteningDamage;
        public int LighteningReward;
        public float LighteningPrepareTime;
        public float LighteningLifeTime;

        /// <summary>
        /// Header names of the spreadsheet columns, fourteen in all, in the same order as the
        /// fields.
        /// </summary>
        public static class ExcelField
        {
            public static string Field1_ID = "ID";
            public static string Field2_Name = "Name";
            public static string Field3_Scene = "Scene";
            public static string Field4_UnlockLv = "UnlockLv";
            public static string Field5_Mode = "Mode";
            public static string Field6_PoisonDamage = "PoisonDamage";
            public static string Field7_PoisonReward = "PoisonReward";
            public static string Field8_LimitedHp = "LimitedHp";
            public static string Field9_LimitedHpReward = "LimitedHpReward";
            public static string Field10_LighteningCD = "LighteningCD";
            public static string Field11_LighteningDamage = "LighteningDamage";
            public static string Field12_LighteningReward = "LighteningReward";
            public static string Field13_LighteningPrepareTime = "LighteningPrepareTime";
            public static string Field14_LighteningLifeTime = "LighteningLifeTime";
        }

        /// <summary>
        /// XML names, written as their own literals and not tied to ExcelField; a change to one set
        /// must be repeated in the other.
        /// </summary>
        public static class XMLField
        {
            public static string RootName = "SurvivalLevel";
            public static string NodeName = "LevelElement";
            public static string Attr1_ID = "ID";
            public static string Attr2_Name = "Name";
            public static string Attr3_Scene = "Scene";
            /// <summary>
            /// Not the spreadsheet's UnlockLv: a level written with this attribute is read back
            /// only under this name.
            /// </summary>
            public static string Attr4_Unlock = "Unlock";
            /// <summary>
            /// The mode is kept as the EGAMEMODE number.
            /// </summary>
            public static string Attr5_Mode = "Mode";
            public static string Attr6_PoisonDamage = "PoisonDamage";
            public static string Attr7_PoisonReward = "PoisonReward";
            public static string Attr8_LimitedHp = "LimitedHp";
            public static string Attr9_LimitedHpReward = "LimitedHpReward";
            public static string Attr10_LighteningCD = "LighteningCD";
            public static string Attr11_LighteningDamage = "LighteningDamage";
            public static string Attr12_LighteningReward = "LighteningReward";
            public static string Attr13_LighteningPrepareTime = "LighteningPrepareTime";
            public static string Attr14_LighteningLifeTime = "LighteningLifeTime";
        }
    }
}
