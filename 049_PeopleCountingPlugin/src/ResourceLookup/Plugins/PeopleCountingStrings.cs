using Localization;

namespace ResourceLookup.Plugins
{
    /// <summary>
    /// The zone alarm texts, from 008's keys.
    /// </summary>
    internal static class ZoneAlertTexts
    {
        public static string ZoneAlertDescription() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.ZoneAlertDescription");

        public static string ZoneAlertPassedDescription() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.ZoneAlertPassedDescription");
    }

    /// <summary>
    /// The counts file's time column header, from 008.
    /// </summary>
    internal static class CsvTimeHeader
    {
        public static string Time() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvTime");
    }
}

namespace ResourceLookup.PeopleCounting.Csv
{
    /// <summary>
    /// The counts file's value column headers (entering, exiting, balance), from 008.
    /// </summary>
    internal static class CsvValueHeaders
    {
        public static string In() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvIn");

        public static string Out() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvOut");

        public static string Balance() => LocalizationStore.Instance().GetString("Plugins.PeopleCounting.CsvBalance");
    }
}
