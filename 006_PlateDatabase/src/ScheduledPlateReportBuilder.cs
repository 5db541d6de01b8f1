/*
 * Builds the HTML bodies of scheduled plate reports, one body per event batch. For each batch it
 * takes the channel name from the context, then writes a heading with the record count, the
 * selected group names and the channel. It follows with a six-column table whose rows are the
 * events grouped by local calendar day. Each day's date appears once in a cell spanning that day's
 * rows. Colors and captions come from the shared palette and localization helpers, and text from
 * records, groups or channels is HTML-encoded before it enters the markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Gardalor.ScheduledReports;
using AppEnvironment;
using AutoVPRSPlugin;
using Framework;
using ReportLocalization;
using Replication;

namespace PlateDatabase
{
    internal class ScheduledPlateReportBuilder
    {
        /// <summary>
        /// Always the table report type.
        /// </summary>
        public ScheduledReportType ReportType
        {
            get { return ScheduledReportType.Table; }
        }

        public List<string> BuildReportBodies(IScheduledReportSettings reportSettings, List<PlateExport.PlateEventBatch> reportData, ChannelInfoSource context)
        {
            // Each batch's id is passed as the channel id, so a batch id must equal the id of a
            // channel in the context.
            return reportData.Select(scheduledReportData => BuildChannelReport(scheduledReportData, reportSettings, scheduledReportData.GetBatchId(), context)).ToList();
        }

        public string CreateReportHtml(IScheduledReportSettings reportSettings)
        {
            return ReportFormatter.CreateHtml(reportSettings, ReportLanguage.MessageLengthHint());
        }

        /// <summary>
        /// These captions and cell openings are computed once, when the type is first used, and
        /// then reused for every report.
        /// </summary>
        private static readonly string PlateHeader = ReportLanguage.HeaderCells.PlateNumber();
        private static readonly string GroupsHeader = ReportLanguage.HeaderCells.Groups();
        private static readonly string OwnerHeader = ReportLanguage.HeaderCells.Owner();
        private static readonly string DirectionHeader = ReportLanguage.HeaderCells.Direction();
        /// <summary>
        /// A complete opening header cell tag with background and border already filled in.
        /// </summary>
        private static readonly string HeaderCellOpen = "<td bgcolor=" + ColorPalette.HeaderColor() + " style=\"padding: 4px 12px; border: 2px solid " + ColorPalette.CellBorderColor() + "\">";
        /// <summary>
        /// Deliberately left without a closing '&gt;' so each row can append its own bgcolor
        /// attribute and then close the tag.
        /// </summary>
        private static readonly string BodyCellOpen = "<td style=\"padding: 4px 12px; border: 2px solid " + ColorPalette.CellBorderColor() + "\"";

        private static string BuildChannelReport(PlateExport.PlateEventBatch scheduledReportData, IScheduledReportSettings reportSettings, Guid channelId, ChannelInfoSource context)
        {
            // The settings must be PlateScheduledReportSettings; any other type makes this cast
            // throw InvalidCastException.
            var plateSettings = (PlateScheduledReportSettings) reportSettings;

            // Preallocates about 200 characters per event, so 50 events start with a buffer of
            // 10000.
            var sb = new StringBuilder(200 * scheduledReportData.GetPlateEvents().Count);
            // The channel name is read directly from the Find result, so a channel with this id
            // must be present in the context.
            var channelName = context.GetChannels().Find(ch => ch.Id == channelId).Name;
            AppendHeader(scheduledReportData, sb, plateSettings, channelName);
            AppendRows(scheduledReportData, sb);

            return sb.ToString();
        }

        private static void AppendHeader(PlateExport.PlateEventBatch scheduledReportData, StringBuilder sb, PlateScheduledReportSettings plateSettings, string channelName)
        {
            var countOfRecords = scheduledReportData.GetPlateEvents().Count;

            sb.AppendLine("<font face=\"Open Sans\" color=\"black\">");
            sb.Append(ReportLanguage.GroupLabels.RecordsCountPrefix());
            // Picks the singular or plural label by group count; with no groups, neither label nor
            // any names are written.
            if (plateSettings.Groups.Count == 1)
            {
                sb.Append(ReportLanguage.GroupLabels.InGroup());
            }
            else if (plateSettings.Groups.Count > 1)
            {
                sb.Append(ReportLanguage.GroupLabels.InGroups());
            }
            // Writes the quoted group names separated by commas, so groups A and B produce "A",
            // "B" after the label.
            for (var i = 0; i < plateSettings.Groups.Count; i++)
            {
                sb.Append("\"" + WebUtility.HtmlEncode(plateSettings.Groups[i].Name) + "\"");
                if (i < plateSettings.Groups.Count - 1)
                {
                    sb.Append(", ");
                }
            }
            sb.AppendLine($": <b>{countOfRecords}</b><p>");

            sb.AppendLine("<br><b>" + WebUtility.HtmlEncode(channelName) + "</b><br>");
            sb.AppendLine(ReportResources.ReportFooterText.GetText() + "<p>");
            sb.Append("</font>");
            // The font block is closed before the table opens, so the table sets its own font
            // family.
            sb.AppendLine("<table cellspacing=0 style=\"border-collapse: collapse; border: 3px solid " + ColorPalette.TableBorderColor() + "; font-family : Open Sans\">");
            // The six header cells must stay in the same order as the six cells written per row in
            // AppendRows.
            sb.AppendLine("<tr bgcolor=" + ColorPalette.HeaderColor() +
                          " style=\"color:white\">" +
                          HeaderCellOpen + TableHeaders.ColumnHeaders.Date() + "</td>" +
                          HeaderCellOpen + TableHeaders.ColumnHeaders.Time() + "</td>" +
                          HeaderCellOpen + PlateHeader + "</td>" +
                          HeaderCellOpen + OwnerHeader + "</td>" +
                          HeaderCellOpen + GroupsHeader + "</td>" +
                          HeaderCellOpen + DirectionHeader + "</td></tr>");
        }

        private static void AppendRows(PlateExport.PlateEventBatch scheduledReportData, StringBuilder sb)
        {
            // Events are grouped by their local date, and each day becomes one block of rows.
            var groupedList = GroupByDay(scheduledReportData.GetPlateEvents());

            // The stripe toggles on every row across the whole table and is not reset at each new
            // day.
            var isFstRow = true;

            foreach (var groupedPair in groupedList)
            {
                for (var i = 0; i < groupedPair.Value.Count; i++)
                {
                    var rowColor = isFstRow ? ColorPalette.PrimaryRowColor() : ColorPalette.AlternateRowColor();
                    // The date cell always uses the primary color, whatever stripe the day's first
                    // row has.
                    var countCellBkColor = ColorPalette.PrimaryRowColor();
                    var record = groupedPair.Value[i];
                    var direction = EnumFormatter.Format(typeof(AutoVPRSPlugin.Core.Events.Directions), record.Direction, DirectionTranslations.Names).ToString();

                    // Only a day's first row carries the date cell, with a rowspan equal to the
                    // day's event count. A day with 3 events therefore gives one six-cell row
                    // followed by two five-cell rows.
                    sb.AppendLine("<tr>" +
                                  (i == 0
                                      ? $"<td bgcolor={countCellBkColor} style=\"padding: 4px 12px; vertical-align:top; border: 2px solid {ColorPalette.CellBorderColor()}\" rowspan=\"{groupedPair.Value.Count}\">{groupedPair.Key:d}{"</td>"}"
                                      : "") +
                                  $"{BodyCellOpen} bgcolor={rowColor}>{record.EventTime:T}{"</td>"}" +
                                  $"{BodyCellOpen} bgcolor={rowColor}>{WebUtility.HtmlEncode(record.PlateText)}</td>" +
                                  $"{BodyCellOpen} bgcolor={rowColor}>{WebUtility.HtmlEncode(record.FirstName)} {WebUtility.HtmlEncode(record.LastName)}</td>" +
                                  $"{BodyCellOpen} bgcolor={rowColor}>{WebUtility.HtmlEncode(record.Groups)}</td>" +
                                  $"{BodyCellOpen} bgcolor={rowColor}>{direction}</td></tr>");

                    isFstRow = !isFstRow;
                }
            }
            sb.AppendLine("</table>");
        }

        /// <summary>
        /// Groups events into lists keyed by local calendar date, holding copies whose event time
        /// is already converted to local time.
        /// </summary>
        private static Dictionary<DateTime, List<PlateRecognizedEvent>> GroupByDay(IEnumerable<PlateRecognizedEvent> rawEvents)
        {
            var dict = new Dictionary<DateTime, List<PlateRecognizedEvent>>();
            foreach (var record in rawEvents)
            {
                // The key uses the local date, so an event late at night in UTC can fall on the
                // next or previous local day.
                var keyDate = record.EventTime.ToLocalTime().Date;
                // A copy is made with the local event time, so the row's time cell shows local
                // time and the input events stay unchanged.
                var newElem = new PlateRecognizedEvent(record.PlateText, record.PlateTextFormat,
                                                       record.EventTime.ToLocalTime(), record.L, record.T, record.R, record.B, record.Speed, record.Reliability,
                                                       record.Direction)
                              {
                                  FirstName = record.FirstName,
                                  LastName = record.LastName,
                                  AdditionalInfo = record.AdditionalInfo,
                                  CarBrand = record.CarBrand,
                                  CarColor = record.CarColor,
                                  Groups = record.Groups,
                                  Patronymic = record.Patronymic,
                                  Comment = record.Comment,
                                  CatalogId = record.CatalogId,
                                  IsIdentified = record.IsIdentified,
                                  ExternalId = record.ExternalId,
                                  ExternalOwnerId = record.ExternalOwnerId
                              };
                // Adds the event to its day's list, or starts a new list for the first event of
                // that day.
                if (dict.ContainsKey(keyDate))
                {
                    dict[keyDate].Add(newElem);
                }
                else
                {
                    dict[keyDate] = new List<PlateRecognizedEvent> { newElem };
                }
            }
            return dict;
        }
    }
}
