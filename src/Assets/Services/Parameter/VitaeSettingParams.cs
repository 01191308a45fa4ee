/*
 * Holds one night of the story-mode table along with the names used to store it. Each of the 39
 * columns has a DatabaseField name, and ElementAttribute copies every one as the XML attribute
 * under a VitaeSetting root with NightElement nodes, so the database and the XML always agree. The
 * class only carries values and checks nothing between them. Any order among the smile scores, any
 * per-area unlock terms or any mode settings hold only as far as the data keeps them.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// One night of story mode, in play order: its area (rows of one area are the nights of one
    /// level, in order), scene and game mode, the smile (rating) scores and rewards, the winning
    /// condition (WingType names a WiningConditionType) and the area's unlock terms, taken from
    /// the area's first row.
    /// </summary>
    public class VitaeSettingParams
    {
        public int NightID;
        /// <summary>
        /// Text key that groups nights: rows sharing an Area are the nights of one level.
        /// </summary>
        public string Area;
        public string Scene;
        public int KillNumber;
        /// <summary>
        /// The mode settings below repeat the set in SurvivalLevelParams, except that a night has
        /// no LighteningLifeTime.
        /// </summary>
        public EGAMEMODE Mode;
        /// <summary>
        /// Counts the night is measured against, next to KillNumber; this class gives no rule
        /// linking them.
        /// </summary>
        public int AwesomeKill;
        public int HitTimes;
        /// <summary>
        /// Rewards for one, two and three; ThreeYesEssence is a separate reward paid in essence for
        /// the third.
        /// </summary>
        public int OneYesVitae;
        public int TwoYesVitae;
        public int ThreeYesVitae;
        public int ThreeYesEssence;
        /// <summary>
        /// Filled for every night whatever its Mode, so a night that does not use a mode still
        /// carries that mode's values.
        /// </summary>
        public float PoisonDamage;
        public int PoisonReward;
        public int LimitedHp;
        public int LimitedHpReward;
        public float LighteningCD;
        public float LighteningDamage;
        public int LighteningReward;
        public float LighteningPrepareTime;
        /// <summary>
        /// Unlock terms of the area. Together with Price, SmileUnlock and PayEssenceToUnlock, only
        /// the area's first row supplies them, so values on that area's later rows are not the
        /// area's terms.
        /// </summary>
        public int Friendsneed;
        public int TimetoWait;
        public int Price;
        /// <summary>
        /// Text, not the enum itself: a WiningConditionType name that has to be parsed. The Wing
        /// columns after it are untyped slots for that condition, and this class gives them no
        /// meaning of their own.
        /// </summary>
        public string WingType;
        public int WingTimeLimit;
        public float WingFloat1;
        public float WingFloat2;
        public float WingFloat3;
        public float WingFloat4;
        public string WingString1;
        /// <summary>
        /// Three smile scores, one for each smile rating; nothing here keeps them ascending.
        /// </summary>
        public int firstSmileScore;
        public int secondSmileScore;
        public int thirdSmileScore;
        public int ScoreForBonus;
        public int RegularRewardVitae;
        public int SmileUnlock;
        public int PayEssenceToUnlock;
        /// <summary>
        /// Per-night maxima for collected red gems, score and bonus-stage red gems, stored like
        /// every other column.
        /// </summary>
        public int server_max_collect_red_gem;
        public int server_max_score;
        public int server_max_red_gem_in_bonus_stage;

        /// <summary>
        /// Database column names, numbered in field order from 1 to 39.
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_NightID = "NightID";
            public static string Field2_Area = "Area";
            public static string Field3_Scene = "Scene";
            public static string Field4_KillNumber = "KillNumber";
            public static string Field5_Mode = "Mode";
            public static string Field6_AwesomeKill = "AwesomeKill";
            public static string Field7_HitTimes = "HitTimes";
            public static string Field8_OneYesVitae = "OneYesVitae";
            public static string Field9_TwoYesVitae = "TwoYesVitae";
            public static string Field10_ThreeYesVitae = "ThreeYesVitae";
            public static string Field11_ThreeYesEssence = "ThreeYesEssence";
            public static string Field12_PoisonDamage = "PoisonDamage";
            public static string Field13_PoisonReward = "PoisonReward";
            public static string Field14_LimitedHp = "LimitedHp";
            public static string Field15_LimitedHpReward = "LimitedHpReward";
            public static string Field16_LighteningCD = "LighteningCD";
            public static string Field17_LighteningDamage = "LighteningDamage";
            public static string Field18_LighteningReward = "LighteningReward";
            public static string Field19_LighteningPrepareTime = "LighteningPrepareTime";
            public static string Field20_Friendsneed = "Friendsneed";
            public static string Field21_TimetoWait = "TimetoWait";
            public static string Field22_Price = "Price";
            public static string Field23_WingType = "WingType";
            public static string Field24_WingTimeLimit = "WingTimeLimit";
            public static string Field25_WingFloat1 = "WingFloat1";
            public static string Field26_WingFloat2 = "WingFloat2";
            public static string Field27_WingFloat3 = "WingFloat3";
            public static string Field28_WingFloat4 = "WingFloat4";
            public static string Field29_WingString1 = "WingString1";
            public static string Field30_firstSmileScore = "firstSmileScore";
            public static string Field31_secondSmileScore = "secondSmileScore";
            public static string Field32_thirdSmileScore = "thirdSmileScore";
            public static string Field33_ScoreForBonus = "ScoreForBonus";
            public static string Field34_RegularRewardVitae = "RegularRewardVitae";
            public static string Field35_SmileUnlock = "SmileUnlock";
            public static string Field36_PayEssenceToUnlock = "PayEssenceToUnlock";
            public static string Field37_server_max_collect_red_gem = "server_max_collect_red_gem";
            public static string Field38_server_max_score = "server_max_score";
            public static string Field39_server_max_red_gem_in_bonus_stage = "server_max_red_gem_in_bonus_stage";
        }

        /// <summary>
        /// XML names: RootName and NodeName frame the nodes, and every attribute name is the
        /// database name, so changing a DatabaseField entry changes the XML as well.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootName = "VitaeSetting";
            public static string NodeName = "NightElement";
            public static string Attr1_NightID = DatabaseField.Field1_NightID;
            public static string Attr2_Area = DatabaseField.Field2_Area;
            public static string Attr3_Scene = DatabaseField.Field3_Scene;
            public static string Attr4_KillNumber = DatabaseField.Field4_KillNumber;
            public static string Attr5_Mode = DatabaseField.Field5_Mode;
            public static string Attr6_AwesomeKill = DatabaseField.Field6_AwesomeKill;
            public static string Attr7_HitTimes = DatabaseField.Field7_HitTimes;
            public static string Attr8_OneYesVitae = DatabaseField.Field8_OneYesVitae;
            public static string Attr9_TwoYesVitae = DatabaseField.Field9_TwoYesVitae;
            public static string Attr10_ThreeYesVitae = DatabaseField.Field10_ThreeYesVitae;
            public static string Attr11_ThreeYesEssence = DatabaseField.Field11_ThreeYesEssence;
            public static string Attr12_PoisonDamage = DatabaseField.Field12_PoisonDamage;
            public static string Attr13_PoisonReward = DatabaseField.Field13_PoisonReward;
            public static string Attr14_LimitedHp = DatabaseField.Field14_LimitedHp;
            public static string Attr15_LimitedHpReward = DatabaseField.Field15_LimitedHpReward;
            public static string Attr16_LighteningCD = DatabaseField.Field16_LighteningCD;
            public static string Attr17_LighteningDamage = DatabaseField.Field17_LighteningDamage;
            public static string Attr18_LighteningReward = DatabaseField.Field18_LighteningReward;
            public static string Attr19_LighteningPrepareTime = DatabaseField.Field19_LighteningPrepareTime;
            public static string Attr20_Friendsneed = DatabaseField.Field20_Friendsneed;
            public static string Attr21_TimetoWait = DatabaseField.Field21_TimetoWait;
            public static string Attr22_Price = DatabaseField.Field22_Price;
            public static string Attr23_WingType = DatabaseField.Field23_WingType;
            public static string Attr24_WingTimeLimit = DatabaseField.Field24_WingTimeLimit;
            public static string Attr25_WingFloat1 = DatabaseField.Field25_WingFloat1;
            public static string Attr26_WingFloat2 = DatabaseField.Field26_WingFloat2;
            public static string Attr27_WingFloat3 = DatabaseField.Field27_WingFloat3;
            public static string Attr28_WingFloat4 = DatabaseField.Field28_WingFloat4;
            public static string Attr29_WingString1 = DatabaseField.Field29_WingString1;
            public static string Attr30_firstSmileScore = DatabaseField.Field30_firstSmileScore;
            public static string Attr31_secondSmileScore = DatabaseField.Field31_secondSmileScore;
            public static string Attr32_thirdSmileScore = DatabaseField.Field32_thirdSmileScore;
            public static string Attr33_ScoreForBonus = DatabaseField.Field33_ScoreForBonus;
            public static string Attr34_RegularRewardVitae = DatabaseField.Field34_RegularRewardVitae;
            public static string Attr35_SmileUnlock = DatabaseField.Field35_SmileUnlock;
            public static string Attr36_PayEssenceToUnlock = DatabaseField.Field36_PayEssenceToUnlock;
            public static string Attr37_server_max_collect_red_gem = DatabaseField.Field37_server_max_collect_red_gem;
            public static string Attr38_server_max_score = DatabaseField.Field38_server_max_score;
            public static string Attr39_server_max_red_gem_in_bonus_stage = DatabaseField.Field39_server_max_red_gem_in_bonus_stage;
        }
    }
}
