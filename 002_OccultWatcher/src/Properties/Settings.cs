using System.Configuration;

namespace OccultWatcher.Properties
{
    /// <summary>
    /// Application settings: the address of the planner web service the generated proxy starts with.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings s_Default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_Default; }
        }

        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("https://www.planner-host.example/CGI-BIN/OccultPlanner/Service.asmx")]
        public string OccultWatcher_OccultPlanner3_Service
        {
            get { return (string)this["OccultWatcher_OccultPlanner3_Service"]; }
        }
    }
}
