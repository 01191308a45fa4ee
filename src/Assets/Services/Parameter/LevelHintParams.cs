/*
 * Holds one level hint record: the level it belongs to, three flags and four text fields, together
 * with the key strings that name each field in the DatabaseField and ElementAttribute sources.
 * Each numbered key matches the field in the same place in declaration order, from LevelID at 1 to
 * UnlockDescription at 8.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class LevelHintParams
    {
        public int LevelID;
        public bool Reusable;
        public bool ShowInWiki;
        public bool AlwaysShowAtThisLevel;
        public string Title;
        public string Description;
        public string ImageName;
        public string UnlockDescription;

        /// <summary>
        /// Each key below is the same string as its numbered partner in ElementAttribute. The two
        /// tables differ only in that ElementAttribute also has root and element names.
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_LevelID = "LevelID";
            public static string Field2_Reusable = "Reusable";
            public static string Field3_ShowInWiki = "ShowInWiki";
            public static string Field4_AlwaysShowAtThisLevel = "AlwaysShowAtThisLevel";
            public static string Field5_Title = "Title";
            public static string Field6_Description = "Description";
            public static string Field7_ImageName = "ImageName";
            public static string Field8_UnlockDescription = "UnlockDescription";
        }

        public static class ElementAttribute
        {
            public static string RootElement = "LevelHint";
            public static string ElementName = "HintElement";
            public static string Attr1_LevelID = "LevelID";
            public static string Attr2_Reusable = "Reusable";
            public static string Attr3_ShowInWiki = "ShowInWiki";
            public static string Attr4_AlwaysShowAtThisLevel = "AlwaysShowAtThisLevel";
            public static string Attr5_Title = "Title";
            public static string Attr6_Description = "Description";
            public static string Attr7_ImageName = "ImageName";
            public static string Attr8_UnlockDescription = "UnlockDescription";
        }
    }
}
