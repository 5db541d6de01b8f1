using Localization;

namespace SdkResources
{
    /// <summary>
    /// The activity monitor's texts, from 008's keys.
    /// </summary>
    internal static class Texts
    {
        internal static class PluginTexts
        {
            public static string PluginName() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.PluginName");
            public static string ActiveZoneName() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.ActiveZoneName");
            public static string InactiveZoneName() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.InactiveZoneName");
            public static string ActiveActivityLocalized() => Text("ActiveSheet");
            public static string InactiveActivityLocalized() => Text("InactiveSheet");
            public static string ChannelNameLocalized() => Text("Channel");
            public static string ChannelZoneNameLocalized() => Text("Zone");
            public static string ActivityBeginLocalized() => Text("ActivityBegin");
            public static string ActivityEndLocalized() => Text("ActivityEnd");
            public static string ActivityIntervalLocalized() => Text("ActivityInterval");
            public static string InactivityBeginLocalized() => Text("InactivityBegin");
            public static string InactivityEndLocalized() => Text("InactivityEnd");
            public static string InactivityIntervalLocalized() => Text("InactivityInterval");
            public static string ReportIntervalLocalized() => Text("ReportInterval");
            public static string WorkIntervalsLocalized() => Text("WorkIntervals");
            private static string Text(string key) => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.Report." + key);
        }

        internal static class ZoneNames
        {
            public static string DefaultZoneName() => LocalizationStore.Instance().GetString("MacroscopSDK.ZoneDefaultName");
        }
    }

    namespace Formatting
    {
        internal static class ReportFormatter
        {
            public static string DateLocalized() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.Report.Date");
        }
    }

    internal static class FallbackTexts
    {
        public static string UnknownZoneName() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.UnknownZone");
    }
}
