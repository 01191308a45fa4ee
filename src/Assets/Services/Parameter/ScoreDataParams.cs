/*
 * Holds eighteen score settings of mixed float, int and double types, with key strings for each in
 * two sources. The DatabaseField and ElementAttribute keys are identical strings pair by pair, so
 * the same name identifies a value in either source. Three counters come paired with a separate
 * double value: lowestHP with lowestHPValue, killInLight with killInLightValue, and HPOfVIP with
 * HPOfVIPValue.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class ScoreDataParams
    {
        public float tripleKill { get; set; }
        public float awesomeKill { get; set; }
        public float feedCombo { get; set; }
        public float feed { get; set; }
        /// <summary>
        /// stealth, hitTimes, lowestHP, hitByFire, killInLight and HPOfVIP are ints. The rest are
        /// floats, apart from the three doubles.
        /// </summary>
        public int stealth { get; set; }
        public int hitTimes { get; set; }
        public int lowestHP { get; set; }
        /// <summary>
        /// This is a double, unlike its int partner lowestHP above, and the same split holds for
        /// killInLightValue and HPOfVIPValue.
        /// </summary>
        public double lowestHPValue { get; set; }
        public int hitByFire { get; set; }
        public int killInLight { get; set; }
        public double killInLightValue { get; set; }
        public int HPOfVIP { get; set; }
        public double HPOfVIPValue { get; set; }
        /// <summary>
        /// The key for this property is "HPBonus", which differs in casing from the property name.
        /// </summary>
        public float HpBonus { get; set; }
        public float megakill { get; set; }
        /// <summary>
        /// baseComboScore is keyed as "combo" and ComboScoreIncrease as "comboIncrease", so neither
        /// property name matches its key.
        /// </summary>
        public float baseComboScore { get; set; }
        public float ComboScoreIncrease { get; set; }
        public float friendlies { get; set; }

        /// <summary>
        /// The numbers in these key names follow the declaration order of the properties, from 1
        /// for tripleKill to 18 for friendlies.
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_tripleKill = "tripleKill";
            public static string Field2_awesomeKill = "awesomeKill";
            public static string Field3_feedCombo = "feedCombo";
            public static string Field4_feed = "feed";
            public static string Field5_stealth = "stealth";
            public static string Field6_hitTimes = "hitTimes";
            public static string Field7_lowestHP = "lowestHP";
            public static string Field8_lowestHPValue = "lowestHPValue";
            public static string Field9_hitByFire = "hitByFire";
            public static string Field10_killInLight = "killInLight";
            public static string Field11_killInLightValue = "killInLightValue";
            public static string Field12_HPOfVIP = "HPOfVIP";
            public static string Field13_HPOfVIPValue = "HPOfVIPValue";
            public static string Field14_HPBonus = "HPBonus";
            public static string Field15_Megakill = "megakill";
            public static string Field16_Combo = "combo";
            public static string Field17_ComboIncrease = "comboIncrease";
            public static string Field18_Friendlies = "friendlies";
        }

        public static class ElementAttribute
        {
            public static string RootElement = "ScoreData";
            public static string ElementName = "HuntScore";
            public static string Attr1_tripleKill = "tripleKill";
            public static string Attr2_awesomeKill = "awesomeKill";
            public static string Attr3_feedCombo = "feedCombo";
            public static string Attr4_feed = "feed";
            public static string Attr5_stealth = "stealth";
            public static string Attr6_hitTimes = "hitTimes";
            public static string Attr7_lowestHP = "lowestHP";
            public static string Attr8_lowestHPValue = "lowestHPValue";
            public static string Attr9_hitByFire = "hitByFire";
            public static string Attr10_killInLight = "killInLight";
            public static string Attr11_killInLightValue = "killInLightValue";
            public static string Attr12_HPOfVIP = "HPOfVIP";
            public static string Attr13_HPOfVIPValue = "HPOfVIPValue";
            public static string Attr14_HPBonus = "HPBonus";
            public static string Attr15_MegaKill = "megakill";
            public static string Attr16_Combo = "combo";
            public static string Attr17_ComboIncrease = "comboIncrease";
            public static string Attr18_Friendlies = "friendlies";
        }
    }
}
