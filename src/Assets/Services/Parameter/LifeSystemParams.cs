/*
 * Holds one value, the price to recover at once, and the key strings that name it in each source.
 * Both tables key it as "Price", not by the property's name.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class LifeSystemParams
    {
        public int PriceForRecoverAtOnce { get; set; }

        public static class DatabaseField
        {
            public static string Field1_PriceForRecoverAtOnce = "Price";
        }

        public static class ElementAttribute
        {
            public static string RootElement = "LifeSystem";
            public static string ElementName = "life";
            public static string Attr1_PriceForRecoverAtOnce = "Price";
        }
    }
}
