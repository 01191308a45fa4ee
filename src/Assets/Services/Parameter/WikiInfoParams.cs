namespace Assets.Services.Parameter
{
    /// <summary>
    /// One encyclopedia entry, shown from level LevelID on. The enemy and the tutorial entries
    /// share these fields and the workbook's column names, and are kept under their own elements.
    /// </summary>
    public class WikiInfoParams
    {
        public int LevelID;
        public string Title;
        public string ImageName;
        public string Description;
        public string DescriptionForUnlock;

        public static class DatabaseField
        {
            public static string Field1_LevelID = "LevelID";
            public static string Field2_Title = "Title";
            public static string Field3_ImageName = "ImageName";
            public static string Field4_Description = "Description";
            public static string Field5_UnlockDescription = "UnlockDescription";
        }
    }
}
