/*
 * Holds one rate row made of a minimum number, a maximum number and an integer rate, with key
 * strings for both sources. The XMLField keys equal the DatabaseField keys, and NodeName
 * "Parameter" is also used by ServerBridgeParams, so the two classes differ in RootName.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class ServerBillCardRateParams
    {
        public int min_number { get; set; }
        public int max_number { get; set; }
        public int rate { get; set; }

        public static class DatabaseField
        {
            public static string Field1_min_number = "min_number";
            public static string Field2_max_number = "max_number";
            public static string Field3_rate = "rate";
        }

        public static class XMLField
        {
            public static string RootName = "ServerBillCardRate";
            public static string NodeName = "Parameter";
            public static string Attr1_min_number = "min_number";
            public static string Attr2_max_number = "max_number";
            public static string Attr3_rate = "rate";
        }
    }
}
