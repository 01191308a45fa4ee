/*
 * Pairs a name with an integer ID. Only DatabaseField keys exist for this class, and it has no
 * element names.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class PropertyDictionaryParams
    {
        public string Name { get; set; }
        public int ID { get; set; }

        public static class DatabaseField
        {
            public static string Field1_Name = "Name";
            public static string Field2_ID = "ID";
        }
    }
}
