/*
 * Describes one spawn sequence entry for a night and wave: an enemy id, a spawn location and path,
 * a spawn count with its timing in seconds, and three flags. The nested DatabaseField and
 * ElementAttribute classes hold the key strings used to find each value in a database row or an
 * XML element. The two tables do not use identical keys.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Assets.Services.Parameter
{
    public class EnemySequenceParams
    {
        /// <summary>
        /// The empty constructor leaves string properties null, numeric ones zero and flags false
        /// until they are set.
        /// </summary>
        public EnemySequenceParams()
        {
        }

        /// <summary>
        /// NightID is a string, while WaveID is an int.
        /// </summary>
        public string NightID
        {
            get;
            set;
        }
        public int WaveID
        {
            get;
            set;
        }                
        public string SeqName
        {
            get;
            set;
        }
        public bool TypeFlag
        {
            get;
            set;
        }
        public string EnID
        {
            get;
            set;
        }
        /// <summary>
        /// SpawnLoc and RoutinePath are kept as raw strings, and nothing here parses them.
        /// </summary>
        public string SpawnLoc
        {
            get;
            set;
        }
        public string RoutinePath
        {
            get;
            set;
        }

        /// <summary>
        /// the number enemy will swan
        /// </summary>
        public int SpawnNumber
        {
            get;
            set;
        }

        /// <summary>
        ///next time enemy swan from this point, also in second
        /// </summary>
        public double SpawnIntervals
        {
            get;
            set;
        }

        /// <summary>
        /// in second
        /// </summary>
        public double SpawnTime
        {
            get;
            set;
        }
        /// <summary>
        /// IsMoveUp and MoveUpNum are independent properties, so a nonzero MoveUpNum with IsMoveUp
        /// false can still be stored.
        /// </summary>
        public bool IsMoveUp
        {
            get;
            set;
        }
        public int MoveUpNum
        {
            get;
            set;
        }
        public bool LoopMark
        {
            get;
            set;
        }

        /// <summary>
        /// These keys match the property names exactly, including the short forms "SeqName" and
        /// "EnID", even though the constant names spell them out.
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_NightID = "NightID";
            public static string Field2_WaveID = "WaveID";
            public static string Field3_SequenceName = "SeqName";
            public static string Field4_TypeFlag = "TypeFlag";
            public static string Field5_EnemyID = "EnID";
            public static string Field6_SpawnLocation = "SpawnLoc";
            public static string Field7_RoutinePath = "RoutinePath";
            public static string Field8_SpawnNumber = "SpawnNumber";
            public static string Field9_SpawnIntervals = "SpawnIntervals";
            public static string Field10_SpawnTime = "SpawnTime";
            public static string Field11_IsMoveUp = "IsMoveUp";
            public static string Field12_MoveUpNumber = "MoveUpNum";
            public static string Field13_LoopMark = "LoopMark";
           
        }


        /// <summary>
        /// This table has no key for SeqName. It uses "EnemyID" where the database table uses
        /// "EnID", so EnID is stored under different keys in the two sources.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootElement = "EnemySequence";
            public static string ElementName = "SequenceElement";
            public static string ElementAttr1_NightID = "NightID";
            public static string ElementAttr2_WaveID = "WaveID";
            public static string ElementAttr3_TypeFlag = "TypeFlag";
            public static string ElementAttr4_EnemyID = "EnemyID";
            public static string ElementAttr5_SpawnLoc = "SpawnLoc";
            public static string ElementAttr6_RoutinePath = "RoutinePath";
            public static string ElementAttr7_SpawnNumber = "SpawnNumber";
            public static string ElementAttr8_SpawnIntervals = "SpawnIntervals";
            public static string ElementAttr9_SpawnTime = "SpawnTime";
            public static string ElementAttr10_IsMoveUp = "IsMoveUp";
            public static string ElementAttr11_MoveUpNum = "MoveUpNum";
            public static string ElementAttr12_LoopMark = "LoopMark";  
        }

    }
}
