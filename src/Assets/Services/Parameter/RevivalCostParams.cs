/*
 * Holds two revival cost values with key strings for two sources, ExcelField and XMLField. Both
 * tables use the same "RevivalA" and "RevivalB" keys, and XMLField adds a root name and a node
 * name.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class RevivalCostParams
    {
        public int revivalA { get; set; }
        public int revivalB { get; set; }

        public static class ExcelField
        {
            public static string Field1_RevivalA = "RevivalA";
            public static string Field2_RevivalB = "RevivalB";
        }

        public static class XMLField
        {
            public static string RootName = "RevivalCost";
            public static string NodeName = "RCE";
            public static string Field1_RevivalA = "RevivalA";
            public static string Field2_RevivalB = "RevivalB";
        }
    }
}
