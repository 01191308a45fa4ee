/*
 * One localization row: a text ID with its English and Simplified Chinese strings, and the keys
 * for each. The database keys are long column names while ElementAttribute uses short forms, so
 * ID, Eng and Chs stand for VARIABLE_ID, English_United_Kingdom and Chinese_Simplified.
 */
using UnityEngine;

namespace Assets.Services.Parameter
{
    public class LocalizationParams
    {
        public string LangID;
        public string EnglishContent;
        public string ChineseContent;

        public static class DatabaseField
        {
            public static string Field1_ID = "VARIABLE_ID";
            public static string Field2_Eng = "English_United_Kingdom";
            public static string Field3_Chs = "Chinese_Simplified";
        }

        public static class ElementAttribute
        {
            public static string RootElement = "Localization";
            public static string ElementName = "Loc";
            public static string ElementAttr1_ID = "ID";
            public static string ElementAttr2_Eng = "Eng";
            public static string ElementAttr3_Chs = "Chs";
        }
    }
}
