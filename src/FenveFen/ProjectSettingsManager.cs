namespace FenveFen
{
    /// <summary>
    /// Build-wide switches.
    /// </summary>
    public static class ProjectSettingsManager
    {
        public static Settings settings = new Settings();

        public class Settings
        {
            // Prints AnalyticsManager's messages.
            public bool analytics_manager_debug = false;
        }
    }
}
