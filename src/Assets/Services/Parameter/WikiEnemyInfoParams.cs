/*
 * Names the XML layout of the enemy page's encyclopedia entries: a Wiki parent, an EnemyInfo root
 * and one InfoElement per entry. The entry's values come from WikiInfoParams, and the attribute
 * names reuse the DatabaseField names.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// An encyclopedia entry of the enemy page.
    /// </summary>
    public class WikiEnemyInfoParams : WikiInfoParams
    {
        /// <summary>
        /// Matches the tutorial page except for RootElement, so an entry is told apart only by the
        /// root it sits under.
        /// </summary>
        public static class ElementAttribute
        {
            public static string RootParentElement = "Wiki";
            public static string RootElement = "EnemyInfo";
            public static string ElementName = "InfoElement";
            public static string Attr1_LevelID = DatabaseField.Field1_LevelID;
            /// <summary>
            /// Written under the Title field name, despite the attribute's name.
            /// </summary>
            public static string Attr2_InfoTitle = DatabaseField.Field2_Title;
            public static string Attr3_ImageName = DatabaseField.Field3_ImageName;
            public static string Attr4_Description = DatabaseField.Field4_Description;
            public static string Attr5_UnlockDescription = DatabaseField.Field5_UnlockDescription;
        }
    }
}
