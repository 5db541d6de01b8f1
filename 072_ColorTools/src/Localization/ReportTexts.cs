// The texts this part shows, read by key from the program's language files (008_Localization).
// Internal, so they never clash with texts of the same names in other parts.
namespace Localization.Reports
{
    internal static class IntervalTexts
    {
        public static string AvailableIntervals() { return LocalizationStore.GetInstance().TryGetTranslation("Reports.IntervalTexts.AvailableIntervals"); }
    }
}

namespace Localization.Reports.Scheduled.Summary
{
    internal static class SummaryTexts
    {
        public static string PeriodPrefix() { return LocalizationStore.GetInstance().TryGetTranslation("Reports.Scheduled.Summary.PeriodPrefix"); }
        public static string Channel() { return LocalizationStore.GetInstance().TryGetTranslation("Reports.Scheduled.Summary.Channel"); }
        public static string From() { return LocalizationStore.GetInstance().TryGetTranslation("Reports.Scheduled.Summary.From"); }
        public static string To() { return LocalizationStore.GetInstance().TryGetTranslation("Reports.Scheduled.Summary.To"); }
    }
}

namespace Localization
{
    internal static partial class Resources
    {
        internal static class PeriodUnits
        {
            public static string Minutes() { return LocalizationStore.GetInstance().TryGetTranslation("Resources.PeriodUnits.Minutes"); }
            public static string Hours() { return LocalizationStore.GetInstance().TryGetTranslation("Resources.PeriodUnits.Hours"); }
            public static string Days() { return LocalizationStore.GetInstance().TryGetTranslation("Resources.PeriodUnits.Days"); }
        }

        internal static class Strings
        {
            internal static class ZoneNames
            {
                public static string GetMovingZoneName() { return LocalizationStore.GetInstance().TryGetTranslation("Resources.Strings.ZoneNames.MovingZone"); }
                public static string GetLineName() { return LocalizationStore.GetInstance().TryGetTranslation("Resources.Strings.ZoneNames.Line"); }
                public static string GetLongTimeZoneName() { return LocalizationStore.GetInstance().TryGetTranslation("Resources.Strings.ZoneNames.LongTimeZone"); }
            }
        }
    }
}
