/*
 * Builds two human-readable summaries of a scheduled report from the same settings, one as HTML
 * and one as plain text. Both take the period length through PeriodHelper, so the unit name from
 * GetPeriodName and the count from GetPeriodCount always rest on the same day, hour or minute
 * classification. Both show the start and end as local time in the short "g" format and then
 * append the report's intervals as rendered by TimeIntervalCollection. The text version also looks
 * up a channel name through the archive service and uses an empty string when none is found.
 */
using System;
using Gardalor.ScheduledReports;
using CommonTools.ScheduledReports;
using SerializationMarkers;
using ArchiveReader = Gardalor.Common.IArchiveService;

namespace ColorTools
{
    public static class ReportTextFormatter
    {
        /// <summary>
        /// Формат:
        /// Архивный отчет по графику 3МГЦ
        /// </summary>
        public static string BuildHtmlSummary(
            IScheduledReportSettings scheduledReportSettings,
            string reportName)
        {
            // This is the localized unit name; a 48-hour period classifies as Day, so the days
            // unit is chosen here and periodLength below is 2.
            string period = GetPeriodName(scheduledReportSettings);
            string periodNoun =
                Localization.Reports.Scheduled.Summary.SummaryTexts.PeriodPrefix();

            // For example, a period ending at 00:00 UTC is shown as ending at 23:59 of the
            // previous day, before conversion to local time.
            var endTime = scheduledReportSettings.Period.EndTimeUtc - TimeSpan.FromMinutes(1); // Время без 1 минуты.
            uint periodLength = PeriodHelper.GetPeriodCount(scheduledReportSettings.Period.PeriodLength);

            // The collection is built from the settings' intervals only to get its display string.
            TimeIntervalCollection availableIntervalsString = new TimeIntervalCollection(scheduledReportSettings.Intervals);
            string availableIntervalsDescription = availableIntervalsString.ToDisplayString();

            // The report name is shown in bold, followed by the prefix, count and unit, then the
            // From and To times, then the intervals line, all inside one font element and followed
            // by two line breaks.
            return
                "<font face=\"Open Sans\" color=\"black\"><b>" + reportName + ".</b><br><br>" +
                string.Format("{0} {1} {2} ", periodNoun, periodLength, period) +
                string.Format("{0} {1:g}", Localization.Reports.Scheduled.Summary.SummaryTexts.From(), scheduledReportSettings.Period.StartTimeUtc.ToLocalTime()) +
                string.Format(" {0} {1:g}", Localization.Reports.Scheduled.Summary.SummaryTexts.To(), endTime.ToLocalTime()) +
                "<br>" + Localization.Reports.IntervalTexts.AvailableIntervals() + " " + availableIntervalsDescription +
                "</font><br><br>";
        }

        /// <summary>
        /// Формат: Архивный отчет камера, канал 1 по графику 3МГЦ
        /// </summary>
        public static string BuildTextSummary(
            IScheduledReportSettings scheduledReportSettings,
            string reportName,
            ArchiveReader objectsModel,
            Guid channelId)
        {
            // This is empty when no channel matches channelId, so the channel label then has
            // nothing after it.
            string channelName = GetChannelName(channelId, objectsModel);
            string period = GetPeriodName(scheduledReportSettings);
            uint periodLength = PeriodHelper.GetPeriodCount(scheduledReportSettings.Period.PeriodLength);

            var endTime = scheduledReportSettings.Period.EndTimeUtc - TimeSpan.FromMinutes(1); // Время без 1 минуты.
            
            TimeIntervalCollection availableIntervalsString = new TimeIntervalCollection(scheduledReportSettings.Intervals);
            string availableIntervalsDescription = availableIntervalsString.ToDisplayString();

            // Uses the same pieces as the HTML form, joined with Environment.NewLine: the name on
            // its own line, then the period, channel and times on one line, then the intervals.
            return
                reportName + Environment.NewLine +
                string.Format("{0} {1} {2} ", Localization.Reports.Scheduled.Summary.SummaryTexts.PeriodPrefix(), periodLength, period) +
                Localization.Reports.Scheduled.Summary.SummaryTexts.Channel() + " " + channelName +
                string.Format("{0} {1:g} ", Localization.Reports.Scheduled.Summary.SummaryTexts.From(), scheduledReportSettings.Period.StartTimeUtc.ToLocalTime()) +
                string.Format("{0} {1:g}{2}", Localization.Reports.Scheduled.Summary.SummaryTexts.To(), endTime.ToLocalTime(), Environment.NewLine) +
                Localization.Reports.IntervalTexts.AvailableIntervals() + " " + availableIntervalsDescription;
        }

        public static string GetChannelName(Guid channelId, ArchiveReader objectsModel)
        {
            // Passes null to GetChannelInfos and uses Find to take the first entry whose Id
            // matches; when there is no match, Find gives null, which becomes an empty string.
            var channel = objectsModel.GetChannelInfos(null).Find(ch => ch.Id == channelId);
            return channel?.Name ?? string.Empty;
        }

        /// <summary>
        /// Для периода.
        /// </summary>
        private static string GetPeriodName(IScheduledReportSettings scheduledReportSettings)
        {
            // Any PeriodType outside the three cases maps to an empty unit name instead of
            // throwing, unlike PeriodHelper.GetPeriodDuration.
            var periodType = PeriodHelper.GetPeriodType(scheduledReportSettings.Period.PeriodLength);
            switch (periodType)
            {
                case PeriodType.Minute:
                    return Localization.Resources.PeriodUnits.Minutes();
                case PeriodType.Hour:
                    return Localization.Resources.PeriodUnits.Hours();
                case PeriodType.Day:
                    return Localization.Resources.PeriodUnits.Days();
                default:
                  return string.Empty;
            }
        }
    }
}
