/*
 * Stores one enemy's combat, movement, health, score and detection values as public fields. It
 * also holds the column names and XML element and attribute names used to look up each value. The
 * key strings repeat the field names exactly, including case and spelling. Renaming a field
 * therefore needs a matching edit in both name tables.
 */
using UnityEngine;
using System.Xml.Serialization;


namespace Assets.Services.Parameter
{
    public class EnemyPropertyParams
    {
        public string EnemyID;
        public string EnemyName;
        /// <summary>
        /// Attack, ChargeSpeed, WalkSpeed and EnemyHP each have an ADD field of the same type
        /// stored beside them.
        /// </summary>
        public double Attack;
        public double ADDAttack;
        public double AttackRange;
        public double ChargeSpeed;
        public double ADDCharge;
        public double WalkSpeed;
        public double ADDWalk;
        /// <summary>
        /// Health and its ADD value are integers, while the other combat and movement values are
        /// doubles.
        /// </summary>
        public int EnemyHP;
        public int ADDHP;
        /// <summary>
        /// This field is lowercase, and both name tables spell its key as lowercase "score" too.
        /// </summary>
        public int score;
        /// <summary>
        /// These three radii and AngleOfView come after score in both name tables, in the same
        /// order as declared here.
        /// </summary>
        public double AttactBeginRadius;
        public double AttactEndRadius;
        public double NormalShowRadius;
        public double AngleOfView;

        /// <summary>
        /// Each constant holds the field's own name. The one exception in naming is
        /// Field3_AttackValue, whose string is "Attack", matching the field rather than the
        /// constant.
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_EnemyID = "EnemyID";
            public static string Field2_EnemyName = "EnemyName";
            public static string Field3_AttackValue = "Attack";
            public static string Field4_ADDAttack = "ADDAttack";
            public static string Field5_AttackRange = "AttackRange";
            public static string Field6_ChargeSpeed = "ChargeSpeed";
            public static string Field7_ADDCharge = "ADDCharge";
            public static string Field8_WalkSpeed = "WalkSpeed";
            public static string Field9_ADDWalk = "ADDWalk";
            public static string Field10_EnemyHP = "EnemyHP";
            public static string Field11_ADDHP = "ADDHP";
            public static string Field12_score = "score";
            public static string Field13_AttactBeginRadius = "AttactBeginRadius";
            public static string Field14_AttactEndRadius = "AttactEndRadius";
            public static string Field15_NormalShowRadius = "NormalShowRadius";
            public static string Field16_AngleOfView = "AngleOfView";
        }

        /// <summary>
        /// Unlike DatabaseField, this table has no entry for EnemyName. Its numbering therefore
        /// runs one lower from Attack onward: ElementAttr2_Attack here pairs with
        /// Field3_AttackValue above.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootElement = "EnemyProperty";
            public static string ElementName = "PropertyElement";
            public static string ElementAttr1_EnemyID = "EnemyID";
            public static string ElementAttr2_Attack = "Attack";
            public static string ElementAttr3_ADDAttack = "ADDAttack";
            public static string ElementAttr4_AttackRange = "AttackRange";
            public static string ElementAttr5_ChargeSpeed = "ChargeSpeed";
            public static string ElementAttr6_ADDCharge = "ADDCharge";
            public static string ElementAttr7_WalkSpeed = "WalkSpeed";
            public static string ElementAttr8_ADDWalk = "ADDWalk";
            public static string ElementAttr9_EnemyHP = "EnemyHP";
            public static string ElementAttr10_ADDHP = "ADDHP";
            public static string ElementAttr11_score = "score";
            public static string ElementAttr12_AttactBeginRadius = "AttactBeginRadius";
            public static string ElementAttr13_AttactEndRadius = "AttactEndRadius";
            public static string ElementAttr14_NormalShowRadius = "NormalShowRadius";
            public static string ElementAttr15_AngleOfView = "AngleOfView";

        }

    }
}
