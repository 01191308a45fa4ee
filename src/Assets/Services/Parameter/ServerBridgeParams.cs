/*
 * Holds a bridge ID and an unlock_smile value as ints, with their keys for both sources. The keys
 * match their property names exactly, and NodeName "Parameter" repeats the one in
 * ServerBillCardRateParams, with only RootName differing.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class ServerBridgeParams
    {
        public int bridge_id { get; set; }
        public int unlock_smile { get; set; }

        public static class DatabaseField
        {
            public static string Field1_bridge_id = "bridge_id";
            public static string Field2_unlock_smile = "unlock_smile";
        }

        public static class XMLField
        {
            public static string RootName = "ServerBridge";
            public static string NodeName = "Parameter";
            public static string Attr1_bridge_id = "bridge_id";
            public static string Attr2_unlock_smile = "unlock_smile";
        }
    }
}
