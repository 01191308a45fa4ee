/*
 * Holds one special parameter row with its database column names and its XML names. The XML
 * attribute names are copied from the database names.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// One special parameter: ParamType names a SpecialParamData.ParamType, and the three values
    /// are kept as text.
    /// </summary>
    public class SpecialParams
    {
        public string ParamType;
        /// <summary>
        /// Kept as strings; turning them into numbers or other types is left to whoever reads the
        /// row.
        /// </summary>
        public string Param1;
        public string Param2;
        public string Param3;

        public static class DatabaseField
        {
            public static string Field1_ParamType = "ParamType";
            public static string Field2_Param1 = "Param1";
            public static string Field3_Param2 = "Param2";
            public static string Field4_Param3 = "Param3";
        }

        /// <summary>
        /// XML layout: a SpecialParam root with one ParamElement for each parameter.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootElement = "SpecialParam";
            public static string ElementName = "ParamElement";
            public static string ElementAttr1_ParamType = DatabaseField.Field1_ParamType;
            public static string ElementAttr2_Param1 = DatabaseField.Field2_Param1;
            public static string ElementAttr3_Param2 = DatabaseField.Field3_Param2;
            public static string ElementAttr4_Param3 = DatabaseField.Field4_Param3;
        }
    }
}
