/*
 * Holds one combo-reward row as four integer properties, plus the column names for a spreadsheet
 * source and the root, node and attribute names for an XML source.
 */
using UnityEngine;
using System.Xml.Serialization;


namespace Assets.Services.Parameter
{
    public class ComboRewardParams
    {
        public ComboRewardParams ()
		{
		}
		
		public int killCount {
			get;
			set;//击杀敌人的数量
		}
		public int score {
			get;
			set;//连击成功一次获得的金币的数量
		}
		public int basicScore {
			get;
			set;
		}
		public int comboScore {
			get;set;
		}
        /// <summary>
        /// Only two column names are listed, and neither matches a property name, so basicScore and
        /// comboScore have no key here.
        /// </summary>
        public static class ExcelField
        {
            public static string Field1_KillCount = "KillCount";
            public static string Field2_DropCoin = "DropCoin";
        }

        public static class XMLField
        {
            public static string RootName = "ComboReward";
            public static string NodeName = "CRE";
            public static string KillCount = "KillCount";
            public static string DropCoin = "DropCoin";
        }
    }
}
