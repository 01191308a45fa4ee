/*
 * Carries the game server's configuration values with their database column names and their XML
 * names. The XML uses a ServerConfigParameter root with ParameterElement nodes, and each attribute
 * name is copied from the matching DatabaseField name, so both stores share one spelling. All
 * values are plain ints, and the class keeps no rule between them; for example, nothing here holds
 * the start time below the end time or base_duration below max_duration.
 */
namespace Assets.Services.Parameter
{
    /// <summary>
    /// The game server's settings: lives, revival prices in green gems, the campaign kill goal,
    /// card durations and the time window of extra green gems.
    /// </summary>
    public class ServerConfigParameterParams
    {
        public int max_life;
        /// <summary>
        /// The base revival price and its increase are separate columns; this class does not
        /// combine them.
        /// </summary>
        public int revive_base_green_gem;
        public int revive_increase_green_gem;
        public int campaign_kill_number;
        public int last_card_duration;
        public int extra_green_gems_start_time;
        public int extra_green_gems_end_time;
        public int base_duration;
        public int max_duration;

        /// <summary>
        /// Column names as they appear in the database; XMLField reads its attribute names from
        /// here.
        /// </summary>
        public static class DatabaseField
        {
            public static string Field1_max_life = "max_life";
            public static string Field2_revive_base_green_gem = "revive_base_green_gem";
            public static string Field3_revive_increase_green_gem = "revive_increase_green_gem";
            public static string Field4_campaign_kill_number = "campaign_kill_number";
            public static string Field5_last_card_duration = "last_card_duration";
            public static string Field6_extra_green_gems_start_time = "extra_green_gems_start_time";
            public static string Field7_extra_green_gems_end_time = "extra_green_gems_end_time";
            public static string Field8_base_duration = "base_duration";
            public static string Field9_max_duration = "max_duration";
        }

        /// <summary>
        /// XML names: the attribute names are the database names. A node therefore looks like
        /// ParameterElement with max_life, revive_base_green_gem and the other attributes.
        /// </summary>
        public static class XMLField
        {
            public static string RootName = "ServerConfigParameter";
            public static string NodeName = "ParameterElement";
            public static string Attr1_max_life = DatabaseField.Field1_max_life;
            public static string Attr2_revive_base_green_gem = DatabaseField.Field2_revive_base_green_gem;
            public static string Attr3_revive_increase_green_gem = DatabaseField.Field3_revive_increase_green_gem;
            public static string Attr4_campaign_kill_number = DatabaseField.Field4_campaign_kill_number;
            public static string Attr5_last_card_duration = DatabaseField.Field5_last_card_duration;
            public static string Attr6_extra_green_gems_start_time = DatabaseField.Field6_extra_green_gems_start_time;
            public static string Attr7_extra_green_gems_end_time = DatabaseField.Field7_extra_green_gems_end_time;
            public static string Attr8_base_duration = DatabaseField.Field8_base_duration;
            public static string Attr9_max_duration = DatabaseField.Field9_max_duration;
        }
    }
}
